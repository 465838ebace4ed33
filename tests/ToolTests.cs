/*
 * Places tools through touch, mouse, keys and gamepad and checks how placed tools act once play
 * resumes. The constructor wires five tool prefabs plus a blast, rubble, a broken trampoline and a
 * poof, and registers them with the host. The order platform, trampoline, stone, candle, dynamite
 * is the same order the tests use to index numTools. Each test loads a level with Tools and aims
 * with At. It then drives pointerDown, Drag and pointerUp or input keys and buttons, advancing
 * time with Host.Step and Host.Run.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ToolTests : GameTest
{
    readonly GameObject[] tool;
    readonly GameObject boom;
    readonly AudioClip drop = new AudioClip("drop"), jump = new AudioClip("jump");

    public ToolTests()
    {
        GameObject broken = Host.Prefab(new GameObject("broken"));
        // A trigger circle of radius 2; the Explosion tag lets tests count live blasts.
        boom = new GameObject("boom", typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(PointEffector2D), typeof(Explosion));
        boom.tag = "Explosion";
        boom.GetComponent<CircleCollider2D>().radius = 2;
        boom.GetComponent<CircleCollider2D>().isTrigger = true;
        Explosion e = boom.GetComponent<Explosion>();
        e.rubble = new GameObject("rubble", typeof(rubble));
        e.rubble.tag = "Rubble";
        e.brokenTrampoline = broken;
        e.diePoof = Host.Prefab(new GameObject("poof"));
        tool = new[] { Tool("platform", "Platform"), Tool("trampoline", "Trampoline", typeof(trampoline)), Tool("stone", "Stone", typeof(Rigidbody2D), typeof(stone)), Tool("candle", "Candle", typeof(candle)), Tool("dynamite", "Dynamite", typeof(Rigidbody2D), typeof(dynamite)) };
        tool[1].GetComponent<trampoline>().jumpSound = jump;
        stone s = tool[2].GetComponent<stone>();
        s.drop = drop;
        s.brokenTrampoline = broken;
        s.dust = Scenes.Child(tool[2], "dust");
        s.dust.SetActive(false);
        tool[3].GetComponent<candle>().candleLight = Scenes.Child(tool[3], "light");
        tool[3].GetComponent<candle>().candleLight.SetActive(false);
        tool[4].GetComponent<dynamite>().explosion = boom;
        foreach (GameObject g in tool.Append(boom).Append(e.rubble)) Host.Prefab(g);
    }

    static GameObject Tool(string name, string tag, params System.Type[] more)
    {
        // Extra types come first; every tool also gets the BoxCollider2D and SpriteRenderer whose
        // colour and collider settings the tests read.
        GameObject g = new GameObject(name, more.Append(typeof(BoxCollider2D)).Append(typeof(SpriteRenderer)).ToArray());
        g.tag = tag;
        return g;
    }

    static touchTools Tools(string level)
    {
        // Each call loads the level afresh, so stock counts and panels come from that level.
        Play(level);
        return gameManager.toolsInstance;
    }

    static void At(float x, float y)
    {
        Vector3 s = Camera.main.WorldToScreenPoint(new Vector3(x, y));
        // The pointer goes Screen.height / 8 (an int division) below the target's screen point. A
        // held tool is expected to sit that far above the pointer, so a drop lands exactly at (x,
        // y).
        Vector2 p = new Vector2(s.x, s.y - Screen.height / 8);
        if (gameManager.mobile) Input.SetTouches(new Touch { position = p });
        else Input.mousePosition = p;
    }

    static GameObject Last(string tag) => GameObject.FindGameObjectsWithTag(tag).LastOrDefault();

    /// <summary>
    /// Instantiates straight into the world, so no stock is used.
    /// </summary>
    GameObject Put(int i, float x, float y) => Object.Instantiate(tool[i], new Vector3(x, y), Quaternion.identity);

    GameObject Drop(touchTools t, int i, float x, float y)
    {
        At(x, y);
        t.pointerDown(tool[i]);
        t.Drag();
        t.pointerUp();
        // Looked up by tag, so a discarded drop returns an older object with that tag, or null if
        // there is none.
        return Last(tool[i].tag);
    }

    /// <summary>
    /// One step held and one released, so exactly one press and one release are seen.
    /// </summary>
    static void Press(string button)
    {
        Input.SetButton(button, true);
        Host.Step();
        Input.SetButton(button, false);
        Host.Step();
    }

    static int Played(AudioClip c) => soundManager.instance.effectsSource.played.Count(p => p == c);

    [Fact]
    public void DragPlacesAClearToolAndDiscardsARedOne()
    {
        touchTools t = Tools("1-1");
        gameManager.mobile = true;
        At(0, 0.5f);
        t.pointerDown(tool[0]);
        GameObject platform = Last("Platform");
        Assert.Equal(0, Time.timeScale);
        Assert.True(t.overlay.activeSelf);
        Vector3 ScreenPoint() => Camera.main.WorldToScreenPoint(platform.transform.position);
        Assert.Equal(Input.touches[0].position.x, ScreenPoint().x, 2);
        // Both the first pointer and the touch at screen y 50 leave the tool at screen y 240. So
        // it is expected never to go below that, while its x follows the pointer.
        Assert.Equal(240, ScreenPoint().y, 2);
        t.Drag();
        Assert.Equal(Color.red, platform.GetComponent<SpriteRenderer>().color);
        Input.SetTouches(new Touch { position = new Vector2(900, 50) });
        t.Drag();
        Assert.Equal(new Vector2(900, 240), (Vector2)ScreenPoint());
        // Clear of overlaps at (4, 2) the tint turns white; releasing places it, takes one of 2
        // platforms, resumes time and closes the overlay.
        At(4, 2);
        t.Drag();
        Assert.Equal(Color.white, platform.GetComponent<SpriteRenderer>().color);
        t.pointerUp();
        Host.Step();
        Assert.Equal(new Vector2(4, 2), (Vector2)platform.transform.position);
        Assert.Equal("1", t.numText[0].text);
        Assert.Equal(1, Time.timeScale);
        Assert.False(t.overlay.activeSelf);

        // A second platform released while red is discarded: one platform remains and the stock
        // stays at 1.
        At(0, 0.5f);
        t.pointerDown(tool[0]);
        t.Drag();
        t.pointerUp();
        Host.Step();
        Assert.Single(GameObject.FindGameObjectsWithTag("Platform"));
        Assert.Equal(1, t.numTools[0]);
    }

    [Fact]
    public void SoldOutToolsLockAPanelCancelsTheDragAndStockIsPerLevel()
    {
        touchTools t = Tools("1-1");
        Assert.Equal(new[] { 2, 2, 0, 0, 0 }, t.numTools);
        Drop(t, 1, 4, 2);
        Drop(t, 1, 6, 2);
        // With both trampolines used, the panel stops taking input and dims to half alpha, while
        // the platform panel stays opaque.
        Assert.False(t.tools[1].GetComponent<EventTrigger>().enabled);
        Assert.Equal(0.5f, t.tools[1].GetComponent<Image>().color.a);
        Assert.Equal(1f, t.tools[0].GetComponent<Image>().color.a);

        At(8, 2);
        t.pointerDown(tool[0]);
        // destroyTool cancels the drag: the overlay closes, nothing is left after release and the
        // stock of 2 is kept.
        touchTools.destroyTool();
        Host.Step();
        Assert.False(t.overlay.activeSelf);
        t.pointerUp();
        Host.Step();
        Assert.Empty(GameObject.FindGameObjectsWithTag("Platform"));
        Assert.Equal(2, t.numTools[0]);

        t = Tools("2-3");
        // In 2-3 the empty trampoline panel is hidden and the dynamite slot moves to sibling index
        // 1.
        Assert.Equal(new[] { 2, 0, 0, 0, 3 }, t.numTools);
        Assert.False(t.tools[1].activeSelf);
        Assert.Equal(1, t.positions[4].GetSiblingIndex());
    }

    [Fact]
    public void AKeyPicksAToolAndDragsItWhileHeld()
    {
        touchTools t = Tools("1-1");
        t.gameObject.AddComponent<buttonInput>().tools = tool;
        Host.Step();
        At(4, 2);
        // Holding Alpha7 picks a trampoline and pauses; moving the pointer while it is held drags
        // the tool, and releasing places it at (6, 3).
        Input.SetKey(KeyCode.Alpha7, true);
        Host.Step();
        Assert.Equal(0, Time.timeScale);
        At(6, 3);
        Host.Step();
        Input.SetKey(KeyCode.Alpha7, false);
        Host.Step();
        Assert.Equal(1, t.numTools[1]);
        Assert.Equal(new Vector2(6, 3), (Vector2)Last("Trampoline").transform.position);
    }

    [Fact]
    public void KeysSkipEmptyAndLockedTools()
    {
        touchTools t = Tools("1-1");
        t.gameObject.AddComponent<buttonInput>().tools = tool;
        At(4, 2);
        void Key(KeyCode k) { Input.SetKey(k, true); Host.Step(); Input.SetKey(k, false); Host.Step(); }
        // 1-1 has no stones, so Alpha3 places nothing, and Alpha1 places nothing while tools are
        // locked; once unlocked it takes one platform.
        Key(KeyCode.Alpha3);
        touchTools.enableTools(false);
        Key(KeyCode.Alpha1);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Stone").Concat(GameObject.FindGameObjectsWithTag("Platform")));
        touchTools.enableTools(true);
        Key(KeyCode.Alpha1);
        Assert.Equal(1, t.numTools[0]);
    }

    controllerTools Pad(touchTools t, int n)
    {
        // Only the first icon starts shown; one step lets the new component run in controller mode
        // before any press.
        gameManager.controller = true;
        controllerTools c = t.gameObject.AddComponent<controllerTools>();
        c.toolPrefabs = tool;
        c.uiTools = Enumerable.Range(0, n).Select(i => new GameObject("icon")).ToArray();
        for (int i = 1; i < n; i++) c.uiTools[i].SetActive(false);
        Host.Step();
        return c;
    }

    [Fact]
    public void GamepadCyclesAndDragsTheShownTool()
    {
        void Drag(string tag)
        {
            At(4, 2);
            Input.SetButton("Tool", true);
            Host.Step();
            At(6, 3);
            Host.Step();
            Input.SetButton("Tool", false);
            Host.Step();
            Assert.Equal(new Vector2(6, 3), (Vector2)Last(tag).transform.position);
        }
        touchTools t = Tools("1-1");
        controllerTools c = Pad(t, 5);
        // In 1-1 ToolRight goes from platform to trampoline, and the next ToolRight passes the
        // three unstocked tools and wraps to the platform.
        Press("ToolRight");
        Assert.True(c.uiTools[1].activeSelf && !c.uiTools[0].activeSelf);
        Drag("Trampoline");
        Assert.Equal(1, t.numTools[1]);
        Press("ToolRight");
        Assert.True(c.uiTools[0].activeSelf && !c.uiTools[1].activeSelf);
        Press("ToolLeft");
        Assert.True(c.uiTools[1].activeSelf);

        t = Tools("2-3");
        c = Pad(t, 5);
        // In 2-3 ToolLeft from the platform wraps to dynamite, and one drag leaves 2 of 3.
        Press("ToolLeft");
        Assert.True(c.uiTools[4].activeSelf);
        Drag("Dynamite");
        Assert.Equal(2, t.numTools[4]);
    }

    [Fact]
    public void ASingleToolStaysShown()
    {
        // With one icon, cycling either way keeps it shown.
        controllerTools c = Pad(Tools("2-8"), 1);
        Press("ToolRight");
        Press("ToolLeft");
        Assert.True(c.uiTools[0].activeSelf);
    }

    [Fact]
    public void APlacedCandleLightsAndAnExplosionRemovesIt()
    {
        touchTools t = Tools("3-2");
        GameObject c = Drop(t, 3, 4, 2);
        Assert.True(c.GetComponent<candle>().candleLight.activeSelf);
        Assert.True(c.GetComponent<BoxCollider2D>().isTrigger);
        Assert.Equal(1, t.numTools[3]);
        // The pointer is still over the first candle, so this one overlaps, is discarded and stays
        // unlit.
        t.pointerDown(tool[3]);
        GameObject red = Last("Candle");
        t.Drag();
        t.pointerUp();
        Assert.False(red.GetComponent<candle>().candleLight.activeSelf);
        // The blast at (5, 2) has radius 2, so the candle one unit away is inside it; two steps
        // let contact and removal take effect.
        Object.Instantiate(boom, new Vector3(5, 2), Quaternion.identity);
        Host.Step();
        Host.Step();
        Assert.True(c == null);
    }

    [Fact]
    public void PlacedDynamiteBlowsUpWhatIsNear()
    {
        touchTools t = Tools("2-3");
        // Platform, stone and trampoline sit 1.6 units and the enemy 1.5 units from the drop point
        // (10, 2), inside the radius 2 blast. The second stick's 100 second fuse means it can only
        // go off through that blast.
        GameObject p = Put(0, 11.6f, 2), s = Put(2, 10, 3.6f), b = Put(1, 8.4f, 2), d = Put(4, 12, 0.5f);
        GameObject enemy = new GameObject("crab", typeof(BoxCollider2D));
        enemy.tag = "Enemy";
        enemy.transform.position = new Vector3(10, 0.5f);
        d.GetComponent<dynamite>().timeToDetonate = 100;
        Drop(t, 4, 10, 2);
        Assert.Equal(2, t.numTools[4]);
        // Just over three seconds detonates the dropped stick; 0.6 seconds later no blast remains,
        // and 2.5 more clear all 30 rubble pieces.
        Host.Run(3.05f);
        Assert.True(p == null && s == null && b == null && enemy == null && d == null);
        Assert.Equal(30, GameObject.FindGameObjectsWithTag("Rubble").Length);
        Assert.Equal(2, gameManager.destroyedObjects);
        Assert.NotNull(GameObject.Find("broken(Clone)"));
        Assert.NotNull(GameObject.Find("poof(Clone)"));
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Explosion").Length);
        Host.Run(0.6f);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Explosion"));
        Host.Run(2.5f);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Rubble"));
    }

    [Fact]
    public void HeldDynamiteWaitsTheTwentiethBreakGivesTheAchievementAndTheBlastKills()
    {
        touchTools t = Tools("2-3");
        // Starting one short of 20 means this test's single break reaches the count that awards
        // the achievement.
        gameManager.destroyedObjects = 19;
        At(4, 0);
        t.pointerDown(tool[4]);
        // The platform is level with the held stick at x 5.5. Four held seconds bring no blast,
        // and the stick goes off within 3.1 seconds of release.
        Put(0, 5.5f, Last("Dynamite").transform.position.y);
        Host.Run(4);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Explosion"));
        t.pointerUp();
        Host.Run(3.1f);
        Assert.Equal(20, gameManager.destroyedObjects);
        Assert.True(Achieved("ACH_DESTROY_20_OBJECTS"));
        // A blast on the player is expected to start the Die animation within two steps.
        Object.Instantiate(boom, gameManager.playerInstance.transform.position, Quaternion.identity);
        Host.Step();
        Host.Step();
        Assert.True(gameManager.playerInstance.anim.GetBool("Die"));
    }

    [Fact]
    public void AStoneDroppedOnThePlayerKillsIt()
    {
        touchTools t = Tools("1-3");
        GameObject s = Drop(t, 2, 0, 2);
        Assert.Equal(1, t.numTools[2]);
        // A downward speed of 5 makes the stone strike the player within 0.2 seconds, and the drop
        // clip plays once.
        s.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -5);
        Host.Run(0.2f);
        Assert.True(gameManager.playerInstance.playerInvincible);
        Assert.True(gameManager.playerInstance.anim.GetBool("Die"));
        Assert.Equal(1, Played(drop));
    }

    [Fact]
    public void StonesKillFromAboveBreakOnFirstHitRaiseDustAndSoundOnce()
    {
        Tools("1-3");
        playerControl pl = gameManager.playerInstance;
        GameObject a = Put(2, -1.5f, 0.5f), b = Put(2, 6, 3), t1 = Put(1, 3, 0.25f), t2 = Put(1, 6, 0.25f);
        // Both trampolines get a flat 1 by 0.5 collider; stone a moves sideways at 5 and stone b
        // falls onto t2.
        t1.GetComponent<BoxCollider2D>().size = t2.GetComponent<BoxCollider2D>().size = new Vector2(1, 0.5f);
        a.GetComponent<Rigidbody2D>().velocity = new Vector2(5, 0);
        b.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -5);
        Host.Run(1);
        // The sideways stone must not kill, t2 alone breaks into the broken prefab, only b raises
        // dust, and each stone plays the drop clip once.
        Assert.False(pl.playerInvincible);
        Assert.True(t1 != null && t2 == null);
        Assert.NotNull(GameObject.Find("broken(Clone)"));
        Assert.True(b.GetComponent<stone>().dust.activeSelf);
        Assert.False(a.GetComponent<stone>().dust.activeSelf);
        Assert.Equal(2, Played(drop));
        // The player then falls onto t1 at x 3, and the jump clip is expected exactly once.
        pl.transform.position = new Vector3(3, 2);
        pl.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -5);
        Host.Run(0.3f);
        Assert.Equal(1, Played(jump));
    }
}
