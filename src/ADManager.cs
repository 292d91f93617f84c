/*
 * Persistent singleton that drives ads and platform pages through static calls on an Android Java
 * class, covering banners, interstitials, native ads, rewarded video, exit, privacy and more
 * pages. Start reads the ad strategy from the current activity, picks the interstitial cooldown
 * from it and finds the test UI objects. Update counts that cooldown down, refreshes the banner
 * every 15 seconds, fires automatic interstitials when not in the CN region and runs queued
 * timeouts. Each show request first checks the persisted pay_noad flag and a strategy of zero.
 * Video results arrive through the public onVideo methods, which notify either the lambda
 * callbacks or the ADCallback, whichever showVideo overload ran last.
 */
using System.Collections.Generic;
using UnityEngine;

public class ADManager : MonoBehaviour
{
    
    /// <summary>
    /// Read only in Awake, and only by the first instance; when set, every launch wipes all
    /// PlayerPrefs, including the pay_noad flag.
    /// </summary>
    [Tooltip("勾选每次都会清除数据，单次清除可选择菜单里的SDKTool,清除")]
    public bool cleanData;
    [Tooltip("广告策略，海外版会自动设置固定3")]
    public int ggtype;
    [HideInInspector]
    public int startAdtime;
    [Tooltip("国家地区，cn：国内，en：海外")]
    public gnhw Locale_area;

    /// <summary>
    /// Java class whose static methods the AndroidJavaClass calls here target; getGGType instead
    /// calls an instance method on the current activity.
    /// </summary>
    [HideInInspector]
    public string calssl = "com.game.common.UnityMainActivity";
    public enum gnhw
    {
        EN,
        CN
    }
    [HideInInspector]
    public bool isGuoNei ;
    /// <summary>
    /// Set by the first Awake; later copies destroy themselves.
    /// </summary>
    public static ADManager _instance;
    /// <summary>
    /// Rewarded-video callbacks from the lambda overload of showVideo; the ADCallback overload
    /// clears both.
    /// </summary>
    private System.Action action;
    private System.Action falsecb;

    /// <summary>
    /// Pending timeouts keyed by delegate, each mapped to its remaining seconds and decremented in
    /// Update with unscaled time.
    /// </summary>
    private Dictionary<System.Action,float> times = new Dictionary<System.Action,float>();

    
    [Tooltip("是否开启自动弹插屏")]
    public bool hasInsert_Seconds = true;
    [Tooltip("自动弹插屏的间隔设置秒")]
    public int hasInsert_Seconds_time = 30;

    /// <summary>
    /// Seconds until the next interstitial is allowed; showInsert resets it to insertTimeLimit and
    /// Update counts it down.
    /// </summary>
    private float insertTimeCount;
    /// <summary>
    /// Cooldown chosen from ggtype in Start: 60, 20 or 1 seconds for strategies 1, 2 and 3; any
    /// other value leaves it at 0, which means no cooldown.
    /// </summary>
    private int insertTimeLimit ;
    private GameObject logoimg;
    /// <summary>
    /// Banner refresh timer: Update adds unscaled time and calls showBanner each time it reaches
    /// bannertimejg (15 seconds).
    /// </summary>
    private float bjgcount = 0;
    private float bannertimejg = 15;
    private float inserttime = 60;
    /// <summary>
    /// Elapsed unscaled time toward the next automatic interstitial, compared against
    /// hasInsert_Seconds_time.
    /// </summary>
    private float insertcount = 0; 
    
    private GameObject insertobj;
    private GameObject banerobj;
    private GameObject videoobj;
    private GameObject entergameCenter;
    private GameObject native;
    private System.Action acbb;
    private float timet;
    private int lianxfailedtime;

    void Awake()
    {
        print("===awake==");
        if (_instance == null)
        {
            _instance = this;
            if (cleanData)
            {
                PlayerPrefs.DeleteAll();
            }
        }
        else
        {
            Destroy(gameObject);
        }
        // Keeps the manager alive across scene loads so _instance stays valid.
        DontDestroyOnLoad(gameObject);

        // CN turns on the splash image and the Chinese toast texts; EN makes getGGType force
        // strategy 3 and lets Update fire automatic interstitials.
        if (Locale_area ==  gnhw.EN)
        {
            isGuoNei = false;
        }
        else if (Locale_area == gnhw.CN)
        {
            isGuoNei = true;
        }

    }

