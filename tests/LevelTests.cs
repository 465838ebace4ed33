/*
 * Drives whole levels through the test host to check play rules: spawning, movement, camera,
 * items, help pop-ups, deaths, finishing and scoring. Each test builds or loads a level with
 * optional setup objects. It then moves the player through the on-screen pad, touches or direct
 * calls, advances simulated time with Host.Run, Step or RunUntil, and asserts on static game
 * state. The small helpers below build trigger zones and loose rigidbodies. They also wait for the
 * level-complete tally and query the effect clips the sound manager has recorded.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// Keeps dismissing the level intro until the player exists, for up to 20 time units, then
    /// returns the player; if it never appears the result is null.
    /// </summary>
    static playerControl Pass()
    {
        Host.RunUntil(() => { levelIntro.instance.levelClose(); return gameManager.playerInstance != null; }, 20);
        return gameManager.playerInstance;
    }

    /// <summary>
    /// Looks the pad up by name on each call, so it always reaches the pad of the scene currently
    /// loaded.
    /// </summary>
    static mobileInput Pad { get { return GameObject.Find("Buttons").GetComponent<mobileInput>(); } }
    static Vector3 At(float x, float y) { return new Vector3(x, y, 0); }
    /// <summary>
    /// Reads whether the EventTrigger on tool slot i is enabled; tests use slot 0 to see whether
    /// tool input is blocked while a panel is open.
    /// </summary>
    static bool Trigger(touchTools t, int i) { return t.tools[i].GetComponent<EventTrigger>().enabled; }
    /// <summary>
    /// Fails the test unless the cloned LevelComplete object appears within 3 time units.
    /// </summary>
    static levelComplete Tally()
    {
        Assert.True(Host.RunUntil(() => GameObject.Find("LevelComplete(Clone)") != null, 3));
        return GameObject.Find("LevelComplete(Clone)").GetComponent<levelComplete>();
    }

    static bool Played(string clip) { return soundManager.instance.effectsSource.played.Exists(c => c.name == clip); }

    /// <summary>
    /// Builds a trigger box of w by h centred on (x, y) that carries a T component, so the scripts
    /// under test get a trigger volume to react to.
    /// </summary>
    static T Zone<T>(float x, float y, float w = 1, float h = 1) where T : Component
    {
        GameObject g = new GameObject(typeof(T).Name, typeof(BoxCollider2D), typeof(T));
        g.transform.position = At(x, y);
        g.GetComponent<BoxCollider2D>().size = new Vector2(w, h);
        g.GetComponent<BoxCollider2D>().isTrigger = true;
        return g.GetComponent<T>();
    }

    /// <summary>
    /// Builds a solid, non-trigger box with a rigidbody and an optional starting velocity, for
    /// hazards or for loose objects that hazards should remove.
    /// </summary>
    static GameObject Body(float x, float y, float vx = 0, float vy = 0)
    {
        GameObject g = new GameObject("Body", typeof(Rigidbody2D), typeof(BoxCollider2D));
        g.transform.position = At(x, y);
        g.GetComponent<Rigidbody2D>().velocity = new Vector2(vx, vy);
        return g;
    }

    [Fact]
    public void PlayerSpawnsOnceTheSceneIsShownWithTheLevelsTools()
    {
        Boot();
        Host.Scenes["3-5"] = () => Scenes.Level();
        // The test expects "3-5" to set index 20, both in playedLevel and in curLevelIndex.
        sceneManager.playLevel("3-5");
        Host.Run(0.5f);
        Assert.True(gameManager.playedLevel[20] && sceneManager.curLevelIndex == 20);
        // Half a second after loading, the cover image is still visible and no player has spawned
        // yet.
        Assert.True(gameManager.playerInstance == null && sceneManager.instance.hideScene.color.a > 0);
        // An active storyboard holds back the spawn for as long as it stays active; here that is a
        // full second.
        sceneManager.instance.storyBoardObject.SetActive(true);
        Host.Run(1);
        Assert.True(gameManager.playerInstance == null);
        // Once the storyboard is hidden, one step is enough for the player to spawn at (0, 0.5).
        sceneManager.instance.storyBoardObject.SetActive(false);
        Host.Step();
        playerControl p = gameManager.playerInstance;
        Assert.Equal(At(0, 0.5f), p.transform.position);
        Assert.Equal("lit", p.GetComponent<SpriteRenderer>().material.name);
        touchTools t = gameManager.toolsInstance;
        Assert.Same(GameObject.FindGameObjectWithTag("UI").GetComponent<touchTools>(), t);
        Assert.Same(p.transform, Camera.main.GetComponent<playerCam>().player);
        // The tool counts shown for this level are 5, 0, 0, 3, 0; slot 1 is hidden and position 3
        // is moved to sibling index 1.
        Assert.Equal(new[] { "5", "0", "0", "3", "0" }, Array.ConvertAll(t.numText, n => n.text));
        Assert.False(t.tools[1].activeSelf);
        Assert.Equal(1, t.positions[3].GetSiblingIndex());
    }

    [Fact]
    public void ButtonsMoveAndJumpAndAGustHoldsGrounded()
    {
        // The gust zone covers x from -5 to -3, left of the spawn point, so only the walk to the
        // left enters it.
        playerControl p = Play("1-2", () => Zone<aboveGust>(-4, 0.5f, 2, 2));
        Rigidbody2D body = p.GetComponent<Rigidbody2D>();
        Pad.ButtonRight();
        Host.Run(1);
        Pad.ButtonRightUp();
        Host.Step();
        // One second of holding right moves the player about 5 units, and facing right leaves a
        // positive x scale.
        Assert.InRange(p.transform.position.x, 4.5f, 5.5f);
        Assert.True(p.anim.GetBool("Grounded") && p.transform.localScale.x > 0);
        Pad.ButtonLeft();
        // Walking left eventually reaches the gust, which sets animatorOverride; inside it the
        // player faces left and is not Grounded.
        Assert.True(Host.RunUntil(() => p.animatorOverride, 3));
        Pad.ButtonLeftUp();
        Host.Step();
        Assert.True(p.transform.localScale.x < 0 && !p.anim.GetBool("Grounded"));
        // Moving the player out of the gust clears the override on the next step and restores
        // Grounded.
        p.transform.position = At(0, 0.5f);
        Host.Step();
        Assert.True(!p.animatorOverride && p.anim.GetBool("Grounded"));
        Pad.ButtonJumpDown();
        Host.Step();
        // A plain jump launches at 10, and letting go while still rising cuts the upward speed to
        // 5.
        Assert.Equal(10, body.velocity.y);
        Host.Step();
        Pad.ButtonJumpUp();
        Host.Step();
        Assert.True(body.velocity.y == 5 && !p.anim.GetBool("Grounded"));
        p.transform.position = At(0, 0.5f);
        body.velocity = Vector2.zero;
        p.hasSpringBoots = true;
        Pad.ButtonJumpDown();
        Host.Step();
        // With spring boots the launch rises above 10, to between 14.1 and 14.2.
        Assert.InRange(body.velocity.y, 14.1f, 14.2f);
        Pad.ButtonJumpUp();
        // The wall spans x 10.5 to 11.5 and y 1 to 5, so a player placed at (10, 3) hangs in the
        // air beside it; pressing jump there must give no upward speed.
        BoxCollider2D wall = new GameObject("Wall", typeof(BoxCollider2D)).GetComponent<BoxCollider2D>();
        wall.transform.position = At(11, 3);
        wall.size = new Vector2(1, 4);
        p.transform.position = At(10, 3);
        body.velocity = Vector2.zero;
        Host.Step();
        Pad.ButtonJumpDown();
        Host.Step();
        Assert.Equal(0, body.velocity.y);
    }

    [Fact]
    public void CameraFollowsInsideTheBoundsAndNextAreaSwapsThem()
    {
        GameObject next = null;
        nextArea area = null;
        playerControl p = Play("1-2", () =>
        {
            next = new GameObject("Next");
            next.tag = "Bounds";
            // Four walls as (x, y, width, height): x = 10 and x = 40 form the sides, 2 wide and 80
            // tall; y = 20 and y = -20 form the top and bottom, 40 wide and 2 tall.
            float[] box = { 10, 0, 2, 80, 40, 0, 2, 80, 25, 20, 40, 2, 25, -20, 40, 2 };
            for (int i = 0; i < 16; i += 4)
            {
                BoxCollider2D wall = Scenes.Child<BoxCollider2D>(next, "Wall");
                wall.transform.position = At(box[i], box[i + 1]);
                wall.size = new Vector2(box[i + 2], box[i + 3]);
            }
            // The new bounds start inactive, and the nextArea zone at x = 4 has to swap them in
            // for the current bounds object.
            next.SetActive(false);
            area = Zone<nextArea>(4, 0.5f);
            area.startBounds = GameObject.FindGameObjectWithTag("Bounds");
            area.nextBounds = next;
        });
        Transform cam = Camera.main.transform;
        Pad.ButtonRight();
        Host.Run(0.5f);
        // While the player runs right, the camera follows but trails at least 1 unit behind.
        Assert.InRange(cam.position.x, 0.01f, p.transform.position.x - 1);
        Host.RunUntil(() => next.activeSelf, 1);
        Pad.ButtonRightUp();
        Assert.InRange(p.transform.position.x, 8, 9);
        Assert.False(area.startBounds.activeSelf);
        Host.Step();
        // After the swap the camera's x is the inner face of the left wall, 10 + 2 / 2 = 11, plus
        // 5 * 16 / 9 ≈ 8.89, about 19.89.
        Assert.Equal(11 + 5 * 16f / 9, cam.position.x, 3);
        // Putting the player back inside the area leaves them where they were placed.
        p.transform.position = At(4, 0.5f);
        Host.Step();
        Assert.Equal(4, p.transform.position.x, 1);
    }

    [Fact]
    public void LowCameraAimsThreeUnitsBelowThePlayerAndStaysThere()
    {
        // camLow is set during scene setup, before the first camera update.
        playerControl p = Play("1-2", () => Camera.main.GetComponent<playerCam>().camLow = true);
        Transform cam = Camera.main.transform;
        Host.Run(3);
        // The camera settles about three units below the player's y of 0.5, inside -3.5 to -1.5,
        // and stays there for a further 3 time units.
        Assert.InRange(cam.position.y, -3.5f, -1.5f);
        Assert.False(Host.RunUntil(() => cam.position.y < -3.5f || cam.position.y > -1.5f, 3));
        float y = cam.position.y;
        // A half-unit rise of the player must not move the camera within one time unit.
        p.transform.position += new Vector3(0, 0.5f, 0);
        Assert.False(Host.RunUntil(() => cam.position.y != y, 1));
    }

    [Fact]
    public void ItemsEquipLightTheirIconsAndTheFifthOrbGivesItsAchievement()
    {
        playerControl p = Play("1-2", () =>
        {
            int x = 2;
            // The items are placed one per unit from x = 2 to 7 in the listed order, all on the
            // path of the walk to the right.
            foreach (string tag in new[] { "Sword", "Umbrella", "SpringBoots", "MapFrag", "MapFrag", "Gem" }) Scenes.Item(tag, x++, 0.5f);
        });
        // Orbs 24 to 27 are already collected, so the gem picked up here is the fifth; the test
        // expects the 5-orb achievement and not the 10-orb one.
        for (int i = 24; i < 28; i++) gameManager.collectedGems[i] = true;
        Pad.ButtonRight();
        Host.Run(2);
        touchTools t = gameManager.toolsInstance;
        Assert.True(p.hasSword && p.hasUmbrella && p.hasSpringBoots && p.anim.GetBool("hasUmbrella"));
        Assert.True(t.sword.activeSelf && t.umbrella.activeSelf && t.springBoots.activeSelf);
        toolbarItems bar = GameObject.Find("Items").GetComponent<toolbarItems>();
        // Two map pieces light the first two of the four piece icons.
        Assert.Equal(new[] { true, true, false, false }, Array.ConvertAll(bar.frags, f => f.activeSelf));
        Assert.True(bar.gemIcon.activeSelf && Achieved("ACH_COLLECT_5_ORBS") && !Achieved("ACH_COLLECT_10_ORBS"));
        // Only the three equipment items are added to helpList; the map pieces and the gem add
        // nothing.
        Assert.Equal(new[] { "Sword", "Umbrella", "SpringBoots" }, gameManager.helpList);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void EquipmentButtonsToggleWithTheIconsAlpha()
    {
        playerControl p = Play("1-2");
        touchTools t = gameManager.toolsInstance;
        Rigidbody2D body = p.GetComponent<Rigidbody2D>();
        // Each activateTool call toggles its item. The umbrella switches the player's gravity
        // scale between 0 and 0.9, and the icon alpha moves between 1 (on) and 0.5 (off).
        t.activateTool("Umbrella");
        Assert.True(p.hasUmbrella && body.gravityScale == 0 && t.umbrella.GetComponent<Image>().color.a == 1);
        t.activateTool("Umbrella");
        Assert.True(!p.hasUmbrella && body.gravityScale == 0.9f && t.umbrella.GetComponent<Image>().color.a == 0.5f);
        t.activateTool("Sword");
        t.activateTool("SpringBoots");
        Assert.True(p.hasSword && p.anim.GetBool("hasSword") && p.hasSpringBoots && t.springBoots.GetComponent<Image>().color.a == 1);
        t.activateTool("Sword");
        Assert.True(!p.hasSword && t.sword.GetComponent<Image>().color.a == 0.5f);
    }

    [Fact]
    public void SwipeAndAttackButtonSwingTheSword()
    {
        GameObject crab = null;
        playerControl p = Play("1-2", () =>
        {
            crab = new GameObject("Crab", typeof(BoxCollider2D), typeof(Animator));
            crab.tag = "Enemy";
            crab.transform.position = At(1.8f, 0.5f);
            // The touch zone is a 1920 by 1080 rect centred on (960, 540), so both swipe points
            // fall inside it.
            RectTransform zone = new GameObject("Zone", typeof(RectTransform)).GetComponent<RectTransform>();
            zone.sizeDelta = new Vector2(1920, 1080);
            zone.position = new Vector3(960, 540, 0);
            new GameObject("Swipe", typeof(touchInput)).GetComponent<touchInput>().touchZone = zone;
        });
        // Attacking before the sword is owned does nothing.
        gameManager.persistentData.playerAttack();
        Host.Step();
        Assert.False(p.attack || p.sword.activeSelf);
        p.hasSword = true;
        // A swipe from (300, 500) to (1000, 520) runs across two steps, began and then ended, and
        // swings the sword; the touches are then cleared.
        Input.SetTouches(new Touch { position = new Vector2(300, 500), phase = TouchPhase.Began });
        Host.Step();
        Input.SetTouches(new Touch { position = new Vector2(1000, 520), phase = TouchPhase.Ended });
        Host.Step();
        Input.SetTouches();
        Assert.True(p.sword.activeSelf && p.anim.GetBool("Attack"));
        Host.Step();
        // The crab stands at x = 1.8, inside the swing's reach, and gets its Die flag on the next
        // step.
        Assert.True(crab.GetComponent<Animator>().GetBool("Die"));
        Host.Run(0.4f);
        Assert.False(p.sword.activeSelf);
        // A chain tagged "Chain" within reach has its DistanceJoint2D switched off by an attack.
        GameObject chain = new GameObject("Chain", typeof(BoxCollider2D), typeof(DistanceJoint2D));
        chain.tag = "Chain";
        chain.transform.position = At(1.8f, 1);
        Host.Step();
        gameManager.persistentData.playerAttack();
        Host.Run(0.1f);
        Assert.False(chain.GetComponent<DistanceJoint2D>().enabled);
    }

    [Fact]
    public void TutorialAndItemTipsStopTimeUntilResumed()
    {
        helpManager h = null;
        playerControl p = Play("1-1", () =>
        {
            h = new GameObject("Help", typeof(helpManager)).GetComponent<helpManager>();
            h.tutorial = Scenes.Child(h.gameObject, "Tutorial");
            h.tutText = Scenes.Child<Text>(h.tutorial, "Text");
            h.tutNext = Scenes.Child<Button>(h.tutorial, "Next");
            h.tutResume = Scenes.Child<Button>(h.tutorial, "Resume");
            h.itemBox = Scenes.Child(h.gameObject, "Item");
            h.itemHelpText = Scenes.Child<Text>(h.itemBox, "Text");
            h.itemResume = Scenes.Child<Button>(h.itemBox, "Resume");
            h.itemCharacter = Scenes.Child(h.gameObject, "Character");
            // The help panels start hidden; helpManager must show them itself.
            h.tutorial.SetActive(false);
            h.tutResume.gameObject.SetActive(false);
            h.itemBox.SetActive(false);
            h.itemCharacter.SetActive(false);
            Scenes.Item("Sword", 3, 0.5f);
        });
        touchTools t = gameManager.toolsInstance;
        Assert.True(Host.RunUntil(() => h.tutorial.activeSelf, 1.1f));
        // The tutorial appears within 1.1 time units, stops time, blocks tool slot 0 and records
        // "Tutorial" in helpList.
        Assert.True(Time.timeScale == 0 && !Trigger(t, 0) && gameManager.helpList.Contains("Tutorial"));
        for (int i = 0; i < 4; i++)
        {
            // Next becomes usable only after about 2 time units, between 1.9 and 2.1, even though
            // timeScale is 0; four pages lead to the last one, which mentions orbs and offers
            // Resume instead of Next.
            Host.Run(1.9f);
            Assert.False(h.tutNext.interactable);
            Host.Run(0.2f);
            Assert.True(h.tutNext.interactable);
            h.Next();
        }
        Assert.True(!h.tutNext.gameObject.activeSelf && h.tutResume.gameObject.activeSelf && h.tutText.text.Contains("orbs"));
        Host.Run(2.1f);
        Assert.True(h.tutResume.interactable);
        h.Resume();
        Assert.True(Time.timeScale == 1 && !h.tutorial.activeSelf && Trigger(t, 0));
        Pad.ButtonRight();
        // Walking onto the sword at x = 3 opens the item tip, which again stops time and delays
        // its Resume by about 2 time units.
        Assert.True(Host.RunUntil(() => h.itemBox.activeSelf, 1));
        Pad.ButtonRightUp();
        Assert.True(Time.timeScale == 0 && h.itemCharacter.activeSelf && h.itemHelpText.text.Contains("Sword") && !h.itemResume.interactable);
        Host.Run(2.1f);
        Assert.True(h.itemResume.interactable);
        h.Resume();
        Assert.True(Time.timeScale == 1 && !h.itemBox.activeSelf && Trigger(t, 0));
        // helpList keeps the order in which the tips were shown.
        Assert.Equal(new[] { "Tutorial", "Sword" }, gameManager.helpList);
    }

    [Fact]
    public void IntroTypesTheTextThenClosesAndTheLevelGoesOn()
    {
        levelIntro li = null;
        Play("1-7", () => li = Intro());
        // The intro types its text one character at a time: at first there is 1 character, and one
        // time unit later there are between 5 and 40.
        Assert.True(Host.RunUntil(() => li.textBox.text.Length > 0, 2));
        string text = "We’ll have to defeat all the crabs here to draw out the King, we won’t be able to proceed unless we do. Put that sword to good use!";
        Assert.Equal(1, li.textBox.text.Length);
        Host.Run(1);
        Assert.InRange(li.textBox.text.Length, 5, 40);
        Assert.StartsWith(li.textBox.text, text);
        // The first levelClose completes the text at once; the intro then stays open and the
        // player does not spawn.
        li.levelClose();
        Assert.True(Host.RunUntil(() => li.textBox.text == text, 3));
        Host.Run(1);
        Assert.True(gameManager.playerInstance == null && li.intro.activeSelf);
        // The second levelClose hides the intro, and the player spawns on the next step.
        li.levelClose();
        Assert.False(li.intro.activeSelf);
        Host.Step();
        Assert.True(gameManager.playerInstance != null);
    }

    [Fact]
    public void DeathRestartsTheLevelThreeSecondsLaterWithoutTheIntro()
    {
        // Lava sits at x = 3 on the walk to the right; the out-of-bounds strip at y = -20 is 200
        // wide.
        Play("1-7", () => { Intro(); Zone<lavaCollider>(3, 0.5f); Zone<outOfBounds>(0, -20, 200, 2); });
        playerControl p = Pass();
        Pad.ButtonRight();
        // Touching the lava makes the player invincible, plays the death clip, disables the
        // controller and swaps the box collider for the circle collider.
        Assert.True(Host.RunUntil(() => p.playerInvincible, 1));
        Pad.ButtonRightUp();
        Assert.True(p.anim.GetBool("Die") && !p.enabled && Played("death"));
        Assert.True(p.GetComponent<CircleCollider2D>().enabled && !p.GetComponent<BoxCollider2D>().enabled);
        // The restart comes about three time units after death: the player still exists at 2.9 and
        // is gone by 3.1.
        Host.Run(2.9f);
        Assert.True(p != null && !sceneManager.levelRestarted);
        Host.Run(0.2f);
        Assert.True(p == null && sceneManager.levelRestarted);
        Assert.True(Host.RunUntil(() => gameManager.playerInstance != null, 1.5f));
        // After the restart the intro text stays empty, meaning the intro is skipped.
        Assert.Equal("", levelIntro.instance.textBox.text);
        p = gameManager.playerInstance;
        // Falling to y = -20 into the out-of-bounds strip is also fatal.
        p.transform.position = At(0, -20);
        Host.Step();
        Assert.True(p.anim.GetBool("Die"));
    }

    [Fact]
    public void DeathNeedsAVulnerablePlayerAndAStoneFromAboveAndOtherThingsAreRemoved()
    {
        playerControl p = Play("1-2", () => { Zone<lavaCollider>(5, 0.5f); Zone<outOfBounds>(0, -20, 200, 2); });
        GameObject inLava = Body(5, 0.5f), belowLevel = Body(0, -20);
        // An invincible player survives the lava, but the loose bodies placed in the lava and
        // below the level are destroyed.
        p.playerInvincible = true;
        p.transform.position = At(5, 0.5f);
        Host.Step();
        Assert.True(inLava == null && belowLevel == null && !p.anim.GetBool("Die"));
        p.playerInvincible = false;
        p.transform.position = At(0, 0.5f);
        // One stone rolls in from the side at speed 5 from 2 units away, and one falls from 4
        // units up; only the falling one kills, and that happens between 0.4 and 0.7 time units.
        foreach (GameObject g in new[] { Body(2, 0.5f, -5), Body(0, 4, 0, -5) })
        {
            g.AddComponent<stone>().dust = new GameObject("Dust");
            g.GetComponent<stone>().drop = new AudioClip("drop");
        }
        Host.Run(0.4f);
        Assert.False(p.anim.GetBool("Die"));
        Host.Run(0.3f);
        Assert.True(p.anim.GetBool("Die") && p.playerInvincible);
    }

    [Fact]
    public void FinishTalliesKeepsTheBestAndShowsTheFreePanelAfter1_8()
    {
        // The orb is placed only on the first run, so the replay below finishes without it.
        Play("1-8", () => { if (!sceneManager.levelRestarted) Scenes.Item("Gem", 2, 0.5f); Scenes.Finish(4, 1); });
        // Every level except index 7 is already perfect, so a perfect 1-8 completes the set and
        // unlocks the every-level achievement.
        for (int i = 0; i < 30; i++) gameManager.perfect[i] = i != 7;
        Pad.ButtonRight();
        levelComplete t = Tally();
        // Reaching the finish makes the player invincible, plays the finish clip and pauses the
        // music loop.
        Assert.True(gameManager.playerInstance.playerInvincible && Played("finish") && soundManager.instance.loopSource.paused);
        Host.Step();
        Assert.True(gameManager.playerInstance == null && !t.frags[0].activeSelf && !t.mainButton.interactable);
        Assert.True(gameManager.collectedStars[7] == 3 && gameManager.perfect[7] && gameManager.completedLevels[7] && gameManager.collectedGems[7]);
        Assert.True(Achieved("ACH_OBTAIN_3_STARS_EVERY_LEVEL") && File.Exists(saveFolder + "/dd.dat"));
        // The tally buttons stay disabled until the star animation has run, within 3 time units.
        Assert.True(Host.RunUntil(() => t.mainButton.interactable && t.restartButton.interactable, 3));
        Assert.True(Array.TrueForAll(t.stars, s => s.GetComponent<Image>().sprite == t.iStar) && t.gem.GetComponent<Image>().sprite == t.iGem && Played("perfect"));
        t.replay();
        Host.Step();
        Assert.True(t == null && sceneManager.levelRestarted && soundManager.instance.loopSource.isPlaying);
        t = Tally();
        // The replay without the orb shows only 2 stars, but the saved results keep the better 3
        // stars and the orb.
        Assert.True(Host.RunUntil(() => t.mainButton.interactable, 4));
        Assert.True(t.stars[1].GetComponent<Image>().sprite == t.iStar && t.stars[2].GetComponent<Image>().sprite != t.iStar);
        Assert.True(gameManager.collectedStars[7] == 3 && gameManager.collectedGems[7]);
        // From 1-8, map() shows the free panel and stays in the level; mapFree() then opens the
        // map.
        t.map();
        Host.Step();
        Assert.True(t.freePanel.activeSelf && sceneManager.getLevelName() == "1-8");
        t.mapFree();
        Host.Step();
        Assert.Equal("Map", sceneManager.getLevelName());
    }

    [Fact]
    public void StarsCountTheOrbAndAllPiecesAndOnlyThreeArePerfect()
    {
        Boot();
        int[] stars = new int[4];
        // Each pass: orb when i is even, 3 pieces when i < 2 otherwise 1. That gives i = 0: orb
        // and 3 pieces, 3 stars; i = 1: 3 pieces, 2; i = 2: orb, 2; i = 3: 1. Only the 3-star
        // result is perfect.
        for (int i = 0; i < 4; i++)
        {
            gameManager.currentGem = i % 2 == 0;
            gameManager.currentmapFrags = i < 2 ? 3 : 1;
            gameManager.updateItems(i);
            stars[i] = gameManager.collectedStars[i];
        }
        Assert.Equal(new[] { 3, 2, 2, 1 }, stars);
        Assert.Equal(new[] { true, false, false, false }, gameManager.perfect[..4]);
        Assert.False(Achieved("ACH_OBTAIN_3_STARS_EVERY_LEVEL"));
    }

    [Fact]
    public void TheRealFinishAppearsOnlyOnceEveryCrabIsGone()
    {
        killToFinish k = null;
        GameObject crab = null;
        Play("1-7", () =>
        {
            Intro();
            crab = new GameObject("Crab");
            k = Zone<killToFinish>(3, 0.5f);
            k.crabs = new[] { crab };
            k.panel = new GameObject("Panel");
            k.panel.SetActive(false);
            k.realFinish = Scenes.Finish(6, 1).gameObject;
            k.realFinish.SetActive(false);
        });
        playerControl p = Pass();
        touchTools t = gameManager.toolsInstance;
        Pad.ButtonRight();
        // Entering the zone while a crab remains opens the panel, stops time, blocks tools and
        // lowers the music to 0.25; hidePanel undoes all of it.
        Assert.True(Host.RunUntil(() => k.panel.activeSelf, 1));
        Pad.ButtonRightUp();
        Assert.True(Time.timeScale == 0 && !Trigger(t, 0) && soundManager.instance.loopSource.volume == 0.25f);
        k.hidePanel();
        Assert.True(Time.timeScale == 1 && !k.panel.activeSelf && Trigger(t, 0) && soundManager.instance.loopSource.volume == 1);
        UnityEngine.Object.Destroy(crab);
        // The player steps out and back in so the zone sees a fresh entry once the crab has been
        // destroyed; only then does the real finish appear and the zone deactivate.
        p.transform.position = At(0, 0.5f);
        Host.Step();
        p.transform.position = At(3, 0.5f);
        Host.Step();
        Assert.True(k.realFinish.activeSelf && !k.gameObject.activeSelf);
    }
}
