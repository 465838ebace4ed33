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
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    public static T Child<T>(GameObject parent, string name, params Type[] components) where T : Component
    {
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
        scene.hideScene.color = new Color(0, 0, 0, 0);
        scene.storyBoardObject = Child(scenes, "StoryBoards");
        scene.storyBoardObject.SetActive(false);
        scene.selector = Child(scenes, "Selector", typeof(RectTransform));
        Child<Image>(scene.selector, "Box", typeof(RectTransform));

        GameObject sounds = new GameObject("SoundManager", typeof(soundManager));
        soundManager sound = sounds.GetComponent<soundManager>();
        sound.introSource = Child<AudioSource>(sounds, "Intro");
        sound.introSource.clip = new AudioClip("intro", 2);
        sound.loopSource = Child<AudioSource>(sounds, "Loop");
        sound.loopSource.clip = new AudioClip("loop", 30);
        sound.loopSource.loop = true;
        sound.effectsSource = Child<AudioSource>(sounds, "Effects");
        sound.death = new AudioClip("death");
        sound.finish = new AudioClip("finish");
        sound.creditsMusic = new AudioClip("credits", 60);

        GameObject persistent = new GameObject("GameManager", typeof(gameManager), typeof(AchievementManager), typeof(SteamManager));
        gameManager manager = persistent.GetComponent<gameManager>();
        manager.SceneManagerPrefab = Host.Prefab(scenes);
        manager.SoundManagerPrefab = Host.Prefab(sounds);
        return manager;
    }

    static GameObject Box(string name, string tag, float x, float y, float width, float height, bool trigger = false)
    {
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
        player.GetComponent<CircleCollider2D>().enabled = false;
        GameObject sword = Child(player, "Sword", typeof(BoxCollider2D), typeof(swordCollision));
        sword.GetComponent<BoxCollider2D>().isTrigger = true;
        sword.transform.localPosition = new Vector3(1, 0, 0);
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
        Box("Left", "Untagged", -40, 0, 2, 80).transform.SetParent(bounds.transform);
        Box("Right", "Untagged", 80, 0, 2, 80).transform.SetParent(bounds.transform);
        Box("Top", "Untagged", 20, 40, 120, 2).transform.SetParent(bounds.transform);
        Box("Bottom", "Untagged", 20, -40, 120, 2).transform.SetParent(bounds.transform);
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
        string[] names = { "platform", "trampoline", "stone", "candle", "dynamite" };
        GameObject bar = Child(ui, "Bar", typeof(RectTransform));
        tools.tools = new GameObject[5];
        tools.numText = new Text[5];
        tools.positions = new RectTransform[5];
        for (int i = 0; i < 5; i++)
        {
            tools.positions[i] = Child<RectTransform>(bar, "Slot " + names[i]);
            tools.tools[i] = Child(tools.positions[i].gameObject, names[i], typeof(RectTransform), typeof(Image), typeof(UnityEngine.EventSystems.EventTrigger));
            tools.numText[i] = Child<Text>(tools.positions[i].gameObject, "Count", typeof(RectTransform));
        }
        tools.sword = Child(ui, "Sword", typeof(RectTransform), typeof(Image));
        tools.umbrella = Child(ui, "Umbrella", typeof(RectTransform), typeof(Image));
        tools.springBoots = Child(ui, "SpringBoots", typeof(RectTransform), typeof(Image));
        tools.sword.SetActive(false);
        tools.umbrella.SetActive(false);
        tools.springBoots.SetActive(false);
        tools.lightMaterial = new Material("lit");
        tools.pickUp = new AudioClip("pick up");
        tools.setDown = new AudioClip("set down");

        toolbarItems items = Child<toolbarItems>(ui, "Items", typeof(RectTransform));
        items.frags = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            items.frags[i] = Child(items.gameObject, "Piece " + i, typeof(RectTransform), typeof(Image));
            items.frags[i].SetActive(false);
        }
        items.gemIcon = Child(items.gameObject, "Orb", typeof(RectTransform), typeof(Image));
        items.gemIcon.SetActive(false);
        Child<mobileInput>(ui, "Buttons", typeof(RectTransform));

        playerSpawn spawn = new GameObject("Spawn", typeof(playerSpawn)).GetComponent<playerSpawn>();
        spawn.transform.position = new Vector3(0, 0.5f, 0);
        spawn.Player = Player();
        spawn.litMaterial = new Material("lit");
        return spawn;
    }

    /// <summary>The tally prefab that the finish shows.</summary>
    public static GameObject Tally()
    {
        GameObject tally = new GameObject("LevelComplete", typeof(RectTransform), typeof(Canvas), typeof(levelComplete));
        levelComplete complete = tally.GetComponent<levelComplete>();
        complete.freePanel = Child(tally, "FreePanel", typeof(RectTransform), typeof(Image));
        complete.freePanel.SetActive(false);
        complete.nextButton = Child<Button>(tally, "Next", typeof(RectTransform), typeof(Image));
        complete.restartButton = Child<Button>(tally, "Replay", typeof(RectTransform), typeof(Image));
        complete.mainButton = Child<Button>(tally, "Map", typeof(RectTransform), typeof(Image));
        complete.restartButton.interactable = false;
        complete.mainButton.interactable = false;
        complete.fragSound = new AudioClip("piece");
        complete.gemSound = new AudioClip("orb");
        complete.perfect = new AudioClip("perfect");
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
        GameObject item = Box(tag, tag, x, y, 1, 1, true);
        item.AddComponent<itemPickup>().effect = new AudioClip(tag);
        return item;
    }

    /// <summary>The finish, showing the tally when the player reaches it.</summary>
    public static playerFinish Finish(float x, float y)
    {
        playerFinish finish = Box("Finish", "Finish", x, y, 1, 4, true).AddComponent<playerFinish>();
        finish.levelFinish = Tally();
        return finish;
    }
}
