/*
 * Sets up single enemies and level parts straight in the host world, or inside a level through
 * Play, runs time forward and checks movement, deaths, toggles and achievements. Box builds a
 * tagged object with the given component types and adds a w-by-h box collider only when none is
 * present; Body, Enemy, Trigger and Plate build on it. A test either uses the real player from
 * Play or fakes one with a body tagged "Player", and sets sceneManager.curLevelName directly when
 * a part acts differently per level. Achievement checks use the alias A through Achieved.
 */
using System;
using UnityEngine;
using Xunit;
using A = AchievementManager.ACH;

public class EnemyAndLevelPartTests : GameTest
{
    /// <summary>
    /// Types in t are added when the object is created; if one of them is a Collider2D, as
    /// CircleCollider2D in Enemy, no box is added and w and h are ignored.
    /// </summary>
    static GameObject Box(string tag, float x, float y, float w = 1, float h = 1, params Type[] t)
    {
        GameObject g = new GameObject(tag, t);
        g.tag = tag;
        g.transform.position = new Vector3(x, y, 0);
        if (g.GetComponent<Collider2D>() == null) g.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        return g;
    }

    /// <summary>
    /// A tagged rigid body moving vertically at vy; negative vy makes a falling tool.
    /// </summary>
    static GameObject Body(string tag, float x, float y, float vy = 0)
    {
        GameObject g = Box(tag, x, y, 1, 1, typeof(Rigidbody2D));
        g.GetComponent<Rigidbody2D>().velocity = new Vector2(0, vy);
        return g;
    }

    static T Enemy<T>(float x, float y) where T : Component
    {
        // Crabs get a "Poof" prefab as diePoof; a dead crab leaves "Poof(Clone)" behind.
        GameObject g = Box("Enemy", x, y, 1, 1, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(Animator), typeof(T));
        if (g.GetComponent<crabAI>() != null) g.GetComponent<crabAI>().diePoof = Host.Prefab(new GameObject("Poof"));
        return g.GetComponent<T>();
    }

    static GameObject Trigger(float x, float y, float w, float h, Type t)
    {
        // The types passed here are never colliders, so Box always adds the BoxCollider2D that is
        // made a trigger next.
        GameObject g = Box("Untagged", x, y, w, h, t);
        g.GetComponent<BoxCollider2D>().isTrigger = true;
        return g;
    }

    /// <summary>
    /// Presses right through a fresh mobileInput object, outside any level's own buttons.
    /// </summary>
    static void Right() { new GameObject("b", typeof(mobileInput)).GetComponent<mobileInput>().ButtonRight(); }

    [Fact]
    public void CrabWalksTurnsAtAWallAndKillsThePlayer()
    {
        // A moving crab at x 4 and a 3-high wall at x 7; the crab turns at the wall and kills the
        // player, seen as playerInvincible and then Die.
        playerControl p = Play("1-2", () => { Enemy<crabAI>(4, 0.5f).crabShouldMove = true; Box("Untagged", 7, 2, 1, 3); });
        Assert.True(Host.RunUntil(() => p.playerInvincible, 5));
        Assert.True(p.anim.GetBool("Die"));
    }

    [Fact]
    public void SwordHitShrinksACrabAwayAndCountsKills()
    {
        crabAI crab = null;
        // The sword lies at the player's spot and the crab stands 1.9 away, within reach of one
        // attack.
        Play("1-2", () => { Scenes.Item("Sword", 0, 0.5f); crab = Enemy<crabAI>(1.9f, 0.5f); });
        gameManager.persistentData.playerAttack();
        Assert.True(Host.RunUntil(() => crab == null, 2));
        Assert.Equal(1, gameManager.crabCount);
        Assert.True(Achieved(A.ACH_DEFEAT_1_CRAB) && !Achieved(A.ACH_DEFEAT_15_CRABS));
        // The next kill is the 15th, which grants ACH_DEFEAT_15_CRABS.
        gameManager.crabCount = 14;
        crab = Enemy<crabAI>(1.9f, 0.5f);
        Host.Run(0.5f);
        gameManager.persistentData.playerAttack();
        Assert.True(Host.RunUntil(() => crab == null, 2));
        Assert.True(Achieved(A.ACH_DEFEAT_15_CRABS));
    }

