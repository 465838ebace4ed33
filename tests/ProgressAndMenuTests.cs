/*
 * Checks the game outside levels: the splash sequence, the save file, the world map and its locks,
 * bonus buttons, credits, controller mode and sound switches. Tests build scenes through the
 * host's scene builders, advance simulated time and assert on the static gameManager, sceneManager
 * and soundManager state. Reboot simulates a fresh start against the same save folder, so values
 * written by one boot are read back by the next. Map loads the map scene and hands back its
 * worldMap for inspection.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ProgressAndMenuTests : GameTest
{
    /// <summary>
    /// The name of the currently active scene, read each time it is used.
    /// </summary>
    static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>
    /// Registers a Map builder that captures the worldMap it creates, loads the scene and runs one
    /// step so the map's setup has happened before it is returned.
    /// </summary>
    static worldMap Map()
    {
        worldMap map = null;
        Host.Scenes["Map"] = () => map = Scenes.Map();
        Host.Load("Map");
        Host.Step();
        return map;
    }

    /// <summary>
    /// Resets the host but points persistentDataPath back at the same save folder, and clears the
    /// stored manager so Boot creates a new one that reads the save.
    /// </summary>
    void Reboot()
    {
        Host.Reset();
        Application.persistentDataPath = saveFolder;
        gameManager.persistentData = null;
        Boot();
    }

    /// <summary>
    /// Creates a UI object with a RectTransform and a T component, for wiring into components under
    /// test.
    /// </summary>
    static T Ui<T>(string name) where T : Component
    {
        return new GameObject(name, typeof(RectTransform), typeof(T)).GetComponent<T>();
    }

    [Fact]
    public void SplashStartsTheManagersAndFadesIntoTitle()
    {
        gameManager manager = null;
        Host.Scenes["Splash"] = () => manager = Scenes.Splash();
        Host.Load("Splash");
        gameManager first = manager;
        Host.Step();
        // The manager created by the splash scene becomes persistentData, and the sound and scene
        // managers exist after one step; 30 star slots are expected.
        Assert.Same(first, gameManager.persistentData);
        Assert.True(sceneManager.instance != null && soundManager.instance != null);
        Assert.Equal(30, gameManager.collectedStars.Length);
        splash s = GameObject.Find("Splash").GetComponent<splash>();
        // The logo fades in over about two time units, about half-visible at 1 and fully visible
        // by 3, then fades out; every splash graphic keeps the logo's alpha, and Title loads once
        // the fade ends.
        Host.Run(1);
        Assert.InRange(s.logo.color.a, 0.45f, 0.55f);
        Host.Run(2);
        Assert.True(s.logo.color.a >= 1);
        Host.Run(2);
        Assert.Equal("Splash", Scene);
        Assert.InRange(s.logo.color.a, 0.3f, 0.7f);
        Assert.True(s.bar.color.a == s.logo.color.a && s.handle.color.a == s.logo.color.a && s.background.color.a == s.logo.color.a);
        Assert.True(Host.RunUntil(() => Scene == "Title", 1.5f));
        Assert.True(s.logo.color.a <= 0 && first != null);

        // Loading Splash again makes the new manager remove itself, leaving the first one as
        // persistentData.
        sceneManager.changeScene("Splash");
        Host.Step();
        Assert.True(manager == null && first != null);
        Assert.Same(first, gameManager.persistentData);
        AchievementManager.SetAchievement(AchievementManager.ACH.ACH_FIND_SECRET_AREA);
        Assert.True(Achieved("ACH_FIND_SECRET_AREA"));
    }

    [Fact]
    public void FinishingSavesWhatTheNextStartLoadsAndEraseClearsIt()
    {
        Boot();
        gameManager.currentmapFrags = 3;
        gameManager.currentGem = true;
        gameManager.helpList.Add("Tutorial");
        gameManager.music = gameManager.sfx = false;
        gameManager.crabCount = 4;
        gameManager.destroyedObjects = 5;
        gameManager.adCounter = 6;
        gameManager.specialEnding = true;
        // updateItems(0) writes the save file, including the settings and counters set above.
        gameManager.updateItems(0);
        Assert.True(File.Exists(saveFolder + "/dd.dat"));

        Reboot();
        Assert.Equal(3, gameManager.collectedStars[0]);
        Assert.Equal(3, gameManager.collectedFrags[0]);
        Assert.True(gameManager.collectedGems[0] && gameManager.perfect[0] && gameManager.completedLevels[0]);
        Assert.Equal(new[] { "Tutorial" }, gameManager.helpList);
        Assert.Equal((false, false, 4, 5, 6, true), (gameManager.music, gameManager.sfx, gameManager.crabCount, gameManager.destroyedObjects, gameManager.adCounter, gameManager.specialEnding));

        // Erase returns to Splash; after a reboot every value is back at its default: nothing
        // completed, no stars, pieces, orbs or tips, and sound on.
        gameManager.persistentData.Erase();
        Host.Step();
        Assert.Equal("Splash", Scene);
        Reboot();
        Assert.DoesNotContain(true, gameManager.completedLevels);
        Assert.Equal(0, gameManager.collectedStars.Sum() + gameManager.getFrags() + gameManager.getGems());
        Assert.Empty(gameManager.helpList);
        Assert.Equal((true, true, 0, 0, 0, false), (gameManager.music, gameManager.sfx, gameManager.crabCount, gameManager.destroyedObjects, gameManager.adCounter, gameManager.specialEnding));
    }

    [Fact]
    public void ASaveHoldingAnotherTypeIsRefused()
    {
        // The save file holds a list of strings, not game data.
        using (FileStream file = File.Create(saveFolder + "/dd.dat"))
        {
            new BinaryFormatter().Serialize(file, new System.Collections.Generic.List<string>());
        }
        Boot();
        // Loading that save raises exactly one SerializationException, and Save can still write a
        // new file afterwards.
        Assert.IsType<SerializationException>(Assert.Single(Host.Errors));
        Host.Errors.Clear();
        gameManager.Save();
        Assert.True(File.Exists(saveFolder + "/dd.dat"));
    }

    [Fact]
    public void TheMapShowsProgressAndPlaysTheSelectedLevel()
    {
        Boot();
        gameManager.completedLevels[0] = true;
        gameManager.collectedStars[0] = 2;
        gameManager.collectedFrags[0] = 2;
        worldMap map = Map();
        // Two pieces out of 76 and no orbs out of 30; finishing level 0 reveals level 1 but not
        // level 2.
        Assert.Equal(("2/76", "0/30"), (map.numMapFrags.text, map.numGems.text));
        Assert.True(map.levels[0].transform.GetChild(1).gameObject.activeSelf && map.levels[1].activeSelf);
        Assert.False(map.levels[2].activeSelf);
        GameObject lockImage = map.levels[1].transform.GetChild(3).GetChild(0).gameObject;
        // After about 3 time units level 1's lock animation starts with the "unlock" clip, and by
        // 4 more the lock image is hidden.
        Host.Run(3.1f);
        Assert.Equal("unlock", soundManager.instance.effectsSource.played.Last().name);
        Assert.True(lockImage.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("mapUnlock"));
        Host.Run(4);
        Assert.False(lockImage.activeSelf);

        map.selectLevel(map.levels[0]);
        Assert.True(map.levelInfo.activeSelf && map.normalPanel.activeSelf && !map.bonusPanel.activeSelf);
        // Level 0 shows "x2" stars and "2/3" pieces; the gem image uses overMaterial when the orb
        // is missing.
        Assert.Equal(("x2", "2/3"), (map.starText.text, map.fragText.text));
        Assert.Same(map.overMaterial, map.gem.GetComponent<Image>().material);
        // Level 8 opens the free panel instead of loading, as 1-8 does after it is finished.
        map.selectLevel(map.levels[8]);
        map.loadLevel();
        Assert.True(map.freePanel.activeSelf && !map.levelInfo.activeSelf);
        map.selectLevel(map.levels[1]);
        map.loadLevel();
        Host.Step();
        Assert.Equal("1-2", Scene);
        Assert.True(gameManager.playedLevel[1]);
    }

    [Fact]
    public void LocksOpenByPiecesOrbsAndClearedLevels()
    {
        Boot();
        // Levels 0 to 6 are finished but 7 is not; 18 pieces and 2 orbs are collected, and bonus
        // 24 is marked unlocked.
        for (int i = 0; i < 8; i++) gameManager.completedLevels[i] = true;
        gameManager.completedLevels[7] = false;
        gameManager.collectedFrags[0] = 18;
        gameManager.collectedGems[0] = gameManager.collectedGems[1] = true;
        gameManager.levelUnlocked[24] = true;
        worldMap map = Map();
        bool Open(int i) => map.levels[i].GetComponent<Button>().interactable;
        Assert.True(Open(7) && !map.levels[7].transform.GetChild(4).gameObject.activeSelf);
        Assert.False(Open(15) || Open(8) || Open(23));
        Assert.True(map.levels[15].transform.GetChild(4).gameObject.activeSelf);
        Assert.True(Open(24) && map.levels[24].activeSelf && !map.levels[24].transform.GetChild(3).GetChild(0).gameObject.activeSelf);
        Assert.True(!Open(25) && map.levels[25].activeSelf && !map.levels[26].activeSelf && !map.levels[8].activeSelf);

        map.OpenLock(map.levels[25]);
        // Bonus 25 asks for 3 more orbs with 2 collected, so it needs 5 in total.
        Assert.Equal("To unlock this bonus level collect 3 more orb(s)!", map.lockText.text);
        map.OpenLock(map.levels[23]);
        // Boss 23 asks for 52 more pieces with 18 collected, so it needs 70 in total.
        Assert.Equal("To unlock this Boss level collect 52 more map piece(s)!", map.lockText.text);
        Assert.True(map.lockPanel.activeSelf);

        // Finishing 7 opens levels 8 to 14 and leaves 15 and 16 locked.
        gameManager.completedLevels[7] = true;
        map = Map();
        Assert.True(Open(8) && Open(14) && !Open(15) && !Open(16) && map.levels[8].activeSelf);

        // A bonus level shows the bonus panel and button in place of play, and loading it opens
        // "B-1".
        map.selectLevel(map.levels[24]);
        Assert.True(map.bonusPanel.activeSelf && map.bonusButton.activeSelf && !map.playButton.activeSelf);
        map.loadLevel();
        Host.Step();
        Assert.Equal("B-1", Scene);
    }

    [Fact]
    public void BonusButtonsOpenByOrbs()
    {
        Boot();
        // Five orbs are collected, and completedLevels[24] marks the first bonus as done, so it
        // gets the Complete sprite.
        for (int i = 0; i < 5; i++) gameManager.collectedGems[i] = true;
        gameManager.completedLevels[24] = gameManager.completedLevels[1] = true;
        bonusLevels bonus = new GameObject("Bonus", typeof(bonusLevels)).GetComponent<bonusLevels>();
        bonus.Complete = new Sprite("complete");
        bonus.toUnlock = Enumerable.Range(0, 5).Select(i => Ui<Text>("More")).ToArray();
        bonus.Levels = Enumerable.Range(0, 5).Select(i => Ui<Button>("B-" + i)).ToArray();
        foreach (Button b in bonus.Levels) b.gameObject.AddComponent<Image>();
        Host.Step();
        Assert.Same(bonus.Complete, bonus.Levels[0].GetComponent<Image>().sprite);
        // Bonus 1 is open with no sprite, and its counter is hidden; the three still-locked
        // buttons show 3, 7 and 10.
        Assert.True(bonus.Levels[1].interactable && !bonus.toUnlock[1].enabled && !bonus.toUnlock[0].enabled);
        Assert.Null(bonus.Levels[1].GetComponent<Image>().sprite);
        Assert.Equal(new[] { false, false, false }, bonus.Levels.Skip(2).Select(b => b.interactable));
        Assert.Equal(new[] { "3", "7", "10" }, bonus.toUnlock.Skip(2).Select(t => t.text));
    }

    [Fact]
    public void CreditsPlayTheirMusicScrollAndEndOnATouch()
    {
        Boot();
        credits c = new GameObject("Credits", typeof(credits)).GetComponent<credits>();
        c.creditsPosition = Ui<Scrollbar>("Bar");
        c.creditText = Ui<Text>("Text");
        Host.Step();
        // Credits switch to the credits loop and stop the intro track; the ending text depends on
        // specialEnding.
        Assert.Equal("credits", soundManager.instance.loopSource.played.Last().name);
        Assert.True(soundManager.instance.loopSource.isPlaying && !soundManager.instance.introSource.isPlaying);
        Assert.EndsWith("The End?</size></b>", c.creditText.text);
        // After 30 time units the scrollbar is about halfway.
        Host.Run(30);
        Assert.InRange(c.creditsPosition.value, 0.49f, 0.51f);
        // A touch ends the credits; the scene is empty until about 9.8 time units and turns to
        // Splash by 10.3.
        Input.SetTouches(new Touch { phase = TouchPhase.Stationary });
        Host.Run(9.8f);
        Assert.Equal("", Scene);
        Assert.True(Host.RunUntil(() => Scene == "Splash", 0.5f));
        // Opening the map afterwards brings back the intro track and the normal loop.
        Map();
        Assert.True(soundManager.instance.introSource.isPlaying && soundManager.instance.loopSource.isPlaying);
        Assert.Equal("loop", soundManager.instance.loopSource.clip.name);

        gameManager.specialEnding = true;
        c = new GameObject("Credits", typeof(credits)).GetComponent<credits>();
        c.creditsPosition = Ui<Scrollbar>("Bar");
        c.creditText = Ui<Text>("Text");
        Host.Step();
        Assert.EndsWith("The End</size></b>", c.creditText.text);
    }

    [Fact]
    public void AJoystickTurnsOnControllerMode()
    {
        // A connected joystick makes the map select level 0 at once; the selector copies that
        // button's position and size, and the map view scrolls towards the selection.
        Input.SetJoysticks("pad");
        Boot();
        worldMap map = Map();
        Assert.Same(map.levels[0], EventSystem.current.currentSelectedGameObject);
        map.levels[0].GetComponent<RectTransform>().sizeDelta = new Vector2(80, 60);
        Host.Run(0.5f);
        Assert.Equal((150f / 4000, 300f / 1080), (map.mapRect.horizontalNormalizedPosition, map.mapRect.verticalNormalizedPosition));
        Assert.Equal(map.levels[0].transform.position, sceneManager.staticSelector.transform.position);
        Assert.Equal(new Vector2(80, 60), sceneManager.staticSelector.GetComponent<RectTransform>().sizeDelta);
        EventSystem.current.SetSelectedGameObject(map.levels[3]);
        Host.Run(0.5f);
        Assert.Equal(510f / 4000, map.mapRect.horizontalNormalizedPosition);

        selectorTools selector = sceneManager.staticSelector.GetComponent<selectorTools>();
        touchTools tools = null;
        Host.Scenes["1-3"] = () =>
        {
            Scenes.Level();
            tools = GameObject.Find("UI").GetComponent<touchTools>();
            controllerTools pad = new GameObject("Pad", typeof(controllerTools)).GetComponent<controllerTools>();
            pad.uiTools = tools.tools;
            pad.toolPrefabs = new[] { Host.Prefab(new GameObject("platform", typeof(BoxCollider2D))) };
        };
        // In a level the selector is visible until Pause is pressed. Tool while paused leaves time
        // running and no overlay, and Pause shows the selector again only after a release and a
        // second press.
        sceneManager.playLevel("1-3");
        Host.Run(0.1f);
        Assert.True(selector.isVisible());
        Input.SetButton("Pause", true);
        Host.Step();
        Assert.False(selector.isVisible());
        Input.SetButton("Tool", true);
        Host.Step();
        Assert.True(Time.timeScale == 1 && !tools.overlay.activeSelf);
        Input.SetButton("Pause", false);
        Host.Step();
        Input.SetButton("Pause", true);
        Host.Step();
        Assert.True(selector.isVisible());
    }

    [Fact]
    public void MusicAndEffectsFollowTheirSwitches()
    {
        Boot();
        Host.Step();
        soundManager s = soundManager.instance;
        Assert.True(s.introSource.isPlaying && s.loopSource.isPlaying);
        Host.Scenes["1-1"] = () => { Scenes.Level(); Scenes.Item("MapFrag", 3, 0.5f); Scenes.Finish(6, 1); };
        sceneManager.playLevel("1-1");
        Host.RunUntil(() => gameManager.playerInstance != null, 5);
        new GameObject("b", typeof(mobileInput)).GetComponent<mobileInput>().ButtonRight();
        levelComplete tally = null;
        // The tally is looked up again on each check, because it does not exist until the level is
        // finished.
        Host.RunUntil(() => (tally = GameObject.Find("LevelComplete(Clone)")?.GetComponent<levelComplete>())?.mainButton.interactable == true, 20);
        Assert.True(s.loopSource.paused && !s.introSource.isPlaying);
        // Picking up the piece and finishing play the clips MapFrag, finish and piece, in that
        // order.
        Assert.Equal(new[] { "MapFrag", "finish", "piece" }, s.effectsSource.played.Select(c => c.name));
        tally.map();
        Assert.True(s.loopSource.isPlaying);

        soundManager.quiet(true);
        Assert.Equal(0.25f, s.loopSource.volume);
        soundManager.quiet(false);
        Assert.Equal(1f, s.introSource.volume);
        AudioClip shake = new AudioClip("shake");
        // A repeat call within about a second does not play the boss death clip again; after 1.1
        // time units it plays.
        soundManager.playBossDeath(shake);
        soundManager.playBossDeath(shake);
        Assert.Single(s.effectsSource.played, shake);
        Host.Run(1.1f);
        soundManager.playBossDeath(shake);
        Assert.Equal(2, s.effectsSource.played.Count(c => c == shake));

        // With both switches off, neither effect call is recorded, so the count stays at 5, and
        // toggling the music then asking for the credits music leaves both music sources silent.
        gameManager.sfx = gameManager.music = false;
        soundManager.playSound(shake);
        soundManager.playBossDeath(new AudioClip("other"));
        Assert.Equal(5, s.effectsSource.played.Count);
        soundManager.toggleMusic();
        soundManager.playCreditsMusic();
        Assert.False(s.introSource.isPlaying || s.loopSource.isPlaying);
    }
}
