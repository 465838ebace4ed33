/*
 * Unlocks Steam achievements and replays saved progress into them. Start launches a coroutine that
 * waits until SteamManager reports Steam as initialized. It then builds the local achievement
 * list, reads each entry's unlocked flag from Steam, and checks the orb, star and crab totals held
 * by gameManager. Gameplay code calls the static SetAchievement, which does nothing until that
 * list exists and publishes only entries not already reported unlocked. Publishing just raises
 * storeStats, and Update retries StoreStats each frame until Steam accepts it, so several unlocks
 * in one frame share one store.
 */
using UnityEngine;
using System.Collections;
using Steamworks;

public class AchievementManager : MonoBehaviour
{
    /// <summary>
    /// Static calls do nothing until Awake sets this and initialization has built the list. The
    /// first instance keeps it; a duplicate that a later Splash brings does not take it over.
    /// </summary>
    public static AchievementManager instance;  // Reference to the one instance of the script that exists
    /// <summary>
    /// Stays null until setAchievements runs after Steam is ready, and SetAchievement treats null
    /// as not ready and drops the request.
    /// </summary>
    private Achievement[] AchievementList;      // Reference to a tracked list of the game's Steam achievements

    /// <summary>
    /// Each member's ToString text is the API name passed to SteamUserStats, so a member name must
    /// equal the achievement's API name as configured in Steam.
    /// </summary>
    public enum ACH
    {
        ACH_COLLECT_5_ORBS,
        ACH_COLLECT_10_ORBS,
        ACH_COLLECT_15_ORBS,
        ACH_COLLECT_20_ORBS,
        ACH_COLLECT_25_ORBS,
        ACH_COLLECT_ALL_ORBS,

        ACH_DEFEAT_FIRST_BOSS,
        ACH_DEFEAT_SECOND_BOSS,
        ACH_DEFEAT_THIRD_BOSS,
        ACH_DEFEAT_1_CRAB,
        ACH_DEFEAT_15_CRABS,
        ACH_DESTROY_20_OBJECTS,
        ACH_DROP_1_OBJECT,

        ACH_DEFEAT_FIRST_BOSS_XOBJECTS,
        ACH_DEFEAT_SECOND_BOSS_XOBJECTS,
        ACH_DEFEAT_THIRD_BOSS_XOBJECTS,
        ACH_DEFEAT_SECOND_BOSS_NO_UMBRELLA,

        ACH_FINISH_LAST_STORYBOARDS,
        ACH_FIND_SECRET_AREA,
        ACH_TOUCH_FLAG,
        ACH_1_5_DEFEAT_0_CRABS,
        ACH_3_5_STAND_BETWEEN_CRABS,

        ACH_OBTAIN_3_STARS_EVERY_LEVEL
    }

    /// <summary>
    /// a_complete holds the unlocked flag that Steam reported when the list was loaded.
    /// </summary>
    private class Achievement
    {
        public ACH Achievement_ID;
        public string a_name;
        public string a_description;
        public bool a_complete;
        public Achievement(ACH new_ID, string new_name, string new_description)
        {
            Achievement_ID = new_ID;
            a_name = new_name;
            a_description = new_description;
        }
    }

    // allow storing the stats once instead of every time an achievement is met
    private bool storeStats = false;

    // Use this for initialization
    void Awake()
    {
        // A later instance leaves the static reference alone but still runs its own Start and
        // coroutine.
        if (instance == null)
        {
            instance = this;
        }
    }
    void Start()
    {
        // The setup runs as a coroutine because it must wait across frames for Steam to come up.
        StartCoroutine(initializeAchievements());
    }

    void Update()
    {
        if (storeStats)
        {
            if (SteamManager.Initialized)
            {
                // StoreStats returns false when the store fails, which leaves storeStats true so
                // the store is retried next frame. While Steam is not initialized the request
                // simply waits.
                bool completed = SteamUserStats.StoreStats();
                storeStats = !completed;
            }
        }
    }
    public static void SetAchievement(ACH name)
    {
        if (instance != null)
        {
            if (instance.AchievementList != null)
            {
                // The lookup is by ID, so the order of entries in the list does not matter.
                for (int i = 0; i < instance.AchievementList.Length; i++)
                {
                    if (instance.AchievementList[i].Achievement_ID == name)
                    {
                        // a_complete is filled only by loadAchievements, so this check filters
                        // only achievements that were unlocked at startup. A repeat call later in
                        // the same session publishes again.
                        if (!instance.AchievementList[i].a_complete)
                        {
                            instance.publishAchievement(name);
                        }
                    }
                }
            }
        }

    }

    private void publishAchievement(ACH name)
    {
        // Example: ACH.ACH_COLLECT_5_ORBS is sent as the string "ACH_COLLECT_5_ORBS".
        SteamUserStats.SetAchievement(name.ToString());
        instance.storeStats = true;

    }