    // Start is called before the first frame update
    void Start()
    {
        print("===Start==");
        // Must run after Awake has set isGuoNei, because getGGType replaces the platform value
        // with 3 when it is false.
        ggtype = getGGType();

        if (ggtype == 1)
        {
            insertTimeLimit = 60;
        }
        else if(ggtype==2)
        {
            insertTimeLimit = 20;
        }
        else if(ggtype==3)
        {
            insertTimeLimit = 1;
        }

      
        // The child paths Canvas/Image and Canvas/ADTest/... must exist under this object,
        // otherwise Find returns null and reading gameObject throws.
        logoimg = this.transform.Find("Canvas").Find("Image").gameObject;
        insertobj = this.transform.Find("Canvas").Find("ADTest").Find("InsertTest").gameObject;
        banerobj = this.transform.Find("Canvas").Find("ADTest").Find("bannerTest").gameObject;
        videoobj = this.transform.Find("Canvas").Find("ADTest").Find("videoTest").gameObject;
        entergameCenter = this.transform.Find("Canvas").Find("ADTest").Find("gameCenterDialog").gameObject;

        // Sets the banner test object's world y to half its rect height, e.g. a rect 100 tall is
        // placed at y = 50.
        float bnerheight = banerobj.GetComponent<RectTransform>().rect.height;
        banerobj.transform.position = new Vector3( banerobj.transform.position.x,bnerheight / 2f, banerobj.transform.position.z);

        if (isGuoNei)                        //是国内的加载开屏
        {
            logoimg.SetActive(true);
            // The splash image stays visible for 3 seconds, then logo hides it.
            Invoke("logo", 3f);
        }
        else
        {
            logoimg.SetActive(false);
        }
        // First banner request; Update repeats it every 15 seconds.
        showBanner();
    }

    /// <summary>
    /// Queues a callback to run once after the given seconds; adding a delegate that is still waiting
    /// throws because it is a dictionary key.
    /// </summary>
    public void setTimeOut(System.Action acb, float time)
    {
        times.Add(acb,time);
    }
    void logo()
    {
        logoimg.SetActive(false);
    }
    // Update is called once per frame
    void Update()
    {
        // Counts down only while positive, so it stops at or just below zero.
        if (insertTimeCount > 0)
        {
            insertTimeCount -= Time.unscaledDeltaTime;
        }

        bjgcount += Time.unscaledDeltaTime;
        if (bjgcount >= bannertimejg)         //刷新间隔
        {
            bjgcount = 0;
            showBanner();
        }


        // Automatic interstitials run only in the overseas build, every hasInsert_Seconds_time
        // seconds, and still obey the interval check in showInsert.
        if (!isGuoNei)                     //非国内的话能开启自动弹广告，开始计时器
        {
            if (hasInsert_Seconds)
            {
                insertcount += Time.unscaledDeltaTime;
                if (insertcount >= hasInsert_Seconds_time)
                {
                    insertcount = 0;

                    showInsert();
                }
            }
        }
        // Keys are copied so entries can be removed while looping; the loop runs over the copy.
        List<System.Action> list = new List<System.Action>( times.Keys);
        for (int i = 0; i < list.Count; i++) {
            
                System.Action acb = list[i];
            // E.g. an entry queued with 2 seconds fires on the first frame its remaining time
            // reaches 0 or less, about 2 unscaled seconds later whatever Time.timeScale is.
            times[acb] = times[acb] - Time.unscaledDeltaTime;
            if (times[acb] <= 0) {
                // Removed before it runs, so the callback may queue itself again.
                times.Remove(acb);
                // A callback that throws ends this frame's loop, leaving later entries in the
                // dictionary for the next frame.
                acb.Invoke();
            }
        }
    }


