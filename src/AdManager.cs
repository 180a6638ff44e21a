/*
 * Rotates rewarded-video playback across three ad networks (Unity Ads, Vungle, AdMob) and also
 * shows an AdMob top banner. Init starts all three SDKs. Show then tries the networks in
 * round-robin order from currentAdType, plays the first one that is ready and reports an AdResult
 * to the caller's callback. Unity Ads results arrive through a per-call closure, while Vungle and
 * AdMob results come from SDK events registered in Awake and InitAdmob, which read the shared
 * _completeAction field. A separate countdown, adBonusRemainTime, is restarted by InitRemainTime
 * and run down by Update.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;
using Evdanix;

public class AdManager : MonoBehaviour
{
    /// <summary>
    /// COUNT is not a network; it holds the number of real entries and bounds the loops and the
    /// modulo in IsReady, Show and GetNextAdType.
    /// </summary>
    public enum AdType
    {
        UNITY_AD,
        VUNGLE,
        ADMOB,
        COUNT,
    }

    public enum AdResult
    {
        FAILED,
        SKIPPED,
        FINISHED,
    }

    /// <summary>
    /// The network Show tries first. It starts at UNITY_AD in Awake and moves on after every
    /// attempt.
    /// </summary>
    public AdType currentAdType { get; private set; }

    public string unityAdGameId = "YOUR_UNITY_ADS_GAME_ID";
    public string unityAdPlacementId = "rewardedVideo";

    public string vungleAppId = "YOUR_VUNGLE_APP_ID";
    public string[] vunglePlacementIds = new string[] { "YOUR_VUNGLE_PLACEMENT_ID" };
    public bool vungleInited { get; private set; }

    public string admobAppId = "YOUR_ADMOB_APP_ID";
    public string admobRewardVideoPlacementId = "YOUR_ADMOB_REWARD_VIDEO_UNIT_ID";
    public string admobBannerPlacementId = "YOUR_ADMOB_BANNER_UNIT_ID";
    private RewardBasedVideoAd _admobRewardBasedVideoAd;
    private BannerView _admobBannerView;

    /// <summary>
    /// Callback read by the Vungle and AdMob event handlers; Show sets it right before those
    /// networks play and it stays set afterwards.
    /// </summary>
    private Action<AdResult> _completeAction;

    /// <summary>
    /// Seconds that InitRemainTime loads into adBonusRemainTime.
    /// </summary>
    public float adBonusTime = 180;
    public float adBonusRemainTime { get; private set; }

    public static AdManager I { get { return GetInstance(); } }
    protected static AdManager _instance = null;
    /// <summary>
    /// Finds the scene's AdManager on first access and caches it; returns null while none exists.
    /// </summary>
    protected static AdManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = GameObject.FindObjectOfType<AdManager>();
        }

        return _instance;
    }

    private void Awake()
    {
        // Keeps the manager and its SDK event subscriptions alive across scene loads.
        DontDestroyOnLoad(this);
        this.currentAdType = AdType.UNITY_AD;

        // vungle
        Vungle.onAdFinishedEvent += (placementID, args) =>
        {
            // Vungle reports only whether the view completed, so an incomplete view maps to FAILED
            // and SKIPPED never comes from this network.
            if (_completeAction != null)
            {
                AdResult result = AdResult.FAILED;
                if (args.IsCompletedView)
                {
                    result = AdResult.FINISHED;
                }

                _completeAction(result);

                UserInfoManager.Analytics_ShowAd();
            }
            Debug.Log("Vungle Ad finished - placementID " + placementID + ", was call to action clicked : " + args.WasCallToActionClicked + ", is completed view : " + args.IsCompletedView);
        };
        // IsReady ignores Vungle until this event has fired.
        Vungle.onInitializeEvent += () => { vungleInited = true; };
    }

    private void OnDestroy()
    {
        if(_admobBannerView != null)
        {
            _admobBannerView.Destroy();
            _admobBannerView = null;
        }

        if(_admobRewardBasedVideoAd != null)
        {
            _admobRewardBasedVideoAd = null;
        }
    }

    private void Update()
    {
        // Uses unscaled time so the countdown keeps running while timeScale is 0, and clamps at
        // zero.
        if(adBonusRemainTime > 0.0f)
        {
            adBonusRemainTime -= Time.unscaledDeltaTime;
            if(adBonusRemainTime < 0.0f)
            {
                adBonusRemainTime = 0.0f;
            }
        }
    }

    /// <summary>
    /// Must run before any ad can be ready, since IsReady checks each SDK's initialized or loaded
    /// state.
    /// </summary>
    public void Init()
    {
        // unity ad
        Advertisement.Initialize(unityAdGameId);

        // vungle
        Vungle.init(vungleAppId, vunglePlacementIds);

        // admob
        InitAdmob();
    }

    private void InitAdmob()
    {
        // banner
        _admobBannerView = new BannerView(admobBannerPlacementId, AdSize.SmartBanner, AdPosition.Top);
        _admobBannerView.LoadAd(CreateAdmobAdRequest());

        // reward
        _admobRewardBasedVideoAd = RewardBasedVideoAd.Instance;
        _admobRewardBasedVideoAd.LoadAd(CreateAdmobAdRequest(), admobRewardVideoPlacementId);
        // FINISHED is reported only from the reward event; closing the ad without a reward calls
        // no callback here.
        _admobRewardBasedVideoAd.OnAdRewarded += (sender, args) =>
            {
                if (_completeAction != null)
                {
                    _completeAction(AdResult.FINISHED);
                }
                UserInfoManager.Analytics_ShowAd();
            };
        _admobRewardBasedVideoAd.OnAdClosed += (sender, args) =>
            {
                // Reloads after every close so a new video can be ready for the next Show.
                _admobRewardBasedVideoAd.LoadAd(CreateAdmobAdRequest(), admobRewardVideoPlacementId);
            };
    }

    private AdRequest CreateAdmobAdRequest()
    {
        string android_id = string.Empty;

        if (Application.platform == RuntimePlatform.Android)
        {
            android_id = AndroidManager.I.Call<string>("GetDeviceId");
        }

        return new AdRequest.Builder()
                    .AddKeyword("game")
                    .Build();
    }

    /// <summary>
    /// True when any single network has an ad ready, which is exactly when Show will play
    /// something.
    /// </summary>
    public bool IsReady()
    {
        for (AdType ad_type = AdType.UNITY_AD; ad_type < AdType.COUNT; ++ad_type)
        {
            if (IsReady(ad_type))
            {
                return true;
            }
        }

        return false;
    }

    private bool IsReady(AdType ad_type)
    {
        switch (ad_type)
        {
            case AdType.UNITY_AD:
                {
                    if (Advertisement.isInitialized && Advertisement.IsReady(unityAdPlacementId))
                    {
                        return true;
                    }
                }
                break;
            case AdType.VUNGLE:
                {
                    // Only the first placement id is checked and played, so vunglePlacementIds
                    // needs at least one entry.
                    if (vungleInited && Vungle.isAdvertAvailable(vunglePlacementIds[0]))
                    {
                        return true;
                    }
                }
                break;
            case AdType.ADMOB:
                {
                    if (_admobRewardBasedVideoAd != null && _admobRewardBasedVideoAd.IsLoaded())
                    {
                        return true;
                    }
                }
                break;
        }

        return false;
    }

    /// <summary>
    /// Checks at most COUNT networks starting at currentAdType and advances after each check.
    /// Example: current is UNITY_AD and not ready, VUNGLE is ready, so Vungle plays and current
    /// becomes ADMOB for the next call. If none is ready, three advances bring current back to
    /// where it started and complete_action is never called.
    /// </summary>
    public void Show(Action<AdResult> complete_action)
    {
        for(int i = 0; i < (int)AdType.COUNT; ++i)
        {
            if(IsReady(currentAdType))
            {
                Show(currentAdType, complete_action);
                currentAdType = GetNextAdType();

                return;
            }
            else
            {
                currentAdType = GetNextAdType();
            }
        }
    }

    private void Show(AdType ad_type, Action<AdResult> complete_action)
    {
        switch (ad_type)
        {
            case AdType.UNITY_AD:
                {
                    ShowOptions option = new ShowOptions();
                    // Maps ShowResult one to one onto AdResult; this closure calls complete_action
                    // directly, not the shared field.
                    option.resultCallback = (result)=>
                        {
                            AdResult ad_result = AdResult.FAILED;
                            switch (result)
                            {
                                case ShowResult.Failed:
                                    {
                                        ad_result = AdResult.FAILED;
                                    }
                                    break;
                                case ShowResult.Skipped:
                                    {
                                        ad_result = AdResult.SKIPPED;
                                    }
                                    break;
                                case ShowResult.Finished:
                                    {
                                        ad_result = AdResult.FINISHED;
                                    }
                                    break;
                            }

                            if (complete_action != null)
                            {
                                complete_action(ad_result);
                            }

                            UserInfoManager.Analytics_ShowAd();

                            Debug.LogFormat("{0} Show Result : {1}", ad_type, ad_result);
                        };
                    Advertisement.Show(unityAdPlacementId, option);
                }
                break;
            case AdType.VUNGLE:
                {
                    _completeAction = complete_action;
                    Vungle.playAd(vunglePlacementIds[0]);
                }
                break;
            case AdType.ADMOB:
                {
                    _completeAction = complete_action;
                    _admobRewardBasedVideoAd.Show();
                }
                break;
        }
    }

    /// <summary>
    /// Does nothing until InitAdmob has created the banner.
    /// </summary>
    public void ShowBanner(bool show_)
    {
        if (_admobBannerView == null)
        {
            return;
        }

        if(show_)
        {
            _admobBannerView.Show();
        }
        else
        {
            _admobBannerView.Hide();
        }
    }

    /// <summary>
    /// Requests a new reward video only when the AdMob ad exists but nothing is loaded.
    /// </summary>
    public void CheckAd()
    {
        if(_admobRewardBasedVideoAd != null && !_admobRewardBasedVideoAd.IsLoaded())
        {
            _admobRewardBasedVideoAd.LoadAd(CreateAdmobAdRequest(), admobRewardVideoPlacementId);
        }
    }

    private AdType GetNextAdType()
    {
        // Wraps around: from ADMOB (2), (2+1)%3 = 0 gives UNITY_AD.
        return (AdType)(((int)this.currentAdType + 1) % (int)AdType.COUNT);
    }

    /// <summary>
    /// Starts the countdown that Update runs; with the default 180 it reaches zero after 180 real
    /// seconds.
    /// </summary>
    public void InitRemainTime()
    {
        adBonusRemainTime = adBonusTime;
    }
}
