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
}