    /// <summary>
    /// Set by the game-center entry call and run by the success method below; each new call
    /// replaces the previous callback.
    /// </summary>
    System.Action evgcsuccb;
        public void enterVivoGameCenter(System.Action succcb)
    {
        evgcsuccb = succcb;
         AndroidJavaClass activity = new AndroidJavaClass(calssl);
        activity.CallStatic("enterVivoGameCenter");
    }
    /// <summary>
    /// Runs the stored callback if one was registered; the callback is kept, so repeated calls run
    /// it again.
    /// </summary>
    public void enterVivoGameCenterSucccess()
    {
        if (evgcsuccb != null)
        {
            evgcsuccb.Invoke();
        }
    }


    /// <summary>
    /// 原生广告
    /// </summary>
    public void showNative(int x ,int y,int size)
    {
        // A pay_noad value of 1 suppresses native ads; a missing key reads as 0.
        int pay = PlayerPrefs.GetInt("pay_noad");
        if (pay == 1)
        {
            print("==haspaynoad==");
            return;
        }
        if (ggtype == 0)
        {
            print("==ggtype == 0==");
            return;
        }

        AndroidJavaClass activity = new AndroidJavaClass(calssl);
        activity.CallStatic("showNative", x,y,size);
    }
    /// <summary>
    /// 隐藏原生广告
    /// </summary>
    public void hideNative()
    {
        AndroidJavaClass activity = new AndroidJavaClass(calssl);
        activity.CallStatic("hideNative");
    }

    /// <summary>
    /// 显示插屏广告
    /// </summary>
    public void showInsert()
    {
        int pay = PlayerPrefs.GetInt("pay_noad");
        if (pay == 1)
        {
            print("==haspaynoad==");
            return;
        }
        if (ggtype == 0)
        {
            print("==ggtype == 0==");
            return;
        }
        // E.g. with strategy 2, a second call 15 seconds after a shown one is refused with 5
        // seconds of cooldown left.
        if (insertTimeCount > 0)
        {
            print("==插屏间隔未到=="+ insertTimeCount);
            return;
        }
        // The cooldown restarts before the Java call, so it applies even if the platform shows
        // nothing.
        insertTimeCount = insertTimeLimit;


        print("==showInsert==");
        AndroidJavaClass activity = new AndroidJavaClass(calssl);
        activity.CallStatic("showInsert");
    }

    /// <summary>
    /// 显示banner广告
    /// </summary>
    public void showBanner()
    {
        // Here the strategy check comes before the pay check; both only return early, so the order
        // changes only which message is logged.
        if (ggtype == 0)
        {
            print("==ggtype=0=");
            return;
        }
        int pay = PlayerPrefs.GetInt("pay_noad");
        if (pay == 1)
        {
            print("==haspaynoad==");
            return;
        }
        print("==showBanner==");
        AndroidJavaClass activity = new AndroidJavaClass(calssl);
        activity.CallStatic("showBanner");
    }

    private ADCallback adcallback;
    private int ADIndex;
    /// <summary>
    /// Index-tagged variant: the index is stored so each later ADCallback notification reports
    /// which request it belongs to.
    /// </summary>
    public void showVideo(ADCallback adc, int index)
    {
        // Clears the lambda callbacks so completion, failure and close go to the ADCallback alone.
        action = null;
        falsecb = null;
        
        print("==showVideo==");
        ADIndex = index;
        adcallback = adc;
        // With strategy zero or the no-ad flag set, the reward is granted immediately through
        // onVideoComplete without showing anything.
        if (ggtype == 0)
        {
            print("==ggtype=0=");
            onVideoComplete();
            return;
        }
        int pay = PlayerPrefs.GetInt("pay_noad");
        if (pay == 1)
        {
            print("==haspaynoad==");
            onVideoComplete();
            return;
        }

        AndroidJavaClass activity = new AndroidJavaClass(calssl);
        activity.CallStatic("showVideo");
    }

    /// <summary>
    /// 隐私政策
    /// </summary>
    public void yszc()
    {
        print("==yszc==");

        AndroidJavaClass activity = new AndroidJavaClass(calssl);
        activity.CallStatic("yszc");
    }


    /// <summary>
    /// 更多页面
    /// </summary>
    public void more()
    {

        print("==more==");

        AndroidJavaClass activity = new AndroidJavaClass(calssl);
        activity.CallStatic("more");
    }

