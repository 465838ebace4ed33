/*
 * Shows the level results after a level ends. Start removes the player, updates the saved items
 * for this level, and shows one fragment slot for each fragment the level holds. Three chained
 * coroutines then reveal the collected fragments, the gem and the star rank, each step starting
 * the next. The restart and main buttons turn interactive only once the stars are shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class levelComplete : MonoBehaviour {

    public GameObject freePanel;
    public Button nextButton;
    public Button restartButton;
    public Button mainButton;
    public AudioClip fragSound;
    public AudioClip gemSound;
    public AudioClip perfect;
    public GameObject[] frags;
    public GameObject gem;
    public GameObject[] stars;
    public Sprite iFrag;
    public Sprite iGem;
    public Sprite iStar;
    
    private int levelIndex;

    void Start()
    {
        levelIndex = sceneManager.curLevelIndex;

        Destroy(gameManager.playerInstance.gameObject);

        gameManager.updateItems(levelIndex);

        int i;
        // All four slots are hidden first, then the first maxFrags for this level are shown again.
        // Example: maxFrags 3 leaves slot 3 hidden.
        for (i = 0; i < 4; i++)
        {
            frags[i].SetActive(false);
        }
        for (i = 0; i < gameManager.maxFrags[levelIndex]; i++)
        {
            frags[i].SetActive(true);
        }

        StartCoroutine(fragments());
    }

    IEnumerator fragments()
    {
        // Example: with 2 fragments collected, the sprites change at 1 s and 1.4 s, and gems
        // starts at 1.8 s.
        yield return new WaitForSeconds(1);

        int i = 0;
        int max = gameManager.currentmapFrags;
        while (i != max)
        {
            if (max >= i)
            {
                frags[i].GetComponent<Image>().sprite = iFrag;
                soundManager.playSound(fragSound);
            }
            i++;
            yield return new WaitForSeconds(0.4f);
        }
        StartCoroutine(gems());
    }

    IEnumerator gems()
    {
        if (gameManager.currentGem)
        {
            gem.GetComponent<Image>().sprite = iGem;
            soundManager.playSound(gemSound);
            yield return new WaitForSeconds(0.4f);
        }
        StartCoroutine(rank());
    }

    IEnumerator rank()
    {
        int i = 0;
        // returnStars decides how many star sprites are swapped. The perfect sound plays only for
        // a rank of 3.
        int max = gameManager.returnStars(levelIndex);
        while (i != max)
        {
            stars[i].GetComponent<Image>().sprite = iStar;
            i++;
            yield return new WaitForSeconds(0.4f);
        }
        if (max == 3)
        {
            soundManager.playSound(perfect);
        }

        restartButton.interactable = true;
        mainButton.interactable = true;        
    }


    public void replay()
    {
        soundManager.toggleMusic();
        soundManager.instance.loopSource.UnPause();
        sceneManager.restartLevel();
    }

    public void map()
    {
        soundManager.toggleMusic();
        soundManager.instance.loopSource.UnPause();
        // In the freeware build, finishing level 1-8 shows freePanel instead of leaving. mapFree
        // is the path onward from that panel.
        if (gameManager.freeware && sceneManager.curLevelName == "1-8")
        {
            freePanel.SetActive(true);
        }
        else
        {
            GetComponent<Canvas>().enabled = false;
            sceneManager.completeGoToMap();
        }
    }

    public void mapFree()
    {
        GetComponent<Canvas>().enabled = false;
        sceneManager.completeGoToMap();
    }
}
