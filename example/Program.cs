/*
 * Plays one scripted run of the game and reports it through the exit code. Main registers
 * code-built scenes in Host.Scenes by name, loads Splash, waits for Title, opens the map and
 * starts 1-1, moves right, waits for the tally, then prints progress and Host.Errors. It returns 0
 * only when Host.Errors is empty.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts the game as Unity would and does the host's part: lays out the scenes as they load,
/// presses the buttons a player would, and prints what happens.
/// </summary>
public static class Program
{
    public static int Main()
    {
        Application.persistentDataPath = Environment.GetEnvironmentVariable("GAME_SAVE_DIR") ?? "./save";
        Directory.CreateDirectory(Application.persistentDataPath);
        worldMap map = null;
        Host.Scenes["Splash"] = () => Scenes.Splash();
        Host.Scenes["Title"] = () => Scenes.Title();
        // map is set only when this builder runs, so the reads of map.levels below rely on
        // Host.Run(1) having loaded the Map scene.
        Host.Scenes["Map"] = () => map = Scenes.Map();
        Host.Scenes["1-1"] = () =>
        {
            Scenes.Level();
            // The pieces land at x = 3, 5 and 7, then the orb at 10 and the finish at 14, all on
            // the path right from the spawn at x 0.
            for (int i = 0; i < 3; i++) Scenes.Item("MapFrag", 3 + 2 * i, 0.5f);
            Scenes.Item("Gem", 10, 0.5f);
            Scenes.Finish(14, 1);
        };
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("scene " + scene.name);

        Host.Load("Splash");
        Host.Step();
        Console.WriteLine("progress: completed levels " + string.Join(" ", Enumerable.Range(0, 30).Where(i => gameManager.completedLevels[i])) + "; stars: " + gameManager.collectedStars.Sum());
        Host.RunUntil(() => SceneManager.GetActiveScene().name == "Title", 20);
        sceneManager.changeScene("Map");
        Host.Run(1);
        Input.mousePosition = map.levels[0].transform.position;
        map.selectLevel(map.levels[0]);
        map.loadLevel();
        Host.RunUntil(() => gameManager.playerInstance != null, 5);
        GameObject.Find("Buttons").GetComponent<mobileInput>().ButtonRight();
        // Until the tally copy exists, the ?. gives null, and null == true is false, so the wait
        // goes on; Scenes.Tally starts this button non-interactable.
        Host.RunUntil(() => GameObject.Find("LevelComplete(Clone)")?.GetComponent<levelComplete>().mainButton.interactable == true, 20);
        Console.WriteLine("tally: pieces " + gameManager.currentmapFrags + ", orb " + gameManager.currentGem + ", stars " + gameManager.returnStars(0) + " (best " + gameManager.collectedStars[0] + ")");
        Console.WriteLine("errors: " + Host.Errors.Count);
        foreach (Exception e in Host.Errors) Console.WriteLine(e);
        return Host.Errors.Count == 0 ? 0 : 1;
    }
}
