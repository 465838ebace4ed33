/*
 * Builds scenery and debug components directly in the test host, advances time with Host.Step and
 * Host.Run, and reads back positions, scales, UI text and whether objects still exist. The second
 * test also boots the game and loads scenes by name. It redirects Console.Out so that log lines
 * written during a scene load can be checked.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SceneryAndDebugTests : GameTest
{
    /// <summary>
    /// Every object is named "o", so the tests keep references rather than look objects up by name.
    /// </summary>
    static GameObject Go(Vector3 p, params Type[] t)
    {
        GameObject g = new GameObject("o", t);
        g.transform.position = p;
        return g;
    }

    /// <summary>
    /// With T = Transform this just returns a positioned transform, since every GameObject has one.
    /// </summary>
    static T New<T>(float x = 0, float y = 0, float z = 0) where T : Component { return Go(new Vector3(x, y, z), typeof(T)).GetComponent<T>(); }

    [Fact]
    public void SceneryMovesShrinksAwayAndRemovesItself()
    {
        Transform cam = New<Camera>(0, 0, -10).transform, near = New<Transform>(0, 0, -2), far = New<Transform>(0, 0, 10);
        cam.tag = "MainCamera";
        New<Parallaxing>().backgrounds = new[] { near, far };
        cloudsRoll roll = Go(new Vector3(.75f, 0), typeof(BoxCollider2D), typeof(cloudsRoll)).GetComponent<cloudsRoll>();
        roll.leftBound = New<BoxCollider2D>();
        cloudMove move = New<cloudMove>();
        Transform cloud = New<Rigidbody2D>(0, 2, -1).transform, bob = New<objectFloat>(0, 3).transform;
        move.cloud = new[] { cloud.gameObject };
        move.endZone = New<Transform>(-1);
        move.startZone = New<Transform>(5, 9);
        GemSimpleRotate gem = New<GemSimpleRotate>();
        gem.gemRotationSpeed = 90;
        ParticleSystem fx = New<ParticleSystem>();
        fx.lifetime = 1.5f;
        fx.gameObject.AddComponent<destoryParticles>();
        Image img = Go(Vector3.zero, typeof(Image), typeof(alphaButton)).GetComponent<Image>();
        // Four 0.25 steps make one second; the camera is moved to x 1 after the first step and
        // left there, so it changes position only once.
        for (int i = 0; i < 4; i++)
        {
            Host.Step(.25f);
            cam.position = new Vector3(1, 0, -10);
        }
        // From that one-unit camera move, the layer at z -2 is expected at x -0.5 and the one at z
        // 10 at x 2.5.
        Assert.Equal(new[] { -.5f, 2.5f }, new[] { near.position.x, far.position.x });
        Assert.Equal(1.55f, roll.transform.position.x, 4);
        Assert.Equal(new Vector3(4.625f, 2, 0), cloud.position);
        Assert.Equal(3.5f, bob.position.y);
        Assert.Equal(90, gem.transform.eulerAngles.y, 2);
        Assert.Equal(.5f, img.alphaHitTestMinimumThreshold);
        // A destroyed Unity Object converts to false, so this checks that the 1.5 second effect
        // has outlived one second.
        Assert.True(fx);
        // A further 1.25 seconds, 2.25 in all, passes that lifetime and is expected to return the
        // floating object to its start height of 3.
        Host.Run(1.25f, .25f);
        Assert.Equal(3, bob.position.y);
        Assert.False(fx);

        Transform rub = New<rubble>().transform;
        Assert.True(Host.RunUntil(() => rub.localScale.x < 1, 3, .25f));
        // The shrink is expected to land exactly on half scale, and 0.75 seconds later the rubble
        // should have removed itself.
        Assert.True(rub && rub.localScale.x == .5f);
        Host.Run(.75f, .25f);
        Assert.False(rub);
    }

    [Fact]
    public void DebugAidsShowTheLevelTuneTheLightTraceDestroysAndLoadTheDemo()
    {
        Boot();
        levelTest label = null;
        Host.Scenes["1-3"] = () => { label = New<levelTest>(); label.levelName = New<Text>(); label.levelIndex = New<Text>(); };
        sceneManager.playLevel("1-3");
        Host.Step();
        Host.Step();
        Assert.Equal(" Name: 1-3", label.levelName.text);
        Assert.Equal(" Index: 2", label.levelIndex.text);

        test t = New<test>();
        Light l = t.testLight = New<Light>(1, 2, -3);
        t.lightObject = l.gameObject;
        // A Slider clamps its value to its range, and -50 to 100 leaves the values 20, 45, 5 and 2
        // used below unchanged.
        Slider NewSlider() { Slider s = New<Slider>(); s.minValue = -50; s.maxValue = 100; return s; }
        t.rangeSlider = NewSlider(); t.spotSlider = NewSlider(); t.zSlider = NewSlider(); t.iSlider = NewSlider();
        t.rangeValue = New<Text>(); t.spotValue = New<Text>(); t.currentMat = New<Text>(); t.zvalue = New<Text>(); t.intensity = New<Text>();
        t.spot = New<Button>(); t.point = New<Button>();
        t.background = New<SpriteRenderer>();
        // The background starts on A, the first of two materials, so one cycle shows B and a
        // second wraps back to A.
        t.Mats = new[] { t.background.material = new Material("A"), new Material("B") };
        New<checkDestroy>();
        Host.Step();
        Assert.Equal(new[] { "Range: 10", "Angle: 30", "A", "Z-Value: -3", "Int: 1" }, new[] { t.rangeValue.text, t.spotValue.text, t.currentMat.text, t.zvalue.text, t.intensity.text });
        Assert.True(t.spot.interactable && !t.point.interactable);

        t.rangeSlider.value = 20; t.rangeUP();
        t.spotSlider.value = 45; t.angleUP();
        t.zSlider.value = 5; t.zUP();
        t.iSlider.value = 2; t.iUP();
        t.spotButton();
        t.cycleBackMaterial();
        Assert.Equal("B", t.currentMat.text);
        t.cycleBackMaterial();
        Assert.Equal(new[] { "Range: 20", "Angle: 45", "A", "Z-Value: 5", "Int: 2" }, new[] { t.rangeValue.text, t.spotValue.text, t.currentMat.text, t.zvalue.text, t.intensity.text });
        Assert.Equal((20f, 45f, 2f, LightType.Spot), (l.range, l.spotAngle, l.intensity, l.type));
        Assert.Equal(new Vector3(1, 2, 5), l.transform.position);
        Assert.True(t.point.interactable && !t.spot.interactable);

        // Output is captured only around the scene load and restored before any assert, so a
        // failure still reaches the real console.
        TextWriter consoleOut = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        New<LoadSceneOnClick>().LoadSceneDemo2();
        Host.Step();
        Console.SetOut(consoleOut);
        Assert.Equal("SparklesDemo2", SceneManager.GetActiveScene().name);
        Assert.Contains("checkDestroy.OnDestroy", log.ToString());
        Assert.Contains("LoadScene", log.ToString());
    }
}
