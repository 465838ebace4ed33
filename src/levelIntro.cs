/*
 * Shows the intro dialogue box for the current level. Awake registers the single static instance
 * and picks the lines by level name, and displayIntro fades the portrait and background in, then
 * types the current line one character at a time. The close buttons first skip the typing. Once
 * typing ends, they either advance to the next line and replay the fade, or hide the box and clear
 * the displayingIntro flag of the waiting player spawner or boss. The coroutines and the buttons
 * share typing and speed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class levelIntro : MonoBehaviour
{
    public static levelIntro instance;
    public Sprite[] portrait, textBackground;
    public Image currentPortrait, currentBackground;
    public Text textBox;
    private string[] boardText;
    private int index;
    private bool typing = true;
    int speed = 3;
    public GameObject intro;

    public void Awake()
    {
        // The static methods and all buttons go through this instance, so Awake must have run
        // before displayIntro is called.
        instance = this;
        instance.index = 0;
        currentPortrait.sprite = portrait[index];
        currentBackground.sprite = textBackground[index];
        instance.boardText = getText();
    }

    public static void displayIntro()
    {
        instance.typing = true;
        instance.speed = 3;
        instance.StartCoroutine(instance.fadeIn());
    }

    private IEnumerator fadeIn()
    {
        Color trans = new Color(1, 1, 1, 0);
        // Alpha grows by the frame time on each frame, so the fade takes about one second. The
        // loop ends only once the background is fully opaque, which is why setNext resets it to
        // zero.
        while (currentBackground.color.a < 1)
        {
            trans.a += Time.deltaTime;
            currentPortrait.color = trans;
            currentBackground.color = trans;

            yield return new WaitForEndOfFrame();
        }
        StartCoroutine(writeText(boardText[index]));
        yield return null;
    }

    private IEnumerator writeText(string s)
    {
        char[] toWrite = s.ToCharArray();

        for (int i = 0; i < toWrite.Length; i++)
        {
            textBox.text += toWrite[i];
            // Each character waits speed frames' worth of time. A close press during typing sets
            // speed to 0, so the remaining characters follow with zero-second waits.
            yield return new WaitForSeconds(Time.deltaTime * speed);
        }
        // From here on, a close press acts on the box instead of speeding up the text.
        typing = false;
    }

    static string[] getText()
    {
        switch (sceneManager.getLevelName())
        {
            case "B-5":
                return new string[1] { "I sense some magic nearby, keep an eye out for things with a blue " +
                                       "or red border, something will happen to them when you press down the red button in a level."};
            case "1-7":
                return new string[1] { "We’ll have to defeat all the crabs here to draw out the King, we won’t be able to proceed unless we do. Put that sword to good use!"};
            case "1-8":
                return new string[1] { "How dare you destroy my minions! See this crown? Do you truly believe a peasant like you can best a King? Watch this!"};
            case "2-8":
                return new string[1] { "I do say, I shall dispose of you! Nothing can get in my way!" };
            case "3-8":
                return new string[2] {"This is it, we’ve made it. Your sword isn’t strong enough to pierce his tough skin. We’ll need to think…", "You finally came, time to end this!" };
            default:
                return new string[1] { "No Level Intro" };
        }
    }

    private bool setNext()
    {
        // Advances only while a later line exists. With two lines, the first call moves to index 1
        // and returns true, and the second call returns false.
        if (index < boardText.Length-1)
        {
            index++;
            // The sprite arrays may be shorter than the list of lines; in that case the previous
            // sprite stays.
            if (index < textBackground.Length)
            {
                currentBackground.sprite = textBackground[index];
            }
            if (index < portrait.Length)
            {
                currentPortrait.sprite = portrait[index];
            }
            Color trans = new Color(1, 1, 1, 0);
            currentBackground.color = trans;
            currentPortrait.color = trans;
            textBox.text = string.Empty;
            return true;
        }
        return false;
    }

    public void levelClose()
    {
        if (!instance.typing)
        {
            if(setNext())
                displayIntro();
            else
            {
                playerSpawn.instance.displayingIntro = false;
                instance.intro.SetActive(false);
            }
        }
        else
        {
            instance.speed = 0;
        }
    }

    public void crabCloseText()
    {
        if (!instance.typing)
        {
            // Unlike levelClose, this closes after the current line without calling setNext.
            crabBossAi.instance.displayingIntro = false;
            instance.intro.SetActive(false);
        }
        else
        {
            instance.speed = 0;
        }
    }

    public void birdCloseText()
    {
        if (!instance.typing)
        {
            birdBossAi.instance.displayingIntro = false;
            instance.intro.SetActive(false);
        }
        else
        {
            instance.speed = 0;
        }
    }
    public void dragonCloseText()
    {
        if (!instance.typing)
        {
            if (setNext())
                displayIntro();
            else
            {
                DragonBossAi.instance.displayingIntro = false;
                instance.intro.SetActive(false);
            }
        }
        else
        {
            instance.speed = 0;
        }
    }

    /// <summary>
    /// Only these two level names report an intro, whatever cases getText covers.
    /// </summary>
    public static bool hasIntro()
    {
        switch (sceneManager.getLevelName())
        {
            case "1-7":
                return true;
            case "B-5":
                return true;
            default:
                return false;
        }
    }

}
