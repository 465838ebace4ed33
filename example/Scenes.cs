/*
 * Builds in code the objects each scene and prefab needs, and fills the fields the game's
 * components read. Child and Child<T> create a named child with given components, Ui puts
 * RectTransform and Image first so the result is a UI image, and Box makes a tagged, sized
 * collider at a world position. Managers and Splash build the persistent managers, Title and Map
 * the menus, and Level, Item and Finish the parts of a level. Player and Tally pass their objects
 * through Host.Prefab. The map's 30 buttons follow sceneManager's level order.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: lays out in code what the game's scenes and prefabs would hold, with blank
/// placeholder art. Scenes are never written as files.
/// </summary>
public static class Scenes
{
    public static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        GameObject child = new GameObject(name, components);
        // The child starts at its parent's origin with identity rotation and scale, because
        // SetParent with false keeps the new object's local values rather than its world
        // placement.
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    public static T Child<T>(GameObject parent, string name, params Type[] components) where T : Component
    {
        // T goes first, ahead of the extra components, and the created T is returned instead of
        // the GameObject; e.g. Child<Image>(p, "Box", typeof(RectTransform)) adds Image, then
        // RectTransform.
        Type[] all = new Type[components.Length + 1];
        all[0] = typeof(T);
        components.CopyTo(all, 1);
        return Child(parent, name, all).GetComponent<T>();
    }

    /// <summary>
    /// The Splash scene's persistent object: gameManager with the scene and sound manager
    /// prefabs, the achievements and the Steam stand-in.
    /// </summary>
    public static gameManager Managers()
    {
        GameObject scenes = new GameObject("SceneManager", typeof(sceneManager));
        sceneManager scene = scenes.GetComponent<sceneManager>();
        scene.hideScene = Child<Image>(scenes, "HideScene", typeof(RectTransform));
        // hideScene starts fully clear; on every load sceneManager's fade sets its alpha to 1 and
        // lowers it back to 0.
        scene.hideScene.color = new Color(0, 0, 0, 0);
        scene.storyBoardObject = Child(scenes, "StoryBoards");
        scene.storyBoardObject.SetActive(false);
        // Tagged Selector and carrying selectorTools, whose hideSelector shows or hides children
        // such as the single Box image added next.
        scene.selector = Child(scenes, "Selector", typeof(RectTransform), typeof(selectorTools));
        scene.selector.tag = "Selector";
        Child<Image>(scene.selector, "Box", typeof(RectTransform));

        GameObject sounds = new GameObject("SoundManager", typeof(soundManager));
        soundManager sound = sounds.GetComponent<soundManager>();
        sound.introSource = Child<AudioSource>(sounds, "Intro");
        sound.introSource.clip = new AudioClip("intro", 2);
        sound.loopSource = Child<AudioSource>(sounds, "Loop");
        sound.loopSource.clip = new AudioClip("loop", 30);
        // Only the loop source repeats; toggleMusic starts it after the intro clip's length.
        sound.loopSource.loop = true;
        sound.effectsSource = Child<AudioSource>(sounds, "Effects");
        sound.death = new AudioClip("death");
        sound.finish = new AudioClip("finish");
        sound.creditsMusic = new AudioClip("credits", 60);

        // gameManager, the achievements and SteamManager share one object; SteamManager's Awake
        // sets Initialized.
        GameObject persistent = new GameObject("GameManager", typeof(gameManager), typeof(AchievementManager), typeof(SteamManager));
        gameManager manager = persistent.GetComponent<gameManager>();
        // The two manager objects built above are stored as gameManager's prefabs, not kept as
        // scene objects of their own.
        manager.SceneManagerPrefab = Host.Prefab(scenes);
        manager.SoundManagerPrefab = Host.Prefab(sounds);
        return manager;
    }

    static GameObject Ui(GameObject parent, string name, params Type[] components)
    {
        // RectTransform and Image always come first, so GetComponent<Image>() on any Ui result
        // finds one; extra components follow in the order given.
        Type[] all = new Type[components.Length + 2];
        all[0] = typeof(RectTransform);
        all[1] = typeof(Image);
        components.CopyTo(all, 2);
        return Child(parent, name, all);
    }

    /// <summary>The Splash scene: the managers and the splash with its logo and loading bar.</summary>
    public static gameManager Splash()
    {
        // The managers are built inside Splash, the first scene Program loads.
        gameManager manager = Managers();
        GameObject canvas = new GameObject("Splash", typeof(RectTransform), typeof(Canvas), typeof(splash));
        splash splash = canvas.GetComponent<splash>();
        splash.background = Ui(canvas, "Background").GetComponent<Image>();
        splash.logo = Ui(canvas, "Logo").GetComponent<Image>();
        // The logo starts white and fully transparent.
        splash.logo.color = new Color(1, 1, 1, 0);
        splash.loadingBar = Child(canvas, "LoadingBar", typeof(RectTransform));
        splash.loadingProgress = Child<Slider>(splash.loadingBar, "Slider", typeof(RectTransform));
        // Bar and Handle are children of the slider, not of the loading bar.
        splash.bar = Ui(splash.loadingProgress.gameObject, "Bar").GetComponent<Image>();
        splash.handle = Ui(splash.loadingProgress.gameObject, "Handle").GetComponent<Image>();
        return manager;
    }

    /// <summary>The Title scene: its play button, preselected for a gamepad. No script drives it.</summary>
    public static Button Title()
    {
        // Every menu and level builds its own EventSystem.
        new GameObject("EventSystem", typeof(UnityEngine.EventSystems.EventSystem));
        GameObject canvas = new GameObject("Title", typeof(RectTransform), typeof(Canvas), typeof(mapInput));
        Button play = Ui(canvas, "Play", typeof(Button)).GetComponent<Button>();
        // Tagged First, the same tag as 1-1's map button.
        play.tag = "First";
        return play;
    }

    /// <summary>
    /// The Map scene: the scrolling map with the 30 level buttons (children: Selectable, Complete,
    /// 100%, a holder with the lock, Unlock; 1-1 has no lock), the level panel, the lock and free
    /// panels, the totals and the selector box that follows a gamepad.
    /// </summary>
    public static worldMap Map()
    {
        new GameObject("EventSystem", typeof(UnityEngine.EventSystems.EventSystem));
        GameObject root = new GameObject("Map", typeof(RectTransform), typeof(Canvas), typeof(ScrollRect), typeof(worldMap), typeof(mapInput));
        worldMap map = root.GetComponent<worldMap>();
        map.mapRect = root.GetComponent<ScrollRect>();
        map.mapRect.content = Child<RectTransform>(root, "Content");
        // With the pivot at the bottom-left corner, the 4000 by 1080 content reaches right and up
        // from its position.
        map.mapRect.content.pivot = Vector2.zero;
        map.mapRect.content.sizeDelta = new Vector2(4000, 1080);
        map.levels = new GameObject[30];
        for (int i = 0; i < 30; i++)
        {
            // Indices 0-23 give world-level names, e.g. i = 9 gives 9 / 8 + 1 = 2 and 9 % 8 + 1 =
            // 2, so "2-2"; 24-29 give "B-1" to "B-6". Since this matches sceneManager's list,
            // levels[i] sits at the index getLevel returns for its name.
            string name = i < 24 ? (i / 8 + 1) + "-" + (i % 8 + 1) : "B-" + (i - 23);
            GameObject level = map.levels[i] = Ui(map.mapRect.content.gameObject, name, typeof(Button), typeof(Animator));
            // x steps by 120, from 150 up to 3630 at i = 29, inside the 4000-wide content; i % 3 *
            // 200 groups as (i % 3) * 200, so y cycles 300, 500, 700.
            level.transform.localPosition = new Vector3(150 + i * 120, 300 + i % 3 * 200, 0);
            Ui(level, "Selectable");
            // Complete and 100% start hidden.
            Ui(level, "Complete").SetActive(false);
            Ui(level, "100%").SetActive(false);
            // 1-1 is tagged First and skips the lock and unlock children, so only the other 29
            // buttons have them.
            if (i == 0)
            {
                level.tag = "First";
                continue;
            }
            Ui(Child(level, "Holder", typeof(RectTransform)), "Lock", typeof(Animator));
            Ui(level, "Unlock");
        }
        GameObject bounds = Child(root, "MapBounds", typeof(BoxCollider2D));
        map.mapBounds = bounds.GetComponent<BoxCollider2D>();
        // Size equals the screen and the offset is half of it, so the box spans (0, 0) to the
        // screen's width and height; e.g. 1920 by 1080 gives offset 960, 540. Screen.width / 2 is
        // integer division, dropping a half on odd sizes.
        map.mapBounds.size = new Vector2(Screen.width, Screen.height);
        map.mapBounds.offset = new Vector2(Screen.width / 2, Screen.height / 2);

        // LevelInfo is the panel itself and, through its own BoxCollider2D, panelBounds at 400 by
        // 300; it stays inactive until shown.
        GameObject info = map.levelInfo = Ui(root, "LevelInfo", typeof(BoxCollider2D));
        map.panelBounds = info.GetComponent<BoxCollider2D>();
        map.panelBounds.size = new Vector2(400, 300);
        map.levelName = Child<Text>(info, "Name", typeof(RectTransform));
        map.playButton = Ui(info, "Play", typeof(Button));
        map.bonusButton = Ui(info, "PlayBonus", typeof(Button));
        // Normal and Bonus hold the same star, stars text, piece, pieces text and orb, filled into
        // parallel fields; the bonus ones end in Bonus.
        map.normalPanel = Child(info, "Normal", typeof(RectTransform));
        map.star = Ui(map.normalPanel, "Star");
        map.starText = Child<Text>(map.normalPanel, "Stars", typeof(RectTransform));
        map.frags = Ui(map.normalPanel, "Piece");
        map.fragText = Child<Text>(map.normalPanel, "Pieces", typeof(RectTransform));
        map.gem = Ui(map.normalPanel, "Orb");
        map.bonusPanel = Child(info, "Bonus", typeof(RectTransform));
        map.starBonus = Ui(map.bonusPanel, "Star");
        map.starTextBonus = Child<Text>(map.bonusPanel, "Stars", typeof(RectTransform));
        map.fragsBonus = Ui(map.bonusPanel, "Piece");
        map.fragTextBonus = Child<Text>(map.bonusPanel, "Pieces", typeof(RectTransform));
        map.gemBonus = Ui(map.bonusPanel, "Orb");
        info.SetActive(false);

        // The free and lock panels start hidden, while the bonus mask stays active.
        map.freePanel = Ui(root, "FreePanel");
        map.freePanel.SetActive(false);
        map.lockPanel = Ui(root, "LockPanel");
        map.lockText = Child<Text>(map.lockPanel, "Text", typeof(RectTransform));
        map.lockLevelName = Child<Text>(map.lockPanel, "Name", typeof(RectTransform));
        map.lockPanel.SetActive(false);
        map.bonusMask = Ui(root, "BonusMask");
        map.numMapFrags = Child<Text>(root, "Pieces", typeof(RectTransform));
        map.numGems = Child<Text>(root, "Orbs", typeof(RectTransform));
        map.defMaterial = new Material("default");
        map.overMaterial = new Material("not collected");
        map.bonusMaterial = new Material("bonus not collected");
        map.mapFade = new AudioClip("map fade");
        map.unlockClip = new AudioClip("unlock");
        return map;
    }

    static GameObject Box(string name, string tag, float x, float y, float width, float height, bool trigger = false)
    {
        // The box has no parent; trigger defaults to false, so boxes are solid unless asked, which
        // playerControl's ground check needs because it skips triggers.
        GameObject box = new GameObject(name, typeof(BoxCollider2D));
        box.tag = tag;
        box.transform.position = new Vector3(x, y, 0);
        BoxCollider2D collider = box.GetComponent<BoxCollider2D>();
        collider.size = new Vector2(width, height);
        collider.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// The player prefab: body, box hit box (the circle one is for dying), animator, and an
    /// inactive sword child with its trigger.
    /// </summary>
    public static GameObject Player()
    {
        GameObject player = new GameObject("Player", typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(CircleCollider2D), typeof(Animator), typeof(playerControl), typeof(SpriteRenderer));
        player.tag = "Player";
        // The circle collider starts disabled, leaving the box collider whose bounds checkGround
        // measures.
        player.GetComponent<CircleCollider2D>().enabled = false;
        // The sword sits one unit along local x; playerControl flips the player's x scale with
        // facing, so the child moves to the other side too.
        GameObject sword = Child(player, "Sword", typeof(BoxCollider2D), typeof(swordCollision));
        sword.GetComponent<BoxCollider2D>().isTrigger = true;
        sword.transform.localPosition = new Vector3(1, 0, 0);
        // Inactive until playerControl's swing turns it on for swingTime.
        sword.SetActive(false);
        player.GetComponent<playerControl>().sword = sword;
        return Host.Prefab(player);
    }

    /// <summary>
    /// What every level holds: its bounds and ground, the camera, the event system, the tool bar
    /// UI (tools, equipment icons, collected items, on-screen buttons) and the spawn point.
    /// </summary>
    public static playerSpawn Level()
    {
        GameObject bounds = new GameObject("Bounds");
        bounds.tag = "Bounds";
        // Four walls enclose x from -40 to 80 and y from -40 to 40: Left and Right are 80 tall at
        // x -40 and 80, Top and Bottom 120 wide centred on x 20. SetParent without false keeps
        // their world positions.
        Box("Left", "Untagged", -40, 0, 2, 80).transform.SetParent(bounds.transform);
        Box("Right", "Untagged", 80, 0, 2, 80).transform.SetParent(bounds.transform);
        Box("Top", "Untagged", 20, 40, 120, 2).transform.SetParent(bounds.transform);
        Box("Bottom", "Untagged", 20, -40, 120, 2).transform.SetParent(bounds.transform);
        // Ground is solid and tagged Ground; centred at y -0.5 with height 1, its top is y 0, so
        // the spawn and items at y 0.5 sit just above it.
        Box("Ground", "Ground", 20, -0.5f, 120, 1);

        GameObject camera = new GameObject("Main Camera", typeof(Camera), typeof(playerCam));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -100);
        new GameObject("EventSystem", typeof(UnityEngine.EventSystems.EventSystem));

        GameObject ui = new GameObject("UI", typeof(RectTransform), typeof(Canvas), typeof(touchTools));
        ui.tag = "UI";
        touchTools tools = ui.GetComponent<touchTools>();
        tools.overlay = Child(ui, "Overlay", typeof(RectTransform), typeof(Image));
        tools.overlay.SetActive(false);
        // names fixes the slot order: index i in tools, numText and positions refers to the same
        // tool.
        string[] names = { "platform", "trampoline", "stone", "candle", "dynamite" };
        GameObject bar = Child(ui, "Bar", typeof(RectTransform));
        tools.tools = new GameObject[5];
        tools.numText = new Text[5];
        tools.positions = new RectTransform[5];
        for (int i = 0; i < 5; i++)
        {
            tools.positions[i] = Child<RectTransform>(bar, "Slot " + names[i]);
            // Each slot under Bar holds the tool's image with an EventTrigger and, beside it, its
            // count text.
            tools.tools[i] = Child(tools.positions[i].gameObject, names[i], typeof(RectTransform), typeof(Image), typeof(UnityEngine.EventSystems.EventTrigger));
            tools.numText[i] = Child<Text>(tools.positions[i].gameObject, "Count", typeof(RectTransform));
        }
        tools.sword = Child(ui, "Sword", typeof(RectTransform), typeof(Image));
        tools.umbrella = Child(ui, "Umbrella", typeof(RectTransform), typeof(Image));
        tools.springBoots = Child(ui, "SpringBoots", typeof(RectTransform), typeof(Image));
        // The equipment icons start hidden.
        tools.sword.SetActive(false);
        tools.umbrella.SetActive(false);
        tools.springBoots.SetActive(false);
        tools.lightMaterial = new Material("lit");
        tools.pickUp = new AudioClip("pick up");
        tools.setDown = new AudioClip("set down");

        toolbarItems items = Child<toolbarItems>(ui, "Items", typeof(RectTransform));
        // Four piece icons, all hidden; toolbarItems.setItems shows the first n, e.g. 3 shows
        // frags[0] to frags[2].
        items.frags = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            items.frags[i] = Child(items.gameObject, "Piece " + i, typeof(RectTransform), typeof(Image));
            items.frags[i].SetActive(false);
        }
        items.gemIcon = Child(items.gameObject, "Orb", typeof(RectTransform), typeof(Image));
        items.gemIcon.SetActive(false);
        // Named Buttons so Program can find it; playerControl reads its mobileInput.
        Child<mobileInput>(ui, "Buttons", typeof(RectTransform));

        playerSpawn spawn = new GameObject("Spawn", typeof(playerSpawn)).GetComponent<playerSpawn>();
        spawn.transform.position = new Vector3(0, 0.5f, 0);
        // Each level builds a new Player prefab.
        spawn.Player = Player();
        spawn.litMaterial = new Material("lit");
        return spawn;
    }

    /// <summary>The tally prefab that the finish shows.</summary>
    public static GameObject Tally()
    {
        // Program waits for an object named LevelComplete(Clone), matching this name.
        GameObject tally = new GameObject("LevelComplete", typeof(RectTransform), typeof(Canvas), typeof(levelComplete));
        levelComplete complete = tally.GetComponent<levelComplete>();
        complete.freePanel = Child(tally, "FreePanel", typeof(RectTransform), typeof(Image));
        complete.freePanel.SetActive(false);
        complete.nextButton = Child<Button>(tally, "Next", typeof(RectTransform), typeof(Image));
        complete.restartButton = Child<Button>(tally, "Replay", typeof(RectTransform), typeof(Image));
        complete.mainButton = Child<Button>(tally, "Map", typeof(RectTransform), typeof(Image));
        // Replay and Map start non-interactable while Next does not; Program's last wait is for
        // Map to become interactable.
        complete.restartButton.interactable = false;
        complete.mainButton.interactable = false;
        complete.fragSound = new AudioClip("piece");
        complete.gemSound = new AudioClip("orb");
        complete.perfect = new AudioClip("perfect");
        // Four piece slots, one orb and three stars, each a UI image.
        complete.frags = new GameObject[4];
        for (int i = 0; i < 4; i++) complete.frags[i] = Child(tally, "Piece " + i, typeof(RectTransform), typeof(Image));
        complete.gem = Child(tally, "Orb", typeof(RectTransform), typeof(Image));
        complete.stars = new GameObject[3];
        for (int i = 0; i < 3; i++) complete.stars[i] = Child(tally, "Star " + i, typeof(RectTransform), typeof(Image));
        complete.iFrag = new Sprite("piece");
        complete.iGem = new Sprite("orb");
        complete.iStar = new Sprite("star");
        return Host.Prefab(tally);
    }

    /// <summary>An item the player picks up by touching it; its tag names it (MapFrag, Gem, Sword, ...).</summary>
    public static GameObject Item(string tag, float x, float y)
    {
        // The tag is also the object's name and the effect clip's name; being a trigger, the box
        // lets the player pass through and checkGround ignores it.
        GameObject item = Box(tag, tag, x, y, 1, 1, true);
        item.AddComponent<itemPickup>().effect = new AudioClip(tag);
        return item;
    }

    /// <summary>The finish, showing the tally when the player reaches it.</summary>
    public static playerFinish Finish(float x, float y)
    {
        // The box is 1 wide and 4 tall around (x, y); Program's Finish(14, 1) spans y -1 to 3,
        // covering a player on the ground at y 0.
        playerFinish finish = Box("Finish", "Finish", x, y, 1, 4, true).AddComponent<playerFinish>();
        // Each finish gets its own tally prefab.
        finish.levelFinish = Tally();
        return finish;
    }
}
