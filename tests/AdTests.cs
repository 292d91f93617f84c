/*
 * Drives the ad bridge through the host's command strings, then checks what reaches the captured
 * log and the Demo scene's GoodNum counter. Each test opens a scene and fires button or
 * Android-callback commands with Do. It moves time on with wait commands or Frames and counts call
 * traces in the log. OpenDemo rebuilds the Demo scene with an inspector change applied before its
 * first frame, which is how Chinese switches the locale and how cleanData gets set. Calls records
 * interface callbacks in arrival order so the order can be compared as strings.
 */
using UnityEngine;
using Xunit;

public class AdTests : GameTest
{
    /// <summary>
    /// Records each ADCallback event as a word plus the index it received, so onVideoShow(7) adds
    /// "show 7".
    /// </summary>
    private sealed class Calls : ADCallback
    {
        public readonly List<string> seen = new List<string>();
        public void onVideoComplete(int index) => seen.Add("complete " + index);
        public void onVideoFailed(int index) => seen.Add("failed " + index);
        public void onVideoClose(int index) => seen.Add("close " + index);
        public void onVideoShow(int index) => seen.Add("show " + index);
    }

    /// <summary>
    /// Runs inside OpenDemo's scene builder, so the CN locale is set on the fresh manager before
    /// the scene's first frame.
    /// </summary>
    private static void Chinese() => GameObject.Find("ADManager").GetComponent<ADManager>().Locale_area = ADManager.gnhw.CN;

    [Fact]
    public void J23_OneBridgeTakesTheStrategyShowsTheSplashAsksForBannersAndCanClearData()
    {
        Open("Demo");
        // Outside CN the strategy value is 3, the splash image stays hidden and one banner request
        // goes out on opening, with a second one 15 seconds later.
        Assert.Equal(3, ADManager._instance.ggtype);
        Assert.False(Shown("ADManager/Canvas/Image"));
        Assert.Equal(1, Count(".showBanner()"));
        Do("wait 15");
        Assert.Equal(2, Count(".showBanner()"));

        // Reloading through the Esc panel must keep the same singleton and leave exactly one
        // ADManager root.
        Open();
        ADManager kept = ADManager._instance;
        Do("key Escape", "Canvas/EscPanel OnOkButton", "wait 0.1");
        Assert.Same(kept, ADManager._instance);
        Assert.Single(Engine.Roots(), root => root.name == "ADManager");

        // With the CN locale the strategy drops to 0, and the splash stays up for more than 2.9
        // seconds but no more than 3.1.
        OpenDemo(Chinese);
        Assert.Equal(0, ADManager._instance.ggtype);
        Assert.True(Shown("ADManager/Canvas/Image"));
        Do("wait 2.9");
        Assert.True(Shown("ADManager/Canvas/Image"));
        Do("wait 0.2");
        Assert.False(Shown("ADManager/Canvas/Image"));

        // cleanData wipes the saved gooditme count of 5 when the scene starts, so GoodNum reads 0.
        PlayerPrefs.SetInt("gooditme", 5);
        OpenDemo(() => GameObject.Find("ADManager").GetComponent<ADManager>().cleanData = true);
        Assert.Equal("0", TextAt("Canvas/GoodNum"));
    }

    [Fact]
    public void J24_InterstitialsKeepTheIntervalAndTheOverseasBuildAsksByItself()
    {
        Open("Demo");
        // Two requests back to back give one call, and a request a second later passes. The third
        // call comes with no request, between 28.7 and 29 seconds after the second one.
        Do("Canvas showInsert", "Canvas showInsert");
        Assert.Equal(1, Count(".showInsert()"));
        Do("wait 1", "Canvas showInsert");
        Assert.Equal(2, Count(".showInsert()"));
        Do("wait 28.7");
        Assert.Equal(2, Count(".showInsert()"));
        Do("wait 0.3");
        Assert.Equal(3, Count(".showInsert()"));
    }

    [Fact]
    public void TheNoAdsFlagAndStrategyZeroRefuseAdsAndGrantRewardsAtOnce()
    {
        Open("Demo");
        // With pay_noad at 1, all four ad kinds are refused and the video reward is granted at
        // once, raising GoodNum to 1.
        PlayerPrefs.SetInt("pay_noad", 1);
        Do("Canvas showInsert", "Canvas showBanner", "Canvas showNative", "Canvas showVideo");
        Assert.Equal("1", TextAt("Canvas/GoodNum"));
        PlayerPrefs.DeleteKey("pay_noad");
        // Strategy 0 also grants at once and sends no call at all; the single banner trace is the
        // one Demo sent when it opened.
        ADManager._instance.ggtype = 0;
        Do("Canvas showInsert", "Canvas showBanner", "Canvas showNative", "Canvas showVideo");
        Assert.Equal("2", TextAt("Canvas/GoodNum"));
        Assert.Equal(0, Count(".showInsert()") + Count(".showNative(") + Count(".showVideo()"));
        Assert.Equal(1, Count(".showBanner()"));
    }

