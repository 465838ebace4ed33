/*
 * Sets one level-specific achievement the first time the player enters this trigger.
 */
using UnityEngine;

public class playerContact : MonoBehaviour {

    private bool touched;

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (!touched && col.tag == "Player")
        {
            // Set before the switch, so in a level not listed here the trigger still becomes spent
            // and does nothing more.
            touched = true;
            switch (sceneManager.curLevelName)
            {
                case "1-1":
                    AchievementManager.SetAchievement(AchievementManager.ACH.ACH_FIND_SECRET_AREA);
                    break;
                case "1-7":
                    AchievementManager.SetAchievement(AchievementManager.ACH.ACH_TOUCH_FLAG);
                    break;
                case "3-5":
                    AchievementManager.SetAchievement(AchievementManager.ACH.ACH_3_5_STAND_BETWEEN_CRABS);
                    break;
            }
        }
    }

}
