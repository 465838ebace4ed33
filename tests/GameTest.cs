using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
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
}
