using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Created once by gameManager and kept across scenes. The music is introSource's clip followed by
/// loopSource's looping clip and plays only while gameManager.music is on; effects go through
/// effectsSource and play only while gameManager.sfx is on.
/// </summary>
public class soundManager : MonoBehaviour
{
    public static soundManager instance;
    public AudioSource introSource;
    public AudioSource loopSource;
    public AudioSource effectsSource;
    public AudioClip death;
    public AudioClip finish;
    public AudioClip creditsMusic;

    private float musicVolume;
    private bool musicStarted = false;
    private AudioClip gameLoop;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        musicVolume = loopSource.volume;
        gameLoop = loopSource.clip;
        SceneManager.sceneLoaded += sceneLoaded;
    }

    /// <summary>
    /// The first scene loaded after the credits brings the game's own music back.
    /// </summary>
    void sceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (loopSource.clip == creditsMusic)
        {
            loopSource.clip = gameLoop;
            musicStarted = false;
            toggleMusic();
        }
    }

    void Start()
    {
        StartCoroutine(waitForSave());
    }

    /// <summary>
    /// Waits a frame so gameManager has loaded the saved music setting before the music starts.
    /// </summary>
    IEnumerator waitForSave()
    {
        yield return null;
        toggleMusic();
    }

    public static void playSound(AudioClip clip)
    {
        if (gameManager.sfx)
        {
            instance.effectsSource.PlayOneShot(clip);
        }
    }

    public static void playDeath()
    {
        playSound(instance.death);
    }

    public static void playFinish()
    {
        playFinish(instance.finish);
    }

    /// <summary>
    /// The music is paused under the jingle until toggleMusic brings it back.
    /// </summary>
    public static void playFinish(AudioClip clip)
    {
        instance.introSource.Pause();
        instance.loopSource.Pause();
        playSound(clip);
    }

    /// <summary>
    /// Makes the music follow gameManager.music: off stops it, on resumes it at full volume (after
    /// playFinish, quiet or a boss death's fade) or starts it if it is not playing yet.
    /// </summary>
    public static void toggleMusic()
    {
        instance.setVolume(instance.musicVolume);
        if (!gameManager.music)
        {
            instance.introSource.Stop();
            instance.loopSource.Stop();
            instance.musicStarted = false;
        }
        else if (instance.musicStarted)
        {
            instance.introSource.UnPause();
            instance.loopSource.UnPause();
        }
        else
        {
            instance.introSource.Play();
            instance.loopSource.PlayDelayed(instance.introSource.clip.length);
            instance.musicStarted = true;
        }
    }

    /// <summary>
    /// Lowers the music to a quarter of its volume while a panel is open.
    /// </summary>
    public static void quiet(bool isQuiet)
    {
        if (isQuiet)
        {
            instance.setVolume(instance.musicVolume / 4);
        }
        else
        {
            instance.setVolume(instance.musicVolume);
        }
    }

    /// <summary>
    /// Called on every frame of a boss death: the clip starts only when it is not already playing.
    /// </summary>
    public static void playBossDeath(AudioClip clip)
    {
        if (gameManager.sfx && !(instance.effectsSource.isPlaying && instance.effectsSource.clip == clip))
        {
            instance.effectsSource.clip = clip;
            instance.effectsSource.Play();
        }
    }

    public static void playCreditsMusic()
    {
        instance.introSource.Stop();
        instance.loopSource.Stop();
        instance.loopSource.clip = instance.creditsMusic;
        if (gameManager.music)
        {
            instance.loopSource.Play();
            instance.musicStarted = true;
        }
    }

    void setVolume(float volume)
    {
        introSource.volume = volume;
        loopSource.volume = volume;
    }
}
