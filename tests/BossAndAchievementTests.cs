/*
 * Builds each of the three boss fights from bare game objects in the test host, then drives them
 * frame by frame to check health, death, the gem that ends the level and the achievements granted.
 * Play registers a scene builder under a level name; once the level is played, the builder hands
 * the spawn object to a layout method (Crab, Bird or Dragon) that wires the boss's fields and
 * parts. Close taps the intro away until a player exists. Tools reach boss parts through Drop or
 * Ball, and one Host.Step gives each contact its frame. The achievement tests write a save before
 * Boot, or read SteamUserStats' private stored set through reflection.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Scenes;

public class BossAndAchievementTests : GameTest
{
    /// <summary>
    /// Set inside Play's scene builder, so it only holds the current level's intro once Play has
    /// returned; Close and the dragon test read it.
    /// </summary>
    levelIntro intro;

    /// <summary>
    /// SetParent with false keeps x and y as local coordinates, so parts of a boss sit relative to
    /// it; with p null they are world positions.
    /// </summary>
    static GameObject Box(string tag, float x, float y, Transform p = null, bool trig = false)
    {
        GameObject g = new GameObject(tag, typeof(BoxCollider2D)) { tag = tag };
        g.transform.SetParent(p, false);
        g.transform.localPosition = new Vector3(x, y, 0);
        g.GetComponent<BoxCollider2D>().isTrigger = trig;
        return g;
    }

    // A tool falling onto a part, as gravity would bring it.
    static GameObject Drop(string tag, Component at)
    {
        // The tool starts at the part's world position, already overlapping it, so the single Step
        // the tests run after Drop is enough for the contact.
        GameObject g = Box(tag, at.transform.position.x, at.transform.position.y);
        g.AddComponent<Rigidbody2D>().velocity = Vector2.down;
        return g;
    }

    /// <summary>
    /// A bare position marker with no components, used for bounds, waypoints and the fire parent.
    /// </summary>
    static GameObject Mark(float x, float y = 0)
    {
        GameObject g = new GameObject("p");
        g.transform.position = new Vector3(x, y, 0);
        return g;
    }

    /// <summary>
    /// Makes n markers 10 apart along x from 0, all at height y; Pts(3, 15) gives (0,15), (10,15)
    /// and (20,15).
    /// </summary>
    static Transform[] Pts(int n, float y) { return Enumerable.Range(0, n).Select(i => Mark(i * 10, y).transform).ToArray(); }

    /// <summary>
    /// Registered as a prefab, so spawned copies are named "rubble(Clone)", which the crab tests
    /// look for.
    /// </summary>
    static GameObject Rubble() { return Host.Prefab(new GameObject("rubble", typeof(rubble))); }

    static GameObject Gem()
    {
        // A trigger tagged Gem whose bossFinish ends the level through Scenes.Tally(); the fight
        // tests wait for its clone "Gem(Clone)".
        GameObject g = Box("Gem", 0, 0, null, true);
        g.AddComponent<bossFinish>().levelFinish = Tally();
        return Host.Prefab(g);
    }

    static bool Stored(string name)
    {
        // Reads SteamUserStats' private static set "stored"; a name is in it only once it has been
        // stored, which can be a frame after it was set.
        return ((System.Collections.Generic.HashSet<string>)typeof(SteamUserStats).GetField("stored", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Contains(name);
    }

    static T Boss<T>(float x, float y) where T : Component
    {
        GameObject g = new GameObject("Boss", typeof(Rigidbody2D), typeof(Animator), typeof(T));
        g.transform.position = new Vector3(x, y, 0);
        return g.GetComponent<T>();
    }

    // A boss level: the usual level with its spawn waiting for the boss, and the intro dialogue.
    T Play<T>(string level, Func<GameObject, T> lay)
    {
        // Only the scene builder assigns this, when the level scene is built during the Step
        // below; returning before that Step would give default.
        T boss = default;
        Boot();
        Host.Scenes[level] = () =>
        {
            playerSpawn s = Level();
            s.bossBattle = true;
            // With the spawn object switched off no player exists during the intro; Close waits
            // for gameManager.playerInstance to appear.
            s.gameObject.SetActive(false);
            intro = Intro();
            boss = lay(s.gameObject);
        };
        sceneManager.playLevel(level);
        Host.Step();
        return boss;
    }

    // The player taps the dialogue until it closes, then the boss lets the player in.
    void Close(Action close)
    {
        // The close action, such as intro.crabCloseText, is called on every polled frame until the
        // intro object goes inactive, with 30 seconds allowed, then 20 more for the player.
        Assert.True(Host.RunUntil(() => { close(); return !intro.gameObject.activeSelf; }, 30));
        Assert.True(Host.RunUntil(() => gameManager.playerInstance != null, 20));
    }

    static crabBossAi Crab(GameObject s)
    {
        // The crab stands at x 30 between bounds at x 34 and 0; its Body at (0,3) is solid, its
        // Limb at (4,3) is a trigger and its weak Head sits at (0,8), all sharing one rubble
        // prefab.
        crabBossAi k = Boss<crabBossAi>(30, 0.5f);
        Camera.main.GetComponent<playerCam>().camLow = true;
        k.entryBound = Mark(34);
        k.otherBound = Mark(0);
        k.playerSpawn = s;
        k.rubble = Rubble();
        k.brokenArmThing = Child(k.gameObject, "Arm");
        k.gem = Gem();
        Box("Body", 0, 3, k.transform).AddComponent<bossCrabBody>().rubble = k.rubble;
        Box("Limb", 4, 3, k.transform, true).AddComponent<bossCrabLimb>().rubble = k.rubble;
        (k.crabWeakness = Box("Head", 0, 8, k.transform).AddComponent<bossCrabWeakness>()).rubble = k.rubble;
        return k;
    }

    static birdBossAi Bird(GameObject s)
    {
        // The bird starts at (0,20); each point set is spaced 10 along x, and the body and head
        // each get their own rubble prefab.
        birdBossAi b = Boss<birdBossAi>(0, 20);
        b.entryPoints = Pts(6, 20);
        b.movementPoints = Pts(7, 10);
        b.introPoint = Pts(3, 15);
        b.deathPoints = Pts(3, 5);
        b.cloudsTop = Child<SpriteRenderer>(b.gameObject, "Top");
        b.cloudsBottom = Child<SpriteRenderer>(b.gameObject, "Bottom");
        b.playerSpawn = s;
        b.gem = Gem();
        Box("Body", 0, -3, b.transform).AddComponent<bossBirdBody>().rubble = Rubble();
        GameObject head = Box("Head", 0, 1, b.transform);
        head.AddComponent<bossBirdWeakness>().rubble = Rubble();
        // Kept so the tests can poll whether the head can currently be hit.
        b.headCollider = head.GetComponent<Collider2D>();
        return b;
    }

    static GameObject Fire()
    {
        // A trigger fireball whose Image is its own renderer; it serves both as the dragon's fire
        // prefab and as a loose flame in the last test.
        GameObject f = new GameObject("fire", typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(SpriteRenderer), typeof(fireball));
        f.GetComponent<fireball>().Image = f.GetComponent<SpriteRenderer>();
        f.GetComponent<Collider2D>().isTrigger = true;
        return f;
    }

    static DragonBossAi Dragon(GameObject s)
    {
        DragonBossAi d = Boss<DragonBossAi>(30, 0.5f);
        d.anim = d.GetComponent<Animator>();
        (d.fireOriginLeft = Child(d.gameObject, "L").transform).localPosition = new Vector3(-3, 10, 0);
        (d.fireOriginRight = Child(d.gameObject, "R").transform).localPosition = new Vector3(3, 10, 0);
        d.fireParent = Mark(0).transform;
        d.fire = Host.Prefab(Fire());
        d.entryBound = Mark(30);
        d.otherBound = Mark(-10);
        d.playerSpawn = s;
        d.rubble = Rubble();
        d.gem = Gem();
        Box("Body", 0, 4, d.transform, true).AddComponent<dragonBossBody>().rubble = d.rubble;
        return d;
    }

    /// <summary>
    /// Spike balls are the dragon's weapon; like Drop, the ball is placed at the part's position so
    /// one Step makes contact.
    /// </summary>
    static spikeBall Ball(Component at)
    {
        GameObject g = new GameObject("ball", typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(spikeBall)) { tag = "SpikeBall" };
        g.transform.position = at.transform.position;
        return g.GetComponent<spikeBall>();
    }

    [Fact]
    public void CrabKingFightsToItsDeathAndItsOrbEndsTheLevel()
    {
        crabBossAi k = Play("1-8", Crab);
        Close(intro.crabCloseText);
        // Health goes 3, 2, 1, 0: each stone on the head costs one.
        foreach (int h in new[] { 2, 1, 0 })
        {
            // A hit only counts once the weakness's hit flag has cleared; the timing test shows
            // this takes about 6 seconds.
            Assert.True(Host.RunUntil(() => !k.crabWeakness.hit, 7));
            Drop("Stone", k.crabWeakness);
            Host.Step();
            Assert.Equal(h, crabBossAi.health);
        }
        // Health 0 fades the music by about 0.3 within half a second.
        Assert.InRange(Fade(), 0.25f, 0.35f);
        Assert.True(Host.RunUntil(() => GameObject.Find("Gem(Clone)") != null, 6));
        // k == null relies on Unity's equality for destroyed objects, so it proves the boss object
        // was destroyed.
        Assert.True(k == null && Achieved("ACH_DEFEAT_FIRST_BOSS") && Achieved("ACH_DEFEAT_FIRST_BOSS_XOBJECTS"));
        GameObject.Find("Buttons").GetComponent<mobileInput>().ButtonRight();
        Assert.True(Host.RunUntil(() => gameManager.completedLevels[7], 10));
        Assert.True(gameManager.collectedGems[7] && GameObject.Find("LevelComplete(Clone)") != null);
    }

    // How far the music fades in the half second after the boss's health runs out; the camera
    // only shakes meanwhile.
    static float Fade()
    {
        float volume = soundManager.instance.loopSource.volume, y = Camera.main.transform.position.y;
        // Runs half a second; the camera's shake must stay within half a unit of where it started.
        Host.Run(0.5f);
        Assert.InRange(Camera.main.transform.position.y - y, -0.5f, 0.5f);
        return volume - soundManager.instance.loopSource.volume;
    }

    static float Speed(Component b)
    {
        // Waits 1.4 seconds into the flight, then returns the distance covered in one Step; the
        // bird test expects 20/60 before it is hit and 40/60 after the first hit.
        Host.Run(1.4f);
        Vector3 x = b.transform.position;
        Host.Step();
        return (b.transform.position - x).magnitude;
    }

    [Fact]
    public void BirdFightsToItsDeath()
    {
        birdBossAi b = Play("2-8", Bird);
        Close(intro.birdCloseText);
        Host.Run(0.5f);
        Assert.Equal(20 / 60f, Speed(b), 2);
        foreach (int h in new[] { 2, 1, 0 })
        {
            // Each hit needs the head collider enabled and the static hitTimeOut cleared, given up
            // to 12 seconds.
            Assert.True(Host.RunUntil(() => b.headCollider.enabled && !bossBirdWeakness.hitTimeOut, 12));
            Drop("Platform", b.headCollider);
            Host.Step();
            Assert.Equal(h, birdBossAi.health);
            // After the first two hits the bird is Mad with its head off; after the last hit that
            // pair is false.
            Assert.Equal(h > 0, b.GetComponent<Animator>().GetBool("Mad") && !b.headCollider.enabled);
            if (h == 2) Assert.Equal(40 / 60f, Speed(b), 2);
        }
        Assert.True(Host.RunUntil(() => GameObject.Find("Gem(Clone)") != null, 10));
        // No umbrella is ever given, so the no-umbrella achievement must also be granted.
        Assert.True(b == null && Achieved("ACH_DEFEAT_SECOND_BOSS") && Achieved("ACH_DEFEAT_SECOND_BOSS_XOBJECTS") && Achieved("ACH_DEFEAT_SECOND_BOSS_NO_UMBRELLA"));
    }

    [Fact]
    public void DragonFightsToItsDeath()
    {
        DragonBossAi d = Play("3-8", Dragon);
        Transform fp = d.fireParent, l = d.fireOriginLeft, r = d.fireOriginRight;
        // Taps the close text until the first flames appear under fireParent; at first they all
        // sit at the left mouth.
        Assert.True(Host.RunUntil(() => { intro.dragonCloseText(); return fp.childCount > 0; }, 30));
        Assert.True(fp.Cast<Transform>().All(t => t.position == l.position));
        Assert.True(Host.RunUntil(() => fp.childCount == 12, 5));
        // The Walk and OutOfBreath animations are forced so the fight reaches its breathing
        // pauses.
        d.anim.Play("Walk");
        Assert.True(Host.RunUntil(() => gameManager.playerInstance != null, 5));
        d.anim.Play("OutOfBreath");
        bool right = false;
        for (int i = 0; i < 3; i++)
        {
            Assert.True(Host.RunUntil(() =>
            {
                // right records whether any flame was ever at the right mouth during the three
                // rounds.
                right |= fp.Cast<Transform>().Any(t => t.position == r.position);
                return DragonBossAi.currentState == DragonBossAi.State.OutOfBreath;
            }, 40));
            Host.Step();
            // Each ball lands on the body while the dragon is out of breath; three hits end the
            // fight.
            spikeBall ball = Ball(d.transform.Find("Body"));
            Host.Step();
            Assert.True(ball.hit);
        }
        Assert.InRange(Fade(), 0.25f, 0.35f);
        Assert.True(Host.RunUntil(() => GameObject.Find("Gem(Clone)") != null, 6));
        Assert.True(right && d == null && Achieved("ACH_DEFEAT_THIRD_BOSS") && Achieved("ACH_DEFEAT_THIRD_BOSS_XOBJECTS"));
    }

    /// <summary>
    /// Nine achievements granted at launch from saved progress alone.
    /// </summary>
    static readonly string[] launch = { "ACH_COLLECT_5_ORBS", "ACH_COLLECT_10_ORBS", "ACH_COLLECT_15_ORBS", "ACH_COLLECT_20_ORBS", "ACH_COLLECT_25_ORBS", "ACH_COLLECT_ALL_ORBS", "ACH_OBTAIN_3_STARS_EVERY_LEVEL", "ACH_DEFEAT_1_CRAB", "ACH_DEFEAT_15_CRABS" };

    [Theory, InlineData(30, 15), InlineData(29, 14)]
    public void OnLaunchTheSavedOrbsStarsAndCrabsGrantTheirs(int n, int crabs)
    {
        playerData p = new playerData { crabCount = crabs };
        // The first n entries of collectedGems and perfect are set.
        Array.Fill(p.collectedGems, true, 0, n);
        Array.Fill(p.perfect, true, 0, n);
        // Written to the save folder before Boot, so launch finds it.
        using (FileStream f = File.Create(saveFolder + "/dd.dat")) new BinaryFormatter().Serialize(f, p);
        Boot();
        Host.Step();
        // With n 30 all nine are granted; with n 29 and 14 crabs only those whose names lack ALL,
        // STARS and 15_C are, so ACH_COLLECT_25_ORBS is granted and ACH_DEFEAT_15_CRABS is not.
        foreach (string a in launch) Assert.Equal(n == 30 || !(a.Contains("ALL") || a.Contains("STARS") || a.Contains("15_C")), Achieved(a));
    }

    [Fact]
    public void AchievementsAreSentOnceTheListIsLoadedStoredAndNotSentAgainOnceComplete()
    {
        // TOUCH_FLAG is already achieved on Steam's side before the game starts.
        SteamUserStats.SetAchievement("ACH_TOUCH_FLAG");
        Boot();
        AchievementManager.SetAchievement(AchievementManager.ACH.ACH_FIND_SECRET_AREA);
        Host.Step();
        AchievementManager.SetAchievement(AchievementManager.ACH.ACH_TOUCH_FLAG);
        Host.Step();
        // The first SECRET_AREA request is dropped, and TOUCH_FLAG, already complete, is not
        // stored again.
        Assert.False(Achieved("ACH_FIND_SECRET_AREA") || Stored("ACH_TOUCH_FLAG"));
        AchievementManager.SetAchievement(AchievementManager.ACH.ACH_FIND_SECRET_AREA);
        // Once loaded, setting an achievement takes effect at once, but it is stored only at the
        // next Step.
        Assert.True(Achieved("ACH_FIND_SECRET_AREA") && !Stored("ACH_FIND_SECRET_AREA"));
        Host.Step();
        Assert.True(Stored("ACH_FIND_SECRET_AREA"));
    }

    [Fact]
    public void CrabWeakPointTakesOneStonePer6sAndItsPartsBreakToolsAndLimbsKill()
    {
        crabBossAi k = Play("1-8", Crab);
        Close(intro.crabCloseText);
        Component w = k.crabWeakness, body = k.transform.Find("Body"), limb = k.transform.Find("Limb");
        // Each tuple is tool tag, target part, wait before dropping and expected health. A
        // platform on the head does nothing; a stone costs 1; another stone 5.8 seconds later is
        // ignored, one 0.3 seconds after that costs 1; body and limb never cost health.
        foreach ((string t, Component at, float wait, int h) in new[] { ("Platform", w, 0f, 3), ("Stone", w, 0f, 2), ("Stone", w, 5.8f, 2), ("Stone", w, 0.3f, 1), ("Stone", body, 0f, 1), ("Platform", limb, 0f, 1) })
        {
            Host.Run(wait);
            GameObject g = Drop(t, at);
            Host.Step();
            // Every tool is destroyed on contact and leaves rubble.
            Assert.True(g == null && GameObject.Find("rubble(Clone)") != null);
            Assert.Equal(h, crabBossAi.health);
        }
        // The player moved onto the limb trigger dies.
        gameManager.playerInstance.transform.position = limb.transform.position;
        Host.Step();
        Assert.True(gameManager.playerInstance.anim.GetBool("Die"));
    }

    [Fact]
    public void BirdHeadTakesOnePlatformPer8sAndItsBodyKillsOnlyAVulnerablePlayer()
    {
        birdBossAi b = Play("2-8", Bird);
        Close(intro.birdCloseText);
        Host.Run(0.5f);
        // Two platforms in the same frame count as one hit, leaving health at 2.
        Drop("Platform", b.headCollider);
        Drop("Platform", b.headCollider);
        Host.Step();
        Assert.Equal(2, birdBossAi.health);
        // hitTimeOut stays set for the first 7.9 seconds and clears within another 0.2, so the
        // head rests about 8 seconds.
        Assert.False(Host.RunUntil(() => !bossBirdWeakness.hitTimeOut, 7.9f));
        Assert.True(Host.RunUntil(() => !bossBirdWeakness.hitTimeOut, 0.2f));
        playerControl p = gameManager.playerInstance;
        // First an invincible player on the body survives, then a vulnerable one dies.
        foreach (bool safe in new[] { true, false })
        {
            Host.Run(0.5f);
            p.playerInvincible = safe;
            p.transform.position = b.transform.Find("Body").position;
            Host.Step();
            Assert.Equal(!safe, p.anim.GetBool("Die"));
        }
    }

    [Fact]
    public void DragonIsHurtOnlyOutOfBreathSpikeBallsRespawnOnceAllFellAndFireStopsAtStones()
    {
        DragonBossAi d = Play("3-8", Dragon);
        // A ball hits the body before the dragon is out of breath: the ball registers the hit but
        // the Hit animation flag stays false.
        spikeBall ball = Ball(d.transform.Find("Body"));
        GameObject f = Fire();
        f.transform.position = new Vector3(-20, 20, 0);
        // A flame flying left at 5 toward a stone at x -22.
        f.GetComponent<Rigidbody2D>().velocity = Vector2.left * 5;
        Box("Stone", -22, 20);
        spawnSpikeBalls s = new GameObject("Spawner", typeof(spawnSpikeBalls)).GetComponent<spawnSpikeBalls>();
        GameObject sb = new GameObject("SpikeBall");
        // The prefab is a SpikeBall root with a Chain child (Rigidbody2D, DistanceJoint2D) and a
        // Ball child whose Parent is the root.
        Child(sb, "Chain", typeof(Rigidbody2D), typeof(DistanceJoint2D));
        Child<spikeBall>(sb, "Ball", typeof(Rigidbody2D), typeof(CircleCollider2D)).Parent = sb;
        s.SpikeBall = Host.Prefab(sb);
        // All three ceilings share one marker and all three hinges one body, so only the respawn
        // timing matters.
        s.ceiling1 = s.ceiling2 = s.ceiling3 = Mark(0).transform;
        s.hinge1 = s.hinge2 = s.hinge3 = new GameObject("Hinge", typeof(Rigidbody2D), typeof(FixedJoint2D)).GetComponent<Rigidbody2D>();
        Host.Step();
        Assert.True(ball.hit && !d.anim.GetBool("Hit"));
        GameObject[] balls = { s.ballObject1, s.ballObject2, s.ballObject3 };
        // The first ball's chain hangs from hinge1.
        Assert.Equal(s.hinge1, balls[0].transform.GetChild(0).GetComponent<DistanceJoint2D>().connectedBody);
        foreach (GameObject g in balls)
        {
            // ballObject1 keeps the original until all three balls have fallen out and been
            // destroyed; only then is a new set spawned.
            Assert.True(s.ballObject1 == null || s.ballObject1 == balls[0]);
            g.GetComponentInChildren<spikeBall>().GetComponent<Rigidbody2D>().velocity = Vector2.down * 9000;
            Host.Run(0.1f);
            Assert.True(g == null);
        }
        Assert.True(s.ballObject1 != null && s.ballObject1 != balls[0]);
        // The stone stopped the flame, which then survives 1.3 seconds and is gone within the next
        // second.
        Assert.True(f.GetComponent<Rigidbody2D>().velocity == Vector2.zero);
        Assert.False(Host.RunUntil(() => f == null, 1.3f));
        Assert.True(Host.RunUntil(() => f == null, 1));
    }
}