    /// <summary>
    /// Lambda variant: action1 runs on completion and falsecb on failure or close; clearing
    /// adcallback stops the ADCallback listener from being notified.
    /// </summary>
    public void showVideo(System.Action action1,System.Action falsecb = null)
    {
        action = action1;
        this.falsecb = falsecb;
        adcallback = null;
        // Same immediate-reward shortcut as the ADCallback overload.
        if (ggtype == 0)
        {
            onVideoComplete();
            return;
        }
        int pay = PlayerPrefs.GetInt("pay_noad");
        if (pay == 1)
        {
            print("==haspaynoad==");
            onVideoComplete();
            return;
        }

        print("==showVideo==");
        AndroidJavaClass activity = new AndroidJavaClass(calssl);
        activity.CallStatic("showVideo");
    }

    System.Action exitcb;
    /// <summary>
    /// 应用走这里退出游戏
    /// </summary>
    public void unityExitGame()
    {
        print("==unityExitGame==");
        // Only the callback from the latest reigstExitCb call runs; without one this only logs.
        if(exitcb!=null)
        {
            exitcb.Invoke();
        }
    }
    public void reigstExitCb(System.Action ecb)
    {
        exitcb = ecb;
    }
    public void exitGame()
    {
        
        // Only asks the Java side to exit; the registered exit callback runs only when
        // unityExitGame is called.
        AndroidJavaClass activity = new AndroidJavaClass(calssl);
        activity.CallStatic("exitGame");

        
    }

    /// <summary>
    /// 获取广告策略
    /// </summary>
    /// <returns></returns>
    public int getGGType()
    {
        // Both JNI handles are disposed after the call; the result is written to the ggtype field
        // as well as returned.
        using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject activity = up.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                ggtype = activity.Call<int>("getGGtype");
            }
        }
        // When not in the CN region the platform value is discarded and strategy 3 with its
        // 1-second interstitial cooldown is forced.
        if (!isGuoNei)
        {
            ggtype = 3; 

        }
        print("==ggtype==" + ggtype);
        return ggtype;
    }

     public void androidToast(string str)
    {
        AndroidJavaClass activity = new AndroidJavaClass(calssl);
        activity.CallStatic("androidToast", str);
    }

    public void onVideoComplete()
    {

        // Returns without rewarding when no active object named ADManager is found, since
        // GameObject.Find only returns active objects.
        if(GameObject.Find("ADManager") == null)
        {
            print("ADManager");
            return;
        }
        print("==onVideoComplete==");
        // The lambda reward takes precedence; each showVideo overload clears the other's callback,
        // so at most one of the two is set.
        if (action != null)
        {
            action();
        }
        else if (adcallback != null)
        {
            adcallback.onVideoComplete(ADIndex);
        }
        // The toast is shown even when neither callback was set.
        if (isGuoNei)
        {
            androidToast("成功获得奖励");
        }
        else { androidToast("Reward for success"); }
    }
    /// <summary>
    /// Both checks run, but only the callback type set by the last showVideo call can be non-null.
    /// </summary>
    public void onVideoFailed()
    {
        print("==onVideoFailed==");
        if (adcallback != null)
        {
            adcallback.onVideoFailed(ADIndex);
        }
        if (falsecb != null)
        {
            falsecb.Invoke();
        }
        if (isGuoNei)
        {
            androidToast("暂时无广告");
        }
        else { androidToast("No advertising for the time being"); }
    }
    public void onVideoClose()
    {
        print("==onVideoClose==");
        if (adcallback != null)
        {
            adcallback.onVideoClose(ADIndex);
        }
        // For lambda callers a close runs the same falsecb as a failure.
        if (falsecb != null)
        {
            falsecb.Invoke();
        }
        if (isGuoNei)
        {
            androidToast("未观看完整视频无法获得奖励");
        }
        else { androidToast("No reward for not watching full video"); }
    }
    public void onVideoShow()
    {
        print("==onVideoShow==");
        // Only ADCallback listeners hear about the start; lambda callers get no notification.
        if (adcallback != null)
        {
            adcallback.onVideoShow(ADIndex);
        }
        if (isGuoNei)
        {
            androidToast("观看完整视频可获得奖励");
        }
        else { androidToast("Watch the full video for a reward"); }
    }
}
