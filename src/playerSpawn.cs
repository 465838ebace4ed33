/*
 * Spawns the player once the scene is ready and then hands the player to gameManager.
 */
using UnityEngine;
using System.Collections;

public class playerSpawn : MonoBehaviour {

    public static playerSpawn instance;
    public GameObject Player;
    public Material litMaterial;
    public bool bossBattle;
    private GameObject spawnedPlayer;
    public bool displayingIntro;

    void Awake()
    {
        // Each new instance overwrites the static reference, so the most recent spawn point is the
        // one that is reachable.
        instance = this;
    }

    void Start()
    {
        StartCoroutine(waitForStoryBoards());
    }

    IEnumerator waitForStoryBoards()
    {
        // wait until the storyboards are gone and the scene has faded in
        while (sceneManager.instance.storyBoardObject.activeSelf || sceneManager.instance.hideScene.color.a > 0)
        {
            yield return null;
        }

        // A restarted level skips the intro.
        if (levelIntro.hasIntro() && !sceneManager.levelRestarted)
        {
            levelIntro.displayIntro();
            displayingIntro = true;
            // displayingIntro has to be cleared elsewhere, or the player never spawns.
            while (displayingIntro)
            {
                yield return null;
            }
        }

        spawnedPlayer = Instantiate(Player, transform.position, Quaternion.identity);

        // In dark levels every child SpriteRenderer gets litMaterial.
        if (sceneManager.darkLevel)
        {
            SpriteRenderer[] renderers = spawnedPlayer.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer spriteRenderer in renderers)
            {
                spriteRenderer.material = litMaterial;
            }
        }

        gameManager.levelStart(bossBattle, spawnedPlayer);
    }
}
