/*
 * Central handler for the main-menu buttons. It loads scenes, quits, clears scores, plays button
 * sounds unless the shared mute flag is set, and opens promotion links chosen per platform. It
 * also asks for a new nebula colour every 5 seconds and reveals a hidden object once one button
 * has been pressed ten times.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuController : Singleton<MainMenuController>
{
    [SerializeField]
    private AudioClip acceptSound;
    [SerializeField]
    private AudioClip clearSound;
    [SerializeField]
    private AudioClip rejectSound;
    [SerializeField]
    private GameObject ee;

    private new AudioSource audio;
    private int counter;

    private void Awake()
    {
        // Caps the frame rate at the display's current refresh rate.
        Application.targetFrameRate = Screen.currentResolution.refreshRate;

        // Button sounds play through an AudioSource on this same object.
        audio = GetComponent<AudioSource>();
    }

    private void Start()
    {
        // Starts after 5 seconds and repeats every 5, and each call asks NebulaColorControl for a
        // colour different from the current one.
        InvokeRepeating("ProgressNebulae", 5f, 5f);
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// Two overloads let UI buttons load a scene by name or by build index.
    /// </summary>
    public void GoToScene(string scene)
    {
        SceneManager.LoadScene(scene);
    }

    public void GoToScene(int scene)
    {
        SceneManager.LoadScene(scene);
    }

    public void ClearScores()
    {
        // Delegates to HighScoreController's instance, which must therefore exist in the menu
        // scene.
        HighScoreController.instance.ClearScores();
    }

    public void ButtonSoundYes()
    {
        // Audio.mute is shared with MusicController, which loads it from PlayerPrefs and toggles
        // it.
        if (Audio.mute)
            return;

        audio.PlayOneShot(acceptSound);
    }

    public void ButtonSoundClear()
    {
        if (Audio.mute)
            return;

        audio.PlayOneShot(clearSound);
    }

    public void ButtonSoundNo()
    {
        if (Audio.mute)
            return;

        audio.PlayOneShot(rejectSound);
    }

    public void OpenLink(string link)
    {
        Application.OpenURL(link);
    }

    /// <summary>
    /// Android and iPhone builds open a store page, WebGL runs window.open with '_blank' through
    /// ExternalEval so the link opens in a new tab, and every other platform opens a web page; the
    /// accept sound plays in every case.
    /// </summary>
    public void GraffitiGrinder()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.telnenor.graffitigrinder");
                break;
            case RuntimePlatform.IPhonePlayer:
                Application.OpenURL("https://itunes.apple.com/us/app/graffiti-grinder/idAPP_STORE_ID?mt=8");
                break;
            case RuntimePlatform.WebGLPlayer:
                Application.ExternalEval("window.open ('http://studio.example/games/graffiti-grinder','_blank')");
                break;
            default:
                Application.OpenURL("http://studio.example/games/graffiti-grinder");
                break;
        }
        
        ButtonSoundYes();
    }

    /// <summary>
    /// Uses the same platform switch as GraffitiGrinder, with its own set of links.
    /// </summary>
    public void SeagullSwipe()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.telnenor.gts");
                break;
            case RuntimePlatform.IPhonePlayer:
                Application.OpenURL("https://itunes.apple.com/gb/app/grand-theft-seagull/idAPP_STORE_ID?mt=8");
                break;
            case RuntimePlatform.WebGLPlayer:
                Application.ExternalEval("window.open ('http://studio.example/games/gts','_blank')");
                break;
            default:
                Application.OpenURL("http://studio.example/games/gts");
                break;
        }

        ButtonSoundYes();
    }

    /// <summary>
    /// Uses the same platform switch as GraffitiGrinder, with its own set of links.
    /// </summary>
    public void MicroAdventures()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.telnenor.jellyflugmicroadventures");
                break;
            case RuntimePlatform.IPhonePlayer:
                Application.OpenURL("https://itunes.apple.com/gb/app/jellyflug-micro-adventures/idAPP_STORE_ID?mt=12");
                break;
            case RuntimePlatform.WebGLPlayer:
                Application.ExternalEval("window.open ('http://studio.example/games/jellyflug-ma','_blank')");
                break;
            default:
                Application.OpenURL("http://studio.example/games/jellyflug-ma");
                break;
        }

        ButtonSoundYes();
    }

    /// <summary>
    /// Uses the same platform switch as GraffitiGrinder, with its own set of links.
    /// </summary>
    public void AntibodyAssault()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.telnenor.jellyflugantibodyassault");
                break;
            case RuntimePlatform.IPhonePlayer:
                Application.OpenURL("https://itunes.apple.com/us/app/jellyflug-antibody-assault/idAPP_STORE_ID?mt=8");
                break;
            case RuntimePlatform.WebGLPlayer:
                Application.ExternalEval("window.open ('http://studio.example/games/jellyflug-aa','_blank')");
                break;
            default:
                Application.OpenURL("http://studio.example/games/jellyflug-aa");
                break;
        }

        ButtonSoundYes();
    }

    /// <summary>
    /// Each call adds one. At ten or more, a hidden ee is placed and shown, and the count restarts.
    /// While ee is already shown, every call at ten or more returns early and the count keeps
    /// rising.
    /// </summary>
    public void TranslationManagerCounter()
    {
        counter++;
        if (counter >= 10)
        {
            if (ee.activeSelf == true)
            {
                return;
            }
            else
            {
                // The x value is the camera's half-width minus 2; for example, size 10 with a 16:9
                // aspect gives 17.78 - 2 = 15.78, near the right edge.
                ee.transform.position = new Vector2((Camera.main.orthographicSize * Camera.main.aspect) - 2.0f, -8.5f);
                ee.SetActive(true);
                counter = 0;
            }
        }
    }

    public void ProgressNebulae()
    {
        NebulaColorControl.instance.UpdateColor();
    }
}
