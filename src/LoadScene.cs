/*
 * Applies global frame-rate and tween settings once at startup, then loads the Home scene in the
 * background and lets it activate as soon as loading reaches its ready point.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadScene : MonoBehaviour
{
    AsyncOperation ao;
    
    // Start is called before the first frame update
    void Start()
    {
        DOTween.useSmoothDeltaTime = false;
        // vSyncCount must be 0 for Unity to honour targetFrameRate, so these two settings work
        // together to cap the game at 60 frames per second.
        QualitySettings.vSyncCount = 0; // This disables vsync.
        QualitySettings.antiAliasing = 0;
        Application.targetFrameRate = 60;
        // KEY_REOPEN_PANEL is reset to 0 on every launch through this scene.
        PlayerPrefs.SetInt("KEY_REOPEN_PANEL",0);
        StartCoroutine(LoadingScreen());
    }

    IEnumerator LoadingScreen()
    {
        ao = SceneManager.LoadSceneAsync("Home");
        // With activation held back, Unity loads the scene but does not switch to it.
        ao.allowSceneActivation = false;
                
        while (!ao.isDone)
        {
            // While activation is disallowed, Unity stops reporting progress at 0.9, so reaching
            // that value means loading is complete and the switch can be allowed; isDone becomes
            // true only after that.
            if (ao.progress == 0.9f)
            {
                ao.allowSceneActivation = true;
            }
            yield return null;
        }
        yield return new WaitForSecondsRealtime(0.5f);
    }
}
