using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unlocks bonus level buttons by total gems collected and marks completed ones.
/// </summary>
public class bonusLevels : MonoBehaviour {

    public Text[] toUnlock;
    public Button[] Levels;
    public Sprite Complete;
    private int gems;
    /// <summary>
    /// Gem thresholds per bonus level; toUnlock and Levels must hold at least this many entries,
    /// and button i is bonus level B-(i+1).
    /// </summary>
    int[] requiredToUnlock = new int[5] { 1, 4, 8, 12, 15 };

    private void Awake()
    {
        gems = gameManager.getGems();

        for (int i = 0; i < toUnlock.Length; i++)
        {
            if (gameManager.completedLevels[sceneManager.getBonusIndex("B-" + (i + 1))] == true)
            {
                toUnlock[i].enabled = false;
                Levels[i].GetComponent<Image>().sprite = Complete;
            }
            else {
                if (gems >= requiredToUnlock[i])
                {
                    Levels[i].interactable = true;
                    toUnlock[i].enabled = false;
                }
                else
                {
                    Levels[i].interactable = false;
                    // Shows how many more gems are needed, for example 8 required with 5 gems
                    // shows 3.
                    toUnlock[i].text = (requiredToUnlock[i] - gems).ToString();
                }
            }
        }
    }
}
