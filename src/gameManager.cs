/*
 * Keeps all game progress in static fields and writes it to a binary file under
 * Application.persistentDataPath. One instance survives scene loads. Its Start allocates the
 * per-level arrays (30 levels) and then calls Load to fill them. During play, levelStart resets
 * the current level's gem and fragment counters, pickup raises them and equips tools, and
 * updateItems merges them into the lasting records before calling Save. Save and Erase copy the
 * statics into a playerData and serialize it. Load deserializes through playerDataBinder and
 * copies the values back with the same getContainerLoop helper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Serialized snapshot of the static progress fields. Each array is indexed by level index 0 to 29,
/// except help, which has ten slots for seen tip names.
/// </summary>
[System.Serializable]
public class playerData
{
    public int[] collectedFrags;
    public int[] collectedStars;
    public bool[] collectedGems;
    public bool[] completedLevels;
    public bool[] playedLevel;
    public bool[] levelFaded;
    public bool[] levelUnlocked;
    public bool[] perfect;
    public string[] help;

    public bool music;
    public bool sfx;

    public int crabCount;
    public int destroyedObjects;
    public bool specialEnding;

    public int adCounter;

    /// <summary>
    /// Defaults for a new save: arrays are zero, false or null, and music and sfx are on.
    /// </summary>
    public playerData()
    {
        collectedFrags = new int[30];
        collectedStars = new int[30];
        collectedGems = new bool[30];
        completedLevels = new bool[30];
        playedLevel = new bool[30];
        levelFaded = new bool[30];
        levelUnlocked = new bool[30];
        perfect = new bool[30];
        help = new string[10];
        music = true;
        sfx = true;
        crabCount = 0;
        destroyedObjects = 0;
        specialEnding = false;
        adCounter = 0;
    }
}

//only lets the save data type and primitive values through when reading a save file
sealed class playerDataBinder : SerializationBinder
{
    public override Type BindToType(string assemblyName, string typeName)
    {
        if (typeName == typeof(playerData).FullName)
        {
            return typeof(playerData);
        }
        Type type = Type.GetType(typeName + ", " + assemblyName);
        // Arrays are judged by their element type, so int[], bool[] and string[] pass along with
        // plain primitives and strings. A name that Type.GetType cannot resolve gives null and
        // reaches the exception, which makes Deserialize fail.
        Type element = (type != null && type.IsArray) ? type.GetElementType() : type;
        if (element != null && (element.IsPrimitive || element == typeof(string)))
        {
            return type;
        }
        throw new SerializationException("Unexpected type in save file");
    }
}

public class gameManager : MonoBehaviour
{
    /// <summary>
    /// Number of level slots in every progress array. It matches the 30 that playerData allocates.
    /// </summary>
    static int saveLength = 30;

    /// <summary>
    /// Fragments needed for a full collection, by level index. Indexes 7, 15 and 23 hold 0, so
    /// those levels count as fully collected with no fragments picked up.
    /// </summary>
    public static int[] maxFrags = { 3, 3, 3, 2, 2, 3, 3, 0, 3, 3, 3, 4, 2, 4, 3, 0, 2, 3, 4, 3, 2, 3, 2, 0, 2, 2, 4, 3, 3, 2 };

    public static bool music = true;
    public static bool sfx = true;
    public static bool controller = false;
    public static bool mobile = false;
    public static bool freeware = true;
    public GameObject SceneManagerPrefab;
    public GameObject SoundManagerPrefab;
    public GameObject SceneManagerCurrent;
    public GameObject SoundManagerCurrent;

    /// <summary>
    /// Names of tips already shown. It is filled from the save in Load and written into
    /// playerData.help in Save.
    /// </summary>
    public static List<string> helpList;

    public static int[] collectedFrags;
    public static int[] collectedStars;
    public static bool[] collectedGems;
    public static bool[] completedLevels;
    public static bool[] playedLevel;
    public static bool[] levelFaded;
    public static bool[] levelUnlocked;
    public static bool[] perfect;
    public static bool specialEnding;

    public static string[] help;

    public static int crabCount = 0;
    public static int destroyedObjects = 0;

    public static int adCounter = 0;

    /// <summary>
    /// Per-attempt counters. levelStart resets them, pickup raises them, and updateItems commits
    /// them to the per-level arrays.
    /// </summary>
    public static int currentmapFrags = 0;
    public static bool currentGem = false;

    public static gameManager persistentData;
    public static playerControl playerInstance;
    public static touchTools toolsInstance;

    public static bool applicationExiting = false;

	// Use this for initialization
    void Awake()
    {
        // The first instance becomes persistent and creates the scene and sound managers once. Any
        // copy loaded later with another scene destroys itself, so the statics have a single
        // owner.
        if (persistentData == null)
        {

            DontDestroyOnLoad(gameObject);
            persistentData = this;
            SceneManagerCurrent = Instantiate(SceneManagerPrefab);
            SoundManagerCurrent = Instantiate(SoundManagerPrefab);

        }
        else if (persistentData != null)
        {
            Destroy(gameObject);
        }
    }

	void Start () {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            mobile = true;
        }
        else
        {
            mobile = false;
        }
        checkForController();
        // The arrays must exist before Load runs, because getData copies into them rather than
        // replacing them.
        collectedFrags = new int[saveLength];
        collectedStars = new int[saveLength];
        collectedGems = new bool[saveLength];
        completedLevels = new bool[saveLength];
        playedLevel = new bool[saveLength];
        levelFaded = new bool[saveLength];
        levelUnlocked = new bool[saveLength];
        perfect = new bool[saveLength];
        help = new string[10];
        helpList = new List<string>();
        specialEnding = false;
        music = true;
        sfx = true;
        crabCount = 0;
        destroyedObjects = 0;
        adCounter = 0;
        initializeContainerLoop();
        Load();
	}

    void checkForController()
    {
        controller = Input.GetJoystickNames().Length > 0;
    }

    void OnApplicationQuit() 
    {
        applicationExiting = true;
    }

    public static void pickup(string tag)
    {
        print(tag);
        switch (tag)
        {
            case "Sword":
                playerInstance.hasSword = true;
                playerInstance.anim.SetBool("hasSword", true);
                playerInstance.hasTool = "Sword";
                toolsInstance.sword.SetActive(true);
                helpManager.CheckHelp("Sword");
                break;
            case "Umbrella":
                playerInstance.hasUmbrella = true;
                playerInstance.anim.SetBool("hasUmbrella", true);
                playerInstance.hasTool = "Umbrella";
                toolsInstance.umbrella.SetActive(true);
                helpManager.CheckHelp("Umbrella");
                break;
            case "SpringBoots":
                playerInstance.hasSpringBoots = true;
                playerInstance.anim.SetBool("hasSpringBoots", true);
                playerInstance.hasTool = "SpringBoots";
                toolsInstance.springBoots.SetActive(true);
                helpManager.CheckHelp("SpringBoots");
                break;
            case "Gem":
                currentGem = true;

                // getGems counts only stored gems, and this pickup is not stored until
                // updateItems. A count of 4 here therefore means this is the fifth orb. Levels
                // whose gem is already stored are skipped, so replaying them unlocks nothing.
                if (!collectedGems[sceneManager.curLevelIndex])
                {
                    switch (getGems())
                    {
                        case 4:
                            AchievementManager.SetAchievement(AchievementManager.ACH.ACH_COLLECT_5_ORBS);
                            break;
                        case 9:
                            AchievementManager.SetAchievement(AchievementManager.ACH.ACH_COLLECT_10_ORBS);
                            break;
                        case 14:
                            AchievementManager.SetAchievement(AchievementManager.ACH.ACH_COLLECT_15_ORBS);
                            break;
                        case 19:
                            AchievementManager.SetAchievement(AchievementManager.ACH.ACH_COLLECT_20_ORBS);
                            break;
                        case 24:
                            AchievementManager.SetAchievement(AchievementManager.ACH.ACH_COLLECT_25_ORBS);
                            break;
                        case 29:
                            AchievementManager.SetAchievement(AchievementManager.ACH.ACH_COLLECT_ALL_ORBS);
                            break;
                    }
                }
                break;
            case "MapFrag":
                currentmapFrags++;
                break;
        }
        // The toolbar counters are refreshed in every case except when mobile and controller are
        // both true, where nothing happens.
        if (mobile && controller)
        {
           
        }
        else
        {
            toolbarItems.setItems(currentmapFrags, currentGem);
        }
    }

    public static void playerDie()
    {
        // playerInvincible blocks re-entry, so further hits during the death animation don't start
        // a second restart timer.
        if (!playerInstance.playerInvincible)
        {
            playerInstance.playerInvincible = true;
            playerInstance.GetComponent<CircleCollider2D>().enabled = true;
            playerInstance.GetComponent<BoxCollider2D>().enabled = false;
            soundManager.playDeath();
            // The coroutine runs on the persistent instance because this method is static. After 3
            // seconds waitToDie restarts the level.
            persistentData.StartCoroutine(persistentData.waitToDie());
            playerInstance.anim.SetBool("Die", true);
            playerInstance.enabled = false;
        }
    }

    public void playerAttack()
    {
        if (playerInstance != null)
        {
            playerInstance.attack = true;
        }
    }

    public IEnumerator waitToDie()
    { 
        yield return new WaitForSeconds(3);

        sceneManager.restartLevel();
    }

    public static int getFrags()
    {
        int total = 0;
        for(int i = 0; i < collectedFrags.Length; i++)
        {
            total += collectedFrags[i];
        }
        return total;
    }

    public static int getGems()
    {
        int total = 0;
        for (int i = 0; i < collectedGems.Length; i++)
        {
            if (collectedGems[i])
                total++;
        }
        return total;
    }

    public static void updateItems(int levelIndex)
    {
        // Stars only ever rise. If the stored value is 2 and this run earns 1, the 2 stays.
        // perfect is set only when 3 is reached.
        if (collectedStars[levelIndex] < returnStars(levelIndex))
        {
            collectedStars[levelIndex] = returnStars(levelIndex);
            if (collectedStars[levelIndex] == 3)
            {
                perfect[levelIndex] = true;
            }
        }

        if (collectedFrags[levelIndex] < currentmapFrags)
        {
            collectedFrags[levelIndex] = currentmapFrags;
        }

        if (currentGem)
        {
            collectedGems[levelIndex] = true;
        }

        bool allPerfect = true;

        // Every one of the 30 slots must be perfect before the achievement is set.
        for (int i = 0; i < perfect.Length; i++)
        {
            allPerfect = allPerfect && perfect[i];
        }

        if (allPerfect)
        {
            AchievementManager.SetAchievement(AchievementManager.ACH.ACH_OBTAIN_3_STARS_EVERY_LEVEL);
        }

        completedLevels[levelIndex] = true;
        Save();
    }

    public static int returnStars(int levelIndex)
    {

        // Example with maxFrags 3: the gem and 3 fragments give 3 stars, the gem and 2 fragments
        // give 2, and 1 fragment without the gem gives 1. The fragment count must equal the
        // maximum exactly.
        if (currentGem && currentmapFrags == maxFrags[levelIndex])
        {
            return 3;
        }
        else if (currentGem || currentmapFrags == maxFrags[levelIndex])
        {
            return 2;
        }
        else
            return 1;
    }

    public static void levelStart(bool boss, GameObject playerSpawned)
    {
       
        //assign variables
        playerInstance = playerSpawned.GetComponent<playerControl>();
        // Needs an object tagged "UI" that carries touchTools, because pickup uses toolsInstance
        // to show tool buttons.
        toolsInstance = GameObject.FindGameObjectWithTag("UI").GetComponent<touchTools>();


        if (!boss)
        {
            // Boss levels skip the camera's findPlayer call.
            GameObject.FindGameObjectWithTag("MainCamera").GetComponent<playerCam>().findPlayer();
        }
        //reset current items
        currentGem = false;
        // Clears the per-attempt counters so a replayed or restarted level starts from zero.
        currentmapFrags = 0;



    }
    /// <summary>
    /// isLoad decides the direction of the copy: from playerData into the statics on load, or from
    /// the statics into playerData on save.
    /// </summary>
    static void getContainerLoop(playerData data, bool isLoad)
    {
        if(isLoad)
        {
            getData(collectedFrags, data.collectedFrags, isLoad);
            getData(collectedStars, data.collectedStars, isLoad);
            getData(collectedGems, data.collectedGems, isLoad);
            getData(completedLevels, data.completedLevels, isLoad);
            getData(playedLevel, data.playedLevel, isLoad);
            getData(levelFaded, data.levelFaded, isLoad);
            getData(levelUnlocked, data.levelUnlocked, isLoad);
            getData(perfect, data.perfect, isLoad);
            getData(help, data.help, isLoad);
        }
        else
        {
            getData(data.collectedFrags, collectedFrags, isLoad);
            getData(data.collectedStars, collectedStars, isLoad);
            getData(data.collectedGems, collectedGems, isLoad);
            getData(data.completedLevels, completedLevels, isLoad);
            getData(data.playedLevel, playedLevel, isLoad);
            getData(data.levelFaded, levelFaded, isLoad);
            getData(data.levelUnlocked, levelUnlocked, isLoad);
            getData(data.perfect, perfect, isLoad);
            getData(data.help, help, isLoad);
        }


    }

    static void getData<T>(T[] destContainer, T[] sourceContainer, bool isLoad)
    {
        //destContainer = destination of the data, sourceContainer = source of the data
        int arrayLength = 0;
        // On load the copy length comes from the saved array, and a null saved array copies
        // nothing, so the current values stay. On save the length comes from the destination
        // playerData array, which has the same sizes as the statics.
        if (isLoad)
        {
            if (sourceContainer != null)
            {
                arrayLength = sourceContainer.Length;
            }
        }
        else
        {
            arrayLength = destContainer.Length;
        }


        for(int i = 0; i < arrayLength; i++)
        {
            destContainer[i] = sourceContainer[i];
        }
    }

    public static void Save()
    {
        BinaryFormatter binFormat = new BinaryFormatter();
        // File.Create replaces the previous save file each time.
        FileStream file = File.Create(Application.persistentDataPath + "/dd.dat");

        playerData data = new playerData();
       
        getContainerLoop(data, false);
 
        // Tip names go into slots from index 0 in helpList order. Unused slots stay null.
        for (int i = 0; i < helpList.Count; i++)
        {
            data.help[i] = helpList[i];
        }
        data.specialEnding = specialEnding;
        data.music = music;
        data.sfx = sfx;
        data.crabCount = crabCount;
        data.destroyedObjects = destroyedObjects;
        data.adCounter = adCounter;
        binFormat.Serialize(file, data);
        file.Close();

        print("saved");
    }

    public static void Load()
    {
        if (File.Exists(Application.persistentDataPath + "/dd.dat"))
        {
            BinaryFormatter binFormat = new BinaryFormatter();
            binFormat.Binder = new playerDataBinder();
            using FileStream file = File.Open(Application.persistentDataPath + "/dd.dat", FileMode.Open);
            playerData data = (playerData)binFormat.Deserialize(file);
            file.Close();
            
            getContainerLoop(data, true);

            for (int i = 0; i < data.help.Length; i++)
            {
                // Empty and null slots are skipped. Entries are appended, so Load relies on
                // helpList starting empty, as Start leaves it.
                if (data.help[i] != string.Empty && data.help[i] != null)
                {
                    helpList.Add(data.help[i]);
                }
            }

            specialEnding = data.specialEnding;
            music = data.music;
            sfx = data.sfx;
            crabCount = data.crabCount;
            destroyedObjects = data.destroyedObjects;
            adCounter = data.adCounter;
            print("loaded");
        }
    }

    /// <summary>
    /// Resets progress in memory, overwrites the save file with default values, and then switches
    /// to the Splash scene.
    /// </summary>
    public void Erase()
    {
        initializeContainerLoop();
        music = true;
        sfx = true;
        crabCount = 0;
        destroyedObjects = 0;
        specialEnding = false;
        adCounter = 0;

        BinaryFormatter binFormat = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/dd.dat");

        playerData data = new playerData();
       
        // The help array was just reset to nulls by initializeContainerLoop, so the saved help
        // slots are empty. Clearing helpList afterwards matches that.
        getContainerLoop(data, false);
        helpList.Clear();
        data.music = music;
        data.sfx = sfx;
        data.crabCount = crabCount;
        data.destroyedObjects = destroyedObjects;
        data.adCounter = adCounter;
        binFormat.Serialize(file, data);
        file.Close();

        print("erased");
        sceneManager.changeScene("Splash");
    }

    //initialization of all containers
    void initializeContainerLoop()
    {
        initializeContainers(collectedFrags);
        initializeContainers(collectedStars);
        initializeContainers(collectedGems);
        initializeContainers(completedLevels);
        initializeContainers(playedLevel);
        initializeContainers(levelFaded);
        initializeContainers(levelUnlocked);
        initializeContainers(perfect);
        initializeContainers(help);
    }

    /// <summary>
    /// Sets each element to its default (0, false or null) in place, so the arrays are cleared
    /// rather than replaced.
    /// </summary>
    void initializeContainers<T>(T[] container)
    {
        for (int i = 0; i < container.Length; i++)
        {
            container[i] = default(T);
        }
    }
}
