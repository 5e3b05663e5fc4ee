/*
 * Spins the splash object and, when automaticLoadNextScene is set, loads the next scene
 * asynchronously. On the first launch it loads the intro cinematic, whose flag is stored in
 * PlayerPrefsX; otherwise it loads the frontend. Start records realtimeSinceStartup, and OnDestroy
 * logs the elapsed time, which covers the load when the scene change destroys the splash.
 */
using UnityEngine;
using System.Collections;

public class SplashScreen : MonoBehaviour
{
    public bool automaticLoadNextScene = true;

    private float timeStamp
    {
        get;
        set;
    }

    void Start()
    {
        Debug.Log("SplashScreen Start realtimeSinceStartup: " + Time.realtimeSinceStartup);

        // Start time for the duration logged in OnDestroy.
        this.timeStamp = Time.realtimeSinceStartup;

        if (this.automaticLoadNextScene)
        {
            StartCoroutine(LoadLevel());
        }
    }

    void OnDestroy()
    {
        float newTimeStamp = Time.realtimeSinceStartup;
        float time = newTimeStamp - this.timeStamp;

        Debug.Log("--- Loading Async Time " + time);
    }

	IEnumerator LoadLevel()
	{
        AsyncOperation async;
        if (PlayerPrefsX.GetBool("showIntroFirstLaunch", true))
        {
            // The flag is cleared before loading, so later launches go to the frontend.
            PlayerPrefsX.SetBool("showIntroFirstLaunch", false);

            //First, verify if we should show the intro
            MenuManager.getInstance().menuState = MenuManager.EMenuState.IntroCinematic;
            MenuManager.getInstance().introFromSplash = true;
            async = Application.LoadLevelAsync("CinematicIntro");
        }
        else
        {
            MenuManager.getInstance().menuState = MenuManager.EMenuState.WelcomeScene;
            async = Application.LoadLevelAsync("FrontendScene");
        }

        yield return async;
	}

	// Update is called once per frame
	void Update ()
    {
        // Rotates 60 degrees per second around Y, independent of frame rate.
        transform.Rotate(new Vector3(0.0f, Time.deltaTime * 60.0f, 0.0f));
	}
}
