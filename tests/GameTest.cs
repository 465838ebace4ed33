using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh world: the stand-in engine is emptied, the game's and Steam's
/// statics go back to their first values and the save goes to a folder of its own.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string saveFolder = Directory.CreateTempSubdirectory("game-test").FullName;

    private static Dictionary<FieldInfo, object> firstValues;

    protected GameTest()
    {
        Host.Reset();
        if (firstValues == null)
        {
            firstValues = new Dictionary<FieldInfo, object>();
            foreach (Assembly assembly in new[] { typeof(gameManager).Assembly, typeof(SteamManager).Assembly })
            {
                foreach (Type type in assembly.GetTypes())
                {
                    if (type.IsGenericTypeDefinition) continue;
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if (!field.IsLiteral && !field.IsInitOnly) firstValues[field] = Copy(field.GetValue(null));
                    }
                }
            }
        }
        foreach (KeyValuePair<FieldInfo, object> first in firstValues) first.Key.SetValue(null, Copy(first.Value));
        Application.persistentDataPath = saveFolder;
    }

    private static object Copy(object value)
    {
        if (value is Array array) return array.Clone();
        if (value is IEnumerable items && value.GetType().IsGenericType && !(value is string)) return Activator.CreateInstance(value.GetType(), items);
        return value;
    }

    public void Dispose()
    {
        Directory.Delete(saveFolder, true);
        Assert.Empty(Host.Errors);
    }

    /// <summary>Lays out the Splash scene's persistent managers and runs the first frame.</summary>
    protected static gameManager Boot()
    {
        gameManager manager = Scenes.Managers();
        Host.Step();
        return manager;
    }

    /// <summary>
    /// Plays a level from the map (booting first if need be), laid out as Scenes.Level plus what the
    /// test adds, and runs until the player spawned or an intro shows.
    /// </summary>
    protected static playerControl Play(string level, Action layout = null)
    {
        if (gameManager.persistentData == null) Boot();
        Host.Scenes[level] = () => { Scenes.Level(); layout?.Invoke(); };
        sceneManager.playLevel(level);
        Host.Step();
        Host.RunUntil(() => gameManager.playerInstance != null || playerSpawn.instance?.displayingIntro == true, 5);
        return gameManager.playerInstance;
    }

    /// <summary>The intro dialogue box of a level that has one.</summary>
    protected static levelIntro Intro()
    {
        levelIntro li = new GameObject("Intro", typeof(RectTransform), typeof(levelIntro)).GetComponent<levelIntro>();
        li.intro = li.gameObject;
        li.portrait = li.textBackground = new[] { new Sprite("face") };
        li.currentPortrait = Scenes.Child<Image>(li.intro, "Face", typeof(RectTransform));
        li.currentBackground = Scenes.Child<Image>(li.intro, "Back", typeof(RectTransform));
        li.currentPortrait.color = li.currentBackground.color = new Color(1, 1, 1, 0);
        li.textBox = Scenes.Child<Text>(li.intro, "Text", typeof(RectTransform));
        return li;
    }

    protected static bool Achieved(object achievement)
    {
        Steamworks.SteamUserStats.GetAchievement(achievement.ToString(), out bool achieved);
        return achieved;
    }
}