    IEnumerator initializeAchievements()
    {
        // The order matters: loadAchievements and SetAchievement need the list, and the list is
        // built only once Steam is up.
        yield return StartCoroutine(waitForSteam());
        setAchievements();
        // request achievement completion status from the server
        loadAchievements();


        //Load up progress for some achievements
        int orbs = 0;
        int allstars = 0;
        // Progress is recounted from saved per-level flags. Example: 12 collected orbs pass the 5
        // and 10 thresholds, so those two achievements are set and the rest are skipped.
        for (int i = 0; i < gameManager.perfect.Length; i++)
        {
            if (gameManager.collectedGems[i]) orbs++;
            if (gameManager.perfect[i]) allstars++;
        }
        if (orbs >= 5)
        {
            SetAchievement(ACH.ACH_COLLECT_5_ORBS);
        }
        if (orbs >= 10)
        {
            SetAchievement(ACH.ACH_COLLECT_10_ORBS);
        }
        if (orbs >= 15)
        {
            SetAchievement(ACH.ACH_COLLECT_15_ORBS);
        }
        if (orbs >= 20)
        {
            SetAchievement(ACH.ACH_COLLECT_20_ORBS);
        }
        if (orbs >= 25)
        {
            SetAchievement(ACH.ACH_COLLECT_25_ORBS);
        }
        // Collect-all and three-stars-everywhere need exactly 30 flagged levels, not a threshold
        // like the orb tiers.
        if (orbs == 30)
        {
            SetAchievement(ACH.ACH_COLLECT_ALL_ORBS);
        }
        if (allstars == 30)
        {
            SetAchievement(ACH.ACH_OBTAIN_3_STARS_EVERY_LEVEL);
        }
        if (gameManager.crabCount >= 1) 
        {
            SetAchievement(ACH.ACH_DEFEAT_1_CRAB);
        }
        if (gameManager.crabCount >= 15) 
        {
            SetAchievement(ACH.ACH_DEFEAT_15_CRABS);
        }
        
        
    }

    /// <summary>
    /// Yields one frame per check until SteamManager.Initialized turns true.
    /// </summary>
    private IEnumerator waitForSteam()
    {
        while (!SteamManager.Initialized)
        {
            yield return null;
        }
    }

    private void setAchievements()
    {
        AchievementList = new Achievement[] {
            new Achievement(ACH.ACH_COLLECT_5_ORBS, "Orb Collection I", string.Empty),
            new Achievement(ACH.ACH_COLLECT_10_ORBS, "Orb Collection II", string.Empty),
            new Achievement(ACH.ACH_COLLECT_15_ORBS, "Orb Collection III", string.Empty),
            new Achievement(ACH.ACH_COLLECT_20_ORBS, "Orb Collection IV", string.Empty),
            new Achievement(ACH.ACH_COLLECT_25_ORBS, "Orb Collection V", string.Empty),
            new Achievement(ACH.ACH_COLLECT_ALL_ORBS, "Orb'd to the teeth", string.Empty),
            new Achievement(ACH.ACH_DEFEAT_FIRST_BOSS, "Crab King Rangoon", string.Empty),
            new Achievement(ACH.ACH_DEFEAT_SECOND_BOSS, "The bird is not the word", string.Empty),
            new Achievement(ACH.ACH_DEFEAT_THIRD_BOSS, "Feytch quest complete", string.Empty),
            new Achievement(ACH.ACH_DEFEAT_1_CRAB, "Linus swung first", string.Empty),
            new Achievement(ACH.ACH_DEFEAT_15_CRABS, "One order of Crab Cakes please", string.Empty),
            new Achievement(ACH.ACH_DESTROY_20_OBJECTS, "Rek'd", string.Empty),
            new Achievement(ACH.ACH_DROP_1_OBJECT, "I didn't need that anyway", string.Empty),
            new Achievement(ACH.ACH_DEFEAT_FIRST_BOSS_XOBJECTS, "Platform perfectionist I", string.Empty),
            new Achievement(ACH.ACH_DEFEAT_SECOND_BOSS_XOBJECTS, "Platform perfectionist II", string.Empty),
            new Achievement(ACH.ACH_DEFEAT_THIRD_BOSS_XOBJECTS, "Platform perfectionist III", string.Empty),
            new Achievement(ACH.ACH_DEFEAT_SECOND_BOSS_NO_UMBRELLA, "I mean, it's not even raining", string.Empty),
            new Achievement(ACH.ACH_FINISH_LAST_STORYBOARDS, "The truth revealed", string.Empty),
            new Achievement(ACH.ACH_FIND_SECRET_AREA, "Look at you, being all sneaky", string.Empty),
            new Achievement(ACH.ACH_TOUCH_FLAG, "The Crab-Spangled banner", string.Empty),
            new Achievement(ACH.ACH_1_5_DEFEAT_0_CRABS, "No crabs were harmed in the clearing of this level", string.Empty),
            new Achievement(ACH.ACH_3_5_STAND_BETWEEN_CRABS, "Crab sandwich", string.Empty), 
            new Achievement(ACH.ACH_OBTAIN_3_STARS_EVERY_LEVEL, "Dragon Drop Master", string.Empty)
        };
    }

    private void loadAchievements()
    {
        for (int i = 0; i < AchievementList.Length; i++)
        {
            // The out argument writes Steam's unlocked state straight into each entry's
            // a_complete.
            SteamUserStats.GetAchievement(AchievementList[i].Achievement_ID.ToString(), out AchievementList[i].a_complete);
        }
    }
}
