/*
 * Shows rewarded Unity Ads videos. Input is blocked through the scene's EventSystem while an ad
 * plays. HandleShowResult restores input, calls SetCoins(2) for a finished or skipped ad and logs
 * a failure. It then runs the callback stored by the latest ShowAd, followed by the static
 * OnEndShowVideo.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;

public class AdManager : MonoBehaviour
{
    string gameId = "YOUR_UNITY_ADS_GAME_ID";
    public string placementId = "video";
    public delegate void AdCallback();
    public static Action OnEndShowVideo;

    public AdCallback callback;

    static AdManager m_singleton;
    public static AdManager singleton
    {
        get
        {
            if (m_singleton == null)
            {
                m_singleton = FindObjectOfType<AdManager>();
            }
            return m_singleton;
        }
    }

    void Start()
    {
        if (Advertisement.isSupported)
        {
            // The second argument turns on test mode.
            Advertisement.Initialize(gameId, true);
        }
    }

    public bool IsReady()
    {
        return Advertisement.IsReady(placementId);
    }

    public void ShowAd(AdCallback callback)
    {
        if (!IsReady())
        {
            // When no ad is ready, nothing happens: input stays enabled and the callback is never
            // invoked.
            return;
        }

        GameObject.Find("EventSystem").GetComponent<EventSystem>().enabled = false;
        this.callback = callback;
        ShowOptions options = new ShowOptions();
        options.resultCallback = new Action<ShowResult>(HandleShowResult);
        Advertisement.Show(placementId, options);
    }

    void HandleShowResult(ShowResult result)
    {
        GameObject.Find("EventSystem").GetComponent<EventSystem>().enabled = true;
        if (result == ShowResult.Finished)
        {
            AccountManager.Instance.SetCoins(2);
        }
        else if (result == ShowResult.Skipped)
        {
            AccountManager.Instance.SetCoins(2);
        }
        else if (result == ShowResult.Failed)
        {
            Debug.LogError("Video failed to show");
        }

        callback.Invoke();
        if (OnEndShowVideo == null) return;
        OnEndShowVideo();
    }
}
