/*
 * Blocks the level finish until every listed crab is destroyed. If the player touches it while
 * crabs are left, it cancels any dragged tool, mutes sound, locks the tool bar and pauses time
 * behind a panel; hidePanel reverses these. Once all crabs are gone, it activates realFinish and
 * hides itself.
 */
using UnityEngine;

public class killToFinish : MonoBehaviour {

    public GameObject[] crabs;

    public GameObject realFinish;
    public GameObject panel;

    private bool applicationQuit = false;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            if (CheckForCrabs())
            {
                realFinish.SetActive(true);
                this.gameObject.SetActive(false);
            }
            else
            {
                showPanel();
            }
        }
    }

    private void showPanel()
    {
        panel.SetActive(true);
        touchTools.destroyTool();
        soundManager.quiet(true);
        touchTools.enableTools(false);
        Time.timeScale = 0;
    }

    public void hidePanel()
    {
        soundManager.quiet(false);
        touchTools.enableTools(true);
        // While the application is quitting, time is left paused.
        if (!applicationQuit)
        {
            Time.timeScale = 1;
        }
        panel.SetActive(false);
    }

    private void OnApplicationQuit()
    {
        applicationQuit = true;
    }

    /// <summary>
    /// An empty array counts as all crabs cleared.
    /// </summary>
    private bool CheckForCrabs()
    {
        for (int i = 0; i < crabs.Length; i++)
        {
            if (crabs[i] != null)
            {
                return false;
            }
        }
        return true;
    }
}
