/*
 * Keeps one rewarded-video helper alive across scene loads. Start publishes the first instance as
 * Instance and marks it DontDestroyOnLoad. On Android or iOS, both ShowVideo overloads play the
 * rewardedVideo placement when it is ready. HandleAdResult then stores in Result whether the video
 * finished and passes that to the callback, if one was given.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;

public class UnityAds : MonoBehaviour {

    /// <summary>
    /// Stays true after a finished video until a caller clears it. UiManager reads it in AgainLevel
    /// and resets it there.
    /// </summary>
    public bool Result;
    System.Action<bool> callbackAds;

    public static UnityAds Instance
    {
        get; set;
    }

    void Start()
    {
            if(Instance!= null)
            {
                return;
            }

        DontDestroyOnLoad(gameObject);
        Instance = this;

    }

    public void ShowVideo()
    {
            // No reward hangs on this video: the last rewarded video's callback must not get its result.
            callbackAds = null;
            // On any other platform, and when no ad is ready, this overload does nothing and calls
            // back nobody.
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (Advertisement.IsReady("rewardedVideo"))
                {
                    Advertisement.Show("rewardedVideo", new ShowOptions
                    {
                        resultCallback = HandleAdResult
                    });
                }
                return;
            }
    }
    /// <summary>
    /// When no ad can play, the callback is called before this method returns: with false, except
    /// on the Windows editor, where it gets true. None of these paths change Result.
    /// </summary>
    public void ShowVideo(Action<bool> callback)
    {
        callbackAds = callback;

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Advertisement.IsReady("rewardedVideo"))
            {
                Advertisement.Show("rewardedVideo", new ShowOptions
                {
                    resultCallback = HandleAdResult
                });
            }
            else
            {
                callbackAds(false);
                Debug.Log("Reward Unsuccsess");
            }
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            Debug.Log("ShowVideo Reward succsess WindowsEditor");
            callbackAds(true);
        }
        else
        {
            callbackAds(false);
            Debug.Log("Reward Unsuccsess");
        }
        return;

    }
    private void HandleAdResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("tracer Finished");
                Result = true;
                break;
            case ShowResult.Skipped:
                Debug.Log("tracer Skipped");
                Result = false;
                break;
            case ShowResult.Failed:
                Debug.Log("tracer Failed");
                Result = false;
                break;
        }
        // A null callback, as set by the no-argument ShowVideo, only records Result.
        if (callbackAds != null)
            callbackAds(Result);
    }

    public bool IsAdReady()
    {
        return Advertisement.IsReady("rewardedVideo");
    }

}
