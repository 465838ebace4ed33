/*
 * Shows a splash screen: the logo fades in, the Title scene loads in the background, then logo,
 * bar, handle and background fade out together before the new scene may activate. Each coroutine
 * starts the next, so activation waits on the whole chain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class splash : MonoBehaviour
{
    public Image logo;
    public Image bar;
    public Image handle;
    public Image background;
    public Slider loadingProgress;
    public GameObject loadingBar;

    void OnEnable()
    {
        StartCoroutine(fadeIN());
    }

    private IEnumerator fadeIN()
    {
        Color opacity = logo.color;
        while (logo.color.a<1)
        {
            // Alpha rises by half the frame time, so fading from zero takes about two seconds.
            opacity.a += Time.deltaTime/2;
            logo.color = opacity;
            yield return new WaitForEndOfFrame();
        }
        StartCoroutine(loadInBackground());
    }

    private IEnumerator loadInBackground()
    {
        float totalTime = 0;
        AsyncOperation async = SceneManager.LoadSceneAsync("Title");
        async.allowSceneActivation = false;
        // While activation is held back, Unity's reported progress stops at 0.9, which marks the
        // scene as ready.
        while (async.progress < 0.9f)
        {
            yield return null;
            totalTime += Time.deltaTime;
        }

        // Keeps at least two seconds of loading time, e.g. 0.5 s spent loading waits another 1.5
        // s.
        if (totalTime < 2f)
            yield return new WaitForSeconds(2f - totalTime);
         
        StartCoroutine(fadeOUT(async));
        yield return async;
    }

    private IEnumerator fadeOUT(AsyncOperation async)
    {

        Color opacity = logo.color;
        Color oppacityBar = bar.color;
        Color oppacityHandle = handle.color;
        Color oppacityBackground = background.color;
        while (logo.color.a>0) 
        {
            opacity.a -= Time.deltaTime/2;
            // All four images take the logo's alpha, so they fade in step.
            oppacityBar.a = opacity.a;
            oppacityHandle.a = opacity.a;
            oppacityBackground.a = opacity.a;
            logo.color = opacity;
            bar.color = oppacityBar;
            handle.color = oppacityHandle;
            background.color = oppacityBackground;
            yield return new WaitForEndOfFrame();
        }
        // Only now may the loaded scene replace this one.
        async.allowSceneActivation = true;
    }
}
