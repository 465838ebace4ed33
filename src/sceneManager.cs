using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Created once by gameManager and kept across scenes: knows the level being played, loads the
/// levels, the map and the other scenes, and fades hideScene out after every scene load.
/// </summary>
public class sceneManager : MonoBehaviour
{
    public static sceneManager instance;
    public static int curLevelIndex;
    public static string curLevelName;
    public static bool levelRestarted;
    public static bool darkLevel;
    public static GameObject staticSelector;

    public GameObject storyBoardObject;
    public Image hideScene;
    public GameObject selector;

    /// <summary>
    /// Level names in the order of the per-level arrays and of worldMap's levels; bonus levels keep
    /// their results in the slots after the 24 main levels.
    /// </summary>
    static string[] levels = {
        "1-1", "1-2", "1-3", "1-4", "1-5", "1-6", "1-7", "1-8",
        "2-1", "2-2", "2-3", "2-4", "2-5", "2-6", "2-7", "2-8",
        "3-1", "3-2", "3-3", "3-4", "3-5", "3-6", "3-7", "3-8",
        "B-1", "B-2", "B-3", "B-4", "B-5", "B-6" };

    void Awake()
    {
        instance = this;
        staticSelector = selector;
        DontDestroyOnLoad(gameObject);
        SceneManager.sceneLoaded += sceneLoaded;
    }

    void sceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // A load during a fade starts the fade over.
        StopAllCoroutines();
        StartCoroutine(fadeScene());
    }

    /// <summary>
    /// hideScene goes from opaque to clear over one second of real time, so a load while time is
    /// stopped still fades in; playerSpawn waits for the alpha to reach 0.
    /// </summary>
    IEnumerator fadeScene()
    {
        Color opacity = hideScene.color;
        opacity.a = 1;
        hideScene.color = opacity;
        while (opacity.a > 0)
        {
            yield return null;
            opacity.a = Mathf.Max(0, opacity.a - Time.unscaledDeltaTime);
            hideScene.color = opacity;
        }
    }

    public static string getLevelName()
    {
        return SceneManager.GetActiveScene().name;
    }

    /// <summary>
    /// "1-1".."1-8" give 0-7, "2-x" 8-15, "3-x" 16-23 and "B-1".."B-6" 24-29; any other name -1.
    /// </summary>
    public static int getLevel(string level)
    {
        return System.Array.IndexOf(levels, level);
    }

    /// <summary>
    /// A bonus level's orb and stars are recorded at curLevelIndex, so its slot is the same as
    /// getLevel's, e.g. "B-1" gives 24.
    /// </summary>
    public static int getBonusIndex(string level)
    {
        return getLevel(level);
    }

    /// <summary>
    /// Level scenes are named after their level, e.g. "1-1".
    /// </summary>
    public static void playLevel(string level)
    {
        curLevelName = level;
        curLevelIndex = getLevel(level);
        gameManager.playedLevel[curLevelIndex] = true;
        levelRestarted = false;
        SceneManager.LoadScene(level);
    }

    public static void restartLevel()
    {
        levelRestarted = true;
        SceneManager.LoadScene(getLevelName());
    }

    public static void changeScene(string scene)
    {
        SceneManager.LoadScene(scene);
    }

    public static void completeGoToMap()
    {
        SceneManager.LoadScene("Map");
    }

    /// <summary>
    /// Shows or hides the selector's children through its selectorTools; the selector itself stays
    /// active.
    /// </summary>
    public static void hideSelector(bool hide)
    {
        staticSelector.GetComponent<selectorTools>().hideSelector(hide);
    }
}