    [Fact]
    public void J25_RewardedVideosReachTheirCallbacksAndToastInTheBuildsLanguage()
    {
        Open("Demo");
        // A video request alone grants nothing; only the onVideoComplete callback raises GoodNum
        // and logs the English success toast.
        Do("Canvas showVideo");
        Assert.Equal(1, Count(".showVideo()"));
        Assert.Equal("0", TextAt("Canvas/GoodNum"));
        Do("ADManager onVideoComplete");
        Assert.Equal("1", TextAt("Canvas/GoodNum"));
        Assert.Contains(".androidToast(Reward for success)", Log);

        var calls = new Calls();
        // The interface receives every event with the index it was shown with, in firing order,
        // and the run logs the English no-ads toast.
        ADManager._instance.showVideo(calls, 7);
        Do("ADManager onVideoShow", "ADManager onVideoFailed", "ADManager onVideoClose", "ADManager onVideoComplete");
        Assert.Equal(new[] { "show 7", "failed 7", "close 7", "complete 7" }, calls.seen);
        Assert.Contains(".androidToast(No advertising for the time being)", Log);
        // Each showVideo replaces the pending handlers. The lambda pair gets the later failure,
        // and the next interface call gets only "close 8", so the earlier handlers are never
        // called again.
        ADManager._instance.showVideo(() => { }, () => calls.seen.Add("lambda failed"));
        Do("ADManager onVideoFailed");
        ADManager._instance.showVideo(calls, 8);
        Do("ADManager onVideoClose");
        Assert.Equal(new[] { "lambda failed", "close 8" }, calls.seen.Skip(4));

        // In the CN build, showing and closing a video brings GoodNum to 2, and both Chinese
        // toasts checked below appear in the log.
        OpenDemo(Chinese);
        Do("Canvas showVideo", "ADManager onVideoClose");
        Assert.Equal("2", TextAt("Canvas/GoodNum"));
        Assert.Contains(".androidToast(成功获得奖励)", Log);
        Assert.Contains(".androidToast(未观看完整视频无法获得奖励)", Log);
    }

    [Fact]
    public void FailedAndClosedVideosBothReachTheFailureCallback()
    {
        Open();
        int granted = 0, failed = 0;
        // onVideoFailed and onVideoClose each reach the failure handler, so it runs twice and the
        // reward handler never runs.
        ADManager._instance.showVideo(() => granted++, () => failed++);
        Do("ADManager onVideoFailed", "ADManager onVideoClose");
        Assert.Equal(0, granted);
        Assert.Equal(2, failed);
    }

    [Fact]
    public void J26_OtherAndroidCallsAndTheirCallbacks()
    {
        Open("Demo");
        // Each Demo button forwards to a static UnityMainActivity call, with showNative passing
        // 30, 10, 40; the game-center success callback logs the reward text checked below.
        Do("Canvas showNative", "Canvas hidNative", "Canvas yszc", "Canvas more", "Canvas exitgame", "Canvas enterGameCenter", "ADManager enterVivoGameCenterSucccess");
        foreach (string call in new[] { "showNative(30, 10, 40)", "hideNative()", "yszc()", "more()", "exitGame()", "enterVivoGameCenter()" })
        {
            Assert.Contains("com.game.common.UnityMainActivity." + call, Log);
        }
        Assert.Contains("获得奖励", Log);
        ADManager ad = ADManager._instance;
        int exits = 0;
        // A registered exit callback runs once when Android sends unityExitGame.
        ad.reigstExitCb(() => exits++);
        Do("ADManager unityExitGame");
        Assert.Equal(1, exits);
        ad.androidToast("hi");
        Assert.Contains(".androidToast(hi)", Log);

        var ran = new List<string>();
        // Two timeouts with the same delay fire on the same frame, and neither fires again in the
        // next 30 frames.
        ad.setTimeOut(() => ran.Add("a"), 0.5f);
        ad.setTimeOut(() => ran.Add("b"), 0.5f);
        while (ran.Count == 0)
        {
            Frames(1);
        }
        Assert.Equal(2, ran.Count);
        Frames(30);
        Assert.Equal(2, ran.Count);

        // The callback re-arms itself only on its first run (count 3). The first 20 frames show
        // one run, the next 20 show the second, and nothing follows.
        System.Action again = null;
        again = () =>
        {
            ran.Add("again");
            if (ran.Count == 3)
            {
                ad.setTimeOut(again, 0.5f);
            }
        };
        ad.setTimeOut(again, 0.5f);
        Frames(20);
        Assert.Equal(3, ran.Count);
        Frames(20);
        Assert.Equal(4, ran.Count);
    }

    [Fact]
    public void J27_PaymentGrantsOnlyOnAndroidsSuccess()
    {
        Open("Demo");
        // Paying sends pay(2, 2, add) but grants nothing after 5 seconds. Only onPaySuccess adds
        // an item, and a second success in a row adds nothing more.
        Do("Canvas pay 2", "wait 5");
        Assert.Contains("com.game.common.UnityMainActivity.pay(2, 2, add)", Log);
        Assert.Equal(0, PlayerPrefs.GetInt("gooditme"));
        Do("ADManager onPaySuccess", "ADManager onPaySuccess");
        Assert.Equal(1, PlayerPrefs.GetInt("gooditme"));
        Assert.Equal("1", TextAt("Canvas/GoodNum"));
        // onOrderSuccess with 2 adds one item, and with 3 adds none.
        Do("ADManager onOrderSuccess 2");
        Assert.Equal("2", TextAt("Canvas/GoodNum"));
        Do("ADManager onOrderSuccess 3");
        Assert.Equal("2", TextAt("Canvas/GoodNum"));
    }

    [Fact]
    public void J28_TheDemoScreenShowsTheCountAndItsMenuComesBack()
    {
        // The saved gooditme of 4 shows on opening. The menu is up at 1.9 s, hidden at 2.1 s and
        // back at 4.1 s.
        PlayerPrefs.SetInt("gooditme", 4);
        Open("Demo");
        Assert.Equal("4", TextAt("Canvas/GoodNum"));
        Do("wait 1.9");
        Assert.True(Shown("Canvas/Menu"));
        Do("wait 0.2");
        Assert.False(Shown("Canvas/Menu"));
        Do("wait 2");
        Assert.True(Shown("Canvas/Menu"));
        // The menu's banner button sends a second banner call after the opening one.
        Do("Canvas showBanner");
        Assert.Equal(2, Count(".showBanner()"));
    }
}
