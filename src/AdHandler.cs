/*
 * Keeps one ad object alive across scenes and routes the menu's and game's ad requests to Unity
 * Ads, with StartApp as the interstitial fallback. The first instance to run Start becomes the
 * static singleton, survives scene loads, initializes both ad networks and preloads a StartApp ad;
 * any later copy destroys itself. Interstitials alternate between two Unity placement IDs, and a
 * reward video invokes RewardCallback for whatever ShowResult Unity reports.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using StartApp;

public class AdHandler : MonoBehaviour
{
    public static AdHandler singleton;

    public string gameID;
    public string InterstitialID;
    public string videoAd;
    public string RewardAd;
    /// <summary>
    /// Placement tried next by ShowInterstitial; it flips after every attempt, shown or not.
    /// </summary>
    private string currAdId;
    
    [HideInInspector]
    public UnityEngine.Events.UnityEvent RewardCallback;

    void Start()
    {
        if (singleton == null)
        {
            RewardCallback = new UnityEngine.Events.UnityEvent();
            singleton = this;
            DontDestroyOnLoad(this.gameObject);
            Advertisement.Initialize(gameID);
            StartAppWrapper.init();
            StartAppWrapper.loadAd();
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    public void ShowInterstitial()
    {
        
        if (Advertisement.IsReady(currAdId))
        {
            Advertisement.Show(currAdId);
            SwitchAdId();
        }
        else
        {
            // The first placement was not ready, so the other one is tried before falling back to
            // StartApp.
            SwitchAdId();
            if (Advertisement.IsReady(currAdId))
            {
                Advertisement.Show(currAdId);
                SwitchAdId();
            }
            else
            {
                // unity ad showing failed! then load startApp
                StartAppWrapper.showAd();
                StartAppWrapper.loadAd();
            }
        }
    }

    void SwitchAdId()
    {
        // Any value other than InterstitialID, including the unset starting value, switches to
        // InterstitialID.
        currAdId = currAdId == InterstitialID ? videoAd : InterstitialID;
    }

    void UnityAdShown(ShowResult result)
    {
        RewardCallback.Invoke();
    }

    public void ShowRewardVideo()
    {
        ShowOptions ops = new ShowOptions();
        ops.resultCallback = UnityAdShown;

        if (Advertisement.IsReady(RewardAd))
        {
            Advertisement.Show(RewardAd, ops); 
        }
    }

}
