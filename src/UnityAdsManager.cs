/*
 * Wraps Unity Ads in a persistent singleton that queues one show request and reports its outcome
 * through one stored callback. Show initializes the SDK if needed, stores the callback and either
 * shows at once or leaves the show action in onShow for Update to poll each frame. If the ad is
 * not ready before timeLimit elapses, Update drops the request and reports Failed. UnityAdsActive
 * and UnityAdsStart decide, from saved data and PlayerPrefs, whether an ad may be offered, and
 * record its use.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsManager : MonoBehaviour
{
    public const string UnityAdsStartKey = "UnityAdsStartKey";

    [SerializeField]
    protected string appId = string.Empty;
    [SerializeField]
    protected float timeLimit = 3;
    [SerializeField]
    protected bool testMode = false;

    /// <summary>
    /// Static so the static Show and ResultCallback can reach them, which allows only one pending
    /// request at a time.
    /// </summary>
    protected static System.Action<ShowResult> showResult;
    protected static Action onShow;
    /// <summary>
    /// Seconds waited for readiness, reset by Show and on timeout; with timeLimit 3 at about 60
    /// frames per second, the request fails after roughly 180 frames.
    /// </summary>
    protected static float time = 0;

    
    public static UnityAdsType unityAdsType = UnityAdsType.Daily;


    public enum UnityAdsType
    {
        None,
        Daily,  //하루 5회 노출
        Start,  //앱 설치 후 최초 1회 노출
        AnyTime,//편하게 볼 수 있는 시간
        Max,
    }


    //광고를 질러볼 수 있는지
    public static bool IsReady
    {
        get
        {
            return Advertisement.isReady();
        }
    }


    // 인스턴스.
    protected static UnityAdsManager Instance { get; private set; }

    // 인스턴스 존재유무.
    protected static bool IsExist { get { return Instance != null; } }

    public static float TimeLimit
    {
        // Reads 0 until an instance has run Awake.
        get { return Instance != null ? Instance.timeLimit : 0f; }
    }

    protected void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);

            // Clears any request left in the static field by an earlier instance.
            onShow = null;



            Initialize();
        }
        else
        {
            // A later duplicate is disabled and detached rather than destroyed, so only the first
            // instance drives Update and the SDK.
            gameObject.SetActive(false);
            gameObject.name = "___DestroyGameObject";
            transform.parent = null;
            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one;
            transform.localRotation = Quaternion.identity;
        }
    }

    // 매 프레임마다 호출.
    protected void Update()
    {
        // 인스턴스가 다른 것이라면 취소.
        if (this == null || Instance != this || onShow == null)
            return;

        // 쇼를 사용할 수 있는지.
        if (IsReady == true)
        {
            onShow();
            // Cleared after running so the show is not repeated on the next frame.
            onShow = null;
        }
        else if (timeLimit > 0)
        {
            time += Time.deltaTime;
            Debug.Log("time : " + time);

            if (time >= timeLimit)
            {
                time = 0;
                // The queued show is dropped first, so later readiness cannot display the ad after
                // the caller was told it failed.
                ShowCancel();

                if (showResult != null)
                {
                    showResult(ShowResult.Failed);
                    showResult = null;
                }
            }
        }
    }

    protected void Initialize()
    {
        if (testMode)
        {
            Advertisement.Initialize(appId, true);
        }
        else
        {
            Advertisement.Initialize(appId);
        }
    }

    /// <summary>
    /// Returns without storing the callback when there is no instance, a request is already queued
    /// or an ad is showing, so the caller gets no result in those cases.
    /// </summary>
    public static void Show(Action<ShowResult> showResult)
    {
        // 인스턴스가 없다면 취소.
        if (IsExist == false)
            return;

        // 예약된 작업이 있거나 광고가 보여지는 중이라면 취소.
        if (onShow != null || Advertisement.isShowing == true)
            return;


        // 초기화 시키고.
        if (Advertisement.isInitialized == false)
        {
            if (Instance == null)
                return;

            Instance.Initialize();
        }

        // 경과시간 초기화.
        time = 0;

        UnityAdsManager.showResult = showResult;

        if (showAction == null)
        {
            // Built once and reused; it pauses the game during the ad and routes the SDK's result
            // to ResultCallback.
            showAction = () =>
            {
                // 옵션.
                ShowOptions showOptions = new ShowOptions();
                // 쇼 도중에는 일시정지.
                showOptions.pause = true;
                // 콜백 설정.
                showOptions.resultCallback = ResultCallback;
                // 광고 보여주기.
                Advertisement.Show(null, showOptions);
            };
        }

        // 예약.
        onShow = showAction;

        // Unity Ads를 사용할 수 있다면.
        if (IsReady == true)
        {
            // 예약된 기능 실행.
            onShow();
            // 예약 취소.
            onShow = null;
        }
    }

    public static void ShowCancel()
    {
        // 인스턴스가 없다면 취소.
        if (IsExist == false)
            return;

        // 예약 취소.
        onShow = null;
    }

    // 광고 보여주기 결과를 콜백으로 가지고 옴.
    protected static void ResultCallback(ShowResult showResult)
    {
        Debug.Log("ResultCallback : " + showResult);
        if (UnityAdsManager.showResult != null)
        {
            UnityAdsManager.showResult(showResult);
            // Cleared so each request's callback fires at most once, whether from here or from the
            // timeout in Update.
            UnityAdsManager.showResult = null;
        }
    }

    public static bool UnityAdsStart
    {
        set
        {
            // Stored inverted: 0 means the start ad is still available, so a missing key reads as
            // true on a fresh install.
            PlayerPrefs.SetInt(UnityAdsStartKey, (value == true) ? 0 : 1);
        }
        get
        {
            return PlayerPrefs.GetInt(UnityAdsStartKey, 0) == 0;
        }
    }

    public static bool UnityAdsActive
    {
        set
        {
            // Only assigning false has an effect: it records that one ad of the current type was
            // used.
            if(value == false)
            {
                if(unityAdsType == UnityAdsType.Daily)
                {
                    // The count only grows while it is below the cap, so it never exceeds
                    // UnityAdsButton.UnityAdsDailyDispNum.
                    if (SaveData.instance.data.unityAdsDaily < UnityAdsButton.UnityAdsDailyDispNum)
                    {
                        SaveData.instance.data.unityAdsDaily += 1;

                        SaveData.instance.Save();
                    }                    
                }
                if (unityAdsType == UnityAdsType.Start)
                {
                    if (UnityAdsStart)
                    {
                        UnityAdsStart = false;
                    }
                }
            }
        }
        get
        {
            // Chance points at or above the maximum block every ad type, including AnyTime.
            if (SaveData.instance.data.chancePoint >= SaveData.instance.data.chanceMax)
            {
                return false;
            }

            if (unityAdsType == UnityAdsType.AnyTime)
            {
                return true;
            }
            else if (unityAdsType == UnityAdsType.Daily)
            {
                if (SaveData.instance.data.unityAdsDaily < UnityAdsButton.UnityAdsDailyDispNum)
                {
                    return true;
                }
            }
            else if (unityAdsType == UnityAdsType.Start)
            {
                if (UnityAdsStart)
                {
                    return true;
                }
            }
            // None and Max, a used-up daily count or a spent start ad all end here.
            return false;
        }
    }

    /// <summary>
    /// Cached by Show on first use and assigned to onShow for each request.
    /// </summary>
    private static Action showAction;
}