    [Fact]
    public void OnlyADontFallOffCrabTurnsAtLedges()
    {
        // Two 4-wide ledges, each spanning 2 either side of its centre.
        Box("Untagged", 0, 0, 4, 1);
        Box("Untagged", 20, 0, 4, 1);
        crabAI a = Enemy<crabAI>(0, 1), b = Enemy<crabAI>(20, 1);
        a.crabShouldMove = b.crabShouldMove = a.dontFallOff = true;
        Host.Run(4);
        // The dontFallOff crab stays within 1.1 of its start, while the other walks past x 22, its
        // ledge's edge.
        Assert.InRange(a.transform.position.x, -1.1f, 1.1f);
        Assert.True(b.transform.position.x > 22);
    }

    [Fact]
    public void StonesFlattenCrabsAndKillBirdsOnlyFromAbove()
    {
        crabAI crab = Enemy<crabAI>(0, 0.5f), crab2 = Enemy<crabAI>(10, 0.5f);
        birdAI bird = Enemy<birdAI>(20, 5), bird2 = Enemy<birdAI>(40, 5);
        // Stones falling at -6 onto a crab and a bird kill them; stones placed beside crab2 and
        // bird2 do not.
        Body("Stone", 0, 1.6f, -6);
        Body("Stone", 10.9f, 0.5f);
        Body("Stone", 20, 6.1f, -6);
        Body("Stone", 41.2f, 5);
        Host.Run(1.2f);
        Assert.True(crab == null && bird == null && GameObject.Find("Poof(Clone)") != null);
        Assert.True(crab2 != null && bird2 != null);
        // bird2 keeps flying left at 6.
        Assert.Equal(-6, bird2.GetComponent<Rigidbody2D>().velocity.x);
        // Kills by stones do not add to crabCount.
        Assert.Equal(0, gameManager.crabCount);
    }

    [Fact]
    public void SwoopingBirdTurnsOnAHitAndDivesAtANearPlayer()
    {
        playerControl p = Play("2-1");
        Animator right = Enemy<bird2AI>(10, 9).GetComponent<Animator>();
        // The player is kept 3 to the right of the first bird every frame until it attacks.
        Assert.True(Host.RunUntil(() => { p.transform.position = new Vector3(right.transform.position.x + 3, 0.5f); return right.GetBool("Attack"); }, 4));
        p.transform.position = new Vector3(0, 0.5f);
        // A wall at x 8.9 right beside the second bird turns it; it then dives at the player and
        // hurts them within 1.5 seconds.
        Box("Untagged", 8.9f, 2, 1, 4);
        Animator anim = Enemy<bird2AI>(8, 2).GetComponent<Animator>();
        Assert.True(Host.RunUntil(() => anim.GetBool("Attack"), 4));
        Assert.True(Host.RunUntil(() => p.playerInvincible, 1.5f));
    }

    [Fact]
    public void ASwoopEndsTenAheadAndTheNextWaitsTwoSeconds()
    {
        playerControl p = Play("2-1");
        p.playerInvincible = true;
        Box("Untagged", 8.9f, 2, 1, 4);
        Animator anim = Enemy<bird2AI>(8, 2).GetComponent<Animator>();
        Host.RunUntil(() => anim.GetBool("Attack"), 4);
        float x = anim.transform.position.x;
        Host.RunUntil(() => !anim.GetBool("Attack"), 2);
        // A swoop ends 10 units left of where it began, within 0.2.
        Assert.InRange(anim.transform.position.x, x - 10.2f, x - 9.8f);
        float t = Time.time;
        // The player is held 2 left and 1.5 below the bird, yet the next attack starts only 1.9 to
        // 2.2 seconds later.
        Host.RunUntil(() => { p.transform.position = anim.transform.position - new Vector3(2, 1.5f, 0); return anim.GetBool("Attack"); }, 3);
        Assert.InRange(Time.time - t, 1.9f, 2.2f);
    }

    [Fact]
    public void BirdTurnsOnAHitAndASwordedBirdShrinksAwayHarmless()
    {
        playerControl p = Play("2-1", () => Scenes.Item("Sword", 0, 0.5f));
        Box("Untagged", 8.9f, 0.5f);
        birdAI bird = Enemy<birdAI>(8, 0.5f);
        // Turned by the box at x 8.9, the bird flies left at exactly 6 with no vertical speed.
        Host.RunUntil(() => bird.transform.position.x < 3, 2);
        Assert.Equal(new Vector2(-6, 0), bird.GetComponent<Rigidbody2D>().velocity);
        gameManager.persistentData.playerAttack();
        Assert.True(Host.RunUntil(() => bird == null, 2));
        // The sworded bird shrinks away without hurting the player.
        Assert.False(p.playerInvincible);
    }

