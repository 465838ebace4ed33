using UnityEngine;

/// <summary>
/// Shows the map pieces and the orb collected in the current level on the tool bar.
/// </summary>
public class toolbarItems : MonoBehaviour
{
    static toolbarItems instance;
    public GameObject[] frags;
    public GameObject gemIcon;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The first mapFrags piece icons are shown and the rest hidden, e.g. 2 shows frags[0] and
    /// frags[1].
    /// </summary>
    public static void setItems(int mapFrags, bool gem)
    {
        for (int i = 0; i < instance.frags.Length; i++)
        {
            instance.frags[i].SetActive(i < mapFrags);
        }
        instance.gemIcon.SetActive(gem);
    }
}
