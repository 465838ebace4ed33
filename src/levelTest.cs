/*
 * On start, fills two UI labels with the current level name and index read from sceneManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class levelTest : MonoBehaviour
{
    public Text levelName;
    public Text levelIndex;

	// Use this for initialization
	void Start () {
        levelName.text = " Name: " + sceneManager.curLevelName;
        levelIndex.text = " Index: " + sceneManager.curLevelIndex;
	}

}