    static GameObject Plate(float x, params GameObject[] objs)
    {
        // A box scaled to 0.75, resting with its base on y 0.
        GameObject g = Box("Untagged", x, 0.375f);
        g.transform.localScale = new Vector3(0.75f, 0.75f, 1);
        g.AddComponent<levelButton>().Obj = objs;
        // The exit trigger sits 1 unit above the plate in its local space.
        Trigger(0, 0, 1, 1, typeof(levelButtonExit)).transform.SetParent(g.transform, false);
        g.transform.GetChild(0).localPosition = new Vector3(0, 1, 0);
        return g;
    }

    [Fact]
    public void PlateSinksUnderThePlayerAndTogglesOnPressAndRelease()
    {
        GameObject gate = null, plate = null;
        playerControl p = Play("B-4", () => { gate = Box("Untagged", 6, 1); plate = Plate(3, gate); });
        // Places g, runs 0.6 seconds, then checks the gate.
        void Move(GameObject g, float x, float y, bool open)
        {
            g.transform.position = new Vector3(x, y, 0);
            Host.Run(0.6f);
            Assert.Equal(open, gate.activeSelf);
        }
        // A player on the plate hides the gate; stepping off brings it back and the plate returns
        // to scale 0.75.
        Move(p.gameObject, 3, 1.2f, false);
        Move(p.gameObject, 0, 0.5f, true);
        Assert.Equal(0.75f, plate.transform.localScale.y);
        GameObject stone = Body("Stone", 3, 1.2f);
        Move(stone, 3, 1.2f, false);
        Move(stone, -5, 0.5f, true);
        Move(p.gameObject, 3, 1.2f, false);
        Move(p.gameObject, 0, 0.5f, true);
    }

    [Fact]
    public void PlatesDoEachLevelsActionAndAStoneHoldsThemUntilGone()
    {
        // One letter per target a to d, T meaning active. They start as FFFT; B-3 turns on a and
        // keeps it, B-5 flips all four and keeps them, and B-6 flips them only while pressed.
        string[] levels = { "B-3", "B-5", "B-6" }, pressed = { "TFFT", "TTTF", "TTTF" }, released = { "TFFT", "TTTF", "FFFT" };
        for (int i = 0; i < 3; i++)
        {
            sceneManager.curLevelName = levels[i];
            GameObject[] targets = { new GameObject("a"), new GameObject("b"), new GameObject("c"), new GameObject("d") };
            for (int j = 0; j < 3; j++) targets[j].SetActive(false);
            Func<string> state = () => string.Concat(Array.ConvertAll(targets, g => g.activeSelf ? "T" : "F"));
            Plate(10 * i, targets);
            // A fake player beside the plate, with the stone pressing it; destroying the stone
            // shows what release does.
            Body("Player", 10 * i - 0.8f, 0.5f);
            GameObject stone = Body("Stone", 10 * i, 1.2f);
            Host.Run(0.6f);
            Assert.Equal(pressed[i], state());
            UnityEngine.Object.Destroy(stone);
            Host.Run(0.6f);
            Assert.Equal(released[i], state());
        }
    }

    [Fact]
    public void LavaPlumeRisesHoldsFallsAndAPlatformStopsItsRise()
    {
        Func<float, lavaPlume> plume = x =>
        {
            lavaPlume l = new GameObject("Plume", typeof(lavaPlume)).GetComponent<lavaPlume>();
            l.transform.position = new Vector3(x, 0, 0);
            l.cap = Trigger(x, 0, 1, 1, typeof(Rigidbody2D));
            l.cap.AddComponent<lavaStop>().thisPlume = l;
            l.cap.transform.SetParent(l.transform, true);
            // Both plumes rise 3 units at speed 3 and hold for 1 second.
            l.max = l.speed = 3;
            l.holdTime = 1;
            return l;
        };
        Func<lavaPlume, float> y = l => l.cap.transform.localPosition.y;
        lavaPlume free = plume(0), stopped = plume(10);
        // A platform over the second plume, its underside at y 2.
        Box("Platform", 10, 2.5f, 2, 1);
        // Nothing moves for the first 0.9 seconds.
        Host.Run(0.9f);
        Assert.True(y(free) == 0 && y(stopped) == 0);
        Host.Run(1.3f);
        Assert.True(y(free) >= 3);
        // By 2.2 seconds the free plume has reached 3 while the platform stopped the other between
        // 1.4 and 1.7.
        Assert.InRange(y(stopped), 1.4f, 1.7f);
        Host.Run(0.6f);
        // At 2.8 seconds the free plume still holds while the stopped one already falls; by 4.2
        // the free one is back at 0.
        Assert.True(y(free) >= 3 && y(stopped) < 1.4f);
        Host.Run(1.4f);
        Assert.True(y(free) <= 0);
    }

