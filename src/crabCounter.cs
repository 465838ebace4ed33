/*
 * The first time the player enters this trigger, it counts how many listed crabs still exist and
 * grants the achievement only if none were destroyed.
 */
using UnityEngine;

public class crabCounter : MonoBehaviour {

    public GameObject[] liveCrabs;
    private bool finished;

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (!finished && col.tag == "Player")
        {
            finished = true;
            int count = 0;
            for (int i = 0; i < liveCrabs.Length; i++)
            {
                // Destroyed objects compare equal to null in Unity.
                if (liveCrabs[i] != null)
                {
                    count++;
                }
            }
            if (count == liveCrabs.Length)
            {
                AchievementManager.SetAchievement(AchievementManager.ACH.ACH_1_5_DEFEAT_0_CRABS);
            }
        }
    }
}
