/*
 * Shows one-time help popups: a five-page tutorial the first time a player exists in level 1-1,
 * and an item tip the first time a sword, umbrella or spring boots is picked up in certain levels.
 * Every popup pauses the game by setting Time.timeScale to 0 and turns off the touch tools. Its
 * button only becomes clickable after enableButton has counted two seconds of real time. Shown
 * tips are recorded by name in gameManager.helpList, which the save system keeps, so each tip
 * appears once per save. Resume hides every panel and restores time and tools.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


public class helpManager : MonoBehaviour {

    /// <summary>
    /// Current tutorial page, 0 to 4. Next shows the page after it.
    /// </summary>
    private int tutIndex;

    /// <summary>
    /// Set in Awake so the static CheckHelp can reach this scene's panels. The most recently
    /// awakened helpManager is the one used.
    /// </summary>
    public static helpManager instance;

    public Text itemHelpText;
    public GameObject itemBox;
    public Button itemResume;
    public GameObject itemCharacter;

    public GameObject tutorial;
    public Text tutText;
    public Button tutNext;
    public Button tutResume;

    private string levelName;

    /// <summary>
    /// Stops Update from checking again once level 1-1 has had a spawned player, so the check
    /// passes at most once per helpManager.
    /// </summary>
    private bool tutorialStarted;
	// Use this for initialization
    void Awake()
    {
        instance = this;
    }

	void Start () {
        levelName = sceneManager.getLevelName();
	}
	
	// Update is called once per frame
	void Update () {
        if (!tutorialStarted)
        {
            if (levelName == "1-1" && gameManager.playerInstance != null)
            {
                tutorialStarted = true;
                // "Tutorial" is added to helpList before the first page appears, so a save that
                // already holds it skips the tutorial entirely.
                if (!gameManager.helpList.Contains("Tutorial"))
                {
                    gameManager.helpList.Add("Tutorial");
                    touchTools.enableTools(false);
                    // The first page appears after a one-second scaled-time wait.
                    StartCoroutine(waitForSpawn());
                }
            }
        }
	}

    public static void CheckHelp(string tip)
    {
        // The tip is added to helpList even in levels that have no case below. A tool first found
        // in another level is therefore marked as seen without its tip ever being shown.
        if (!gameManager.helpList.Contains(tip))
        {
            switch (sceneManager.getLevelName())
            {
                case "1-1":
                    touchTools.enableTools(false);
                    instance.DisplayItemHelp(tip);
                    break;
                case "2-2":
                    touchTools.enableTools(false);
                    instance.DisplayItemHelp(tip);
                    break;
                case "3-1":
                    touchTools.enableTools(false);
                    instance.DisplayItemHelp(tip);
                    break;
            }
            gameManager.helpList.Add(tip);
        }
    }

    public void DisplayItemHelp(string tip)
    {
        // Disabled here and turned back on by enableButton two seconds later.
        itemResume.interactable = false;
        itemBox.SetActive(true);
        itemCharacter.SetActive(true);
        switch (tip)
        {
            case "Sword":
                itemHelpText.text = "Hey you found the Sword! You can swing that sword by swiping on the screen or pressing the sword button on the toolbar to vanquish your foes! This item will disappear when the level ends!";
                break;
            case "Umbrella":
                itemHelpText.text = "Check out that umbrella! You're going to need it up here! Slow your fall and jump into gusts to ride them to safety. You can disable the umbrella by pressing the icon on the toolbar. This item will disappear when the level ends!";
                break;
            case "SpringBoots":
                itemHelpText.text = "Cool boots! You can use those to jump twice as high and reach places you never thought possible. You can disable the boots by pressing the boots icon on the toolbar. This item will disappear when the level ends!";
                break;
            // An unknown tip keeps whatever text was there before, but the panel still opens and
            // the game still pauses.
            default:
                break;
        }
        
        StartCoroutine(enableButton(itemResume));
        // This freezes scaled time. enableButton counts unscaled time, so its countdown keeps
        // running.
        Time.timeScale = 0;
    }

    public void DisplayTutorialHelp(int tip)
    {
        tutIndex = tip;
        if (!tutorial.activeSelf)
        {
            tutorial.SetActive(true);
        }
        tutNext.interactable = false;
        // Pages above 4 keep the previous text. Page 4 hides Next and shows Resume, which closes
        // the tutorial through Resume().
        switch (tutIndex)
        {
            case 0:
                tutText.text = "Feytch has taken the Princess, we must make haste! Use left and right arrow buttons on the toolbar to move. Use the up button to jump. Drag and drop the items from your tool bar below into the game world.";
                break;
            case 1:
                tutText.text = "While dragging the game is paused, you can place objects around or even under you or put them back in your toolbar but once an object is placed it’s stuck there!";
                break;
            case 2:
                tutText.text = "You can restart a level at any time by pressing the pause button and selecting ‘replay’.";
                break;
            case 3:
                tutText.text = "Keep an eye out for map pieces, we’ll need those to find the bosses on the map.";

                break;
            case 4:
                tutText.text = "Keep an eye out for purple orbs too! There is one in each level and I…I mean WE really need them. They’ll unlock bonus levels and help us seal away Feytch for good and rescue that Princess of yours!";
                tutNext.gameObject.SetActive(false);
                tutResume.gameObject.SetActive(true);
                tutResume.interactable = false;
                StartCoroutine(enableButton(tutResume));
                break;
        }
        StartCoroutine(enableButton(tutNext));
        if (Time.timeScale > 0)
        {
            Time.timeScale = 0;
        } 
    }

    public void Next()
    {
        DisplayTutorialHelp(tutIndex + 1);
    }

    public void Resume()
    {
        if (itemBox.activeSelf)
        {
            itemBox.SetActive(false);
        }
        if (itemCharacter.activeSelf)
        {
            itemCharacter.SetActive(false);
        }
        if (tutorial.activeSelf)
        {
            tutorial.SetActive(false);
        }
        touchTools.enableTools(true);
        Time.timeScale = 1;
    }

    public IEnumerator waitForSpawn()
    {
        yield return new WaitForSeconds(1);
        DisplayTutorialHelp(0);
    }


    /// <summary>
    /// Adds Time.unscaledDeltaTime each frame until two seconds have passed. Scaled time is frozen
    /// while a popup is open, so a scaled wait would never finish.
    /// </summary>
    public IEnumerator enableButton(Button b)
    {
        float timeToEnable = 2;
        while (timeToEnable> 0)
        {
            timeToEnable -= Time.unscaledDeltaTime;
            yield return null;
        }
        b.interactable = true;
    }
}