    [Fact]
    public void GustPushesThePlayerOnlyOnceItHoldsTheUmbrella()
    {
        // The gust covers x 1 to 9 and y 0 to 10, with the umbrella inside it at x 6.
        playerControl p = Play("2-1", () => { Trigger(5, 5, 8, 10, typeof(windGust)); Scenes.Item("Umbrella", 6, 0.5f); });
        Right();
        Assert.True(Host.RunUntil(() => p.hasUmbrella, 3));
        // Without the umbrella the gust left the player at rest height.
        Assert.Equal(0.5f, p.transform.position.y);
        Host.Run(0.5f);
        Assert.True(p.GetComponent<Rigidbody2D>().velocity.y > 0 && p.transform.position.y > 0.6f);
    }

    [Fact]
    public void SecretAreaAndDroppingAToolOutOfTheLevelGiveTheirAchievements()
    {
        // A contact trigger on the path at x 3, and a wide out-of-bounds strip at y -20 spanning x
        // -40 to 80.
        Play("1-1", () => { Trigger(3, 1, 1, 2, typeof(playerContact)); Trigger(20, -20, 120, 2, typeof(outOfBounds)); });
        // Falling at 30, the stone reaches the strip within the second and is destroyed there.
        GameObject stone = Body("Stone", 10, 5, -30);
        Right();
        Host.Run(1);
        Assert.True(Achieved(A.ACH_FIND_SECRET_AREA) && Achieved(A.ACH_DROP_1_OBJECT));
        Assert.True(stone == null);
    }

    [Fact]
    public void ContactsCountersAndOutOfBoundsFollowTheirRules()
    {
        Boot();
        // Letters in all() follow this order.
        A[] got = { A.ACH_FIND_SECRET_AREA, A.ACH_TOUCH_FLAG, A.ACH_3_5_STAND_BETWEEN_CRABS, A.ACH_1_5_DEFEAT_0_CRABS, A.ACH_DROP_1_OBJECT };
        Func<string> all = () => string.Concat(Array.ConvertAll(got, a => Achieved(a) ? "T" : "F"));
        // The contact gives nothing in 1-2, TOUCH_FLAG in 1-7 and STAND_BETWEEN_CRABS in 3-5.
        string[] levels = { "1-2", "1-7", "3-5" }, after = { "FFFFF", "FTFFF", "FTTFF" };
        for (int i = 0; i < 3; i++)
        {
            sceneManager.curLevelName = levels[i];
            Trigger(10 * i, 0, 1, 1, typeof(playerContact));
            Body("Player", 10 * i, 0);
            Host.Run(0.1f);
            Assert.Equal(after[i], all());
        }
        // Destroyed so the first counter lists a destroyed crab beside a live one.
        GameObject dead = new GameObject("dead");
        UnityEngine.Object.Destroy(dead);
        Trigger(40, 0, 1, 1, typeof(crabCounter)).GetComponent<crabCounter>().liveCrabs = new[] { new GameObject("crab"), dead };
        Trigger(50, 0, 1, 1, typeof(crabCounter)).GetComponent<crabCounter>().liveCrabs = new[] { new GameObject("crab") };
        Trigger(60, 0, 1, 1, typeof(outOfBounds));
        Trigger(70, 0, 1, 1, typeof(outOfBounds));
        // A Step lays the counters and strips before any body arrives.
        Host.Step();
        Body("Player", 40, 0);
        GameObject other = Body("Untagged", 60, 0);
        Host.Run(0.1f);
        // The counter listing a destroyed crab grants nothing, and an untagged body is removed out
        // of bounds without an achievement.
        Assert.Equal("FTTFF", all());
        Assert.True(other == null);
        Body("Player", 50, 0);
        Body("Trampoline", 70, 0);
        Host.Run(0.1f);
        // The counter with one live crab grants DEFEAT_0_CRABS, and a Trampoline out of bounds
        // grants DROP_1_OBJECT.
        Assert.Equal("FTTTT", all());
    }
}
