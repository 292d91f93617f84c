/*
 * Runs the match countdown, shown as a minute digit and two seconds digits. At zero it ends the
 * round: it saves a new best score, swaps the playing panel for the game-over panel, hides the
 * player's controls, stops GoManager's coroutines and plays the win sound. StartTimer begins the
 * countdown one second after it is called.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIManager : MonoBehaviour

{
    public static UIManager _instance;
    private Player_Control playerCs;
    public GameObject gameOverPanel, playingPanel;
    public GameObject timer;
    public Text timeSecond_Text, timeSScond_Text, timeMinute_Text;

    private int timeSecond;
    /// <summary>
    /// Overwritten by SetSecond before the countdown uses it.
    /// </summary>
    private int timeMinute = 2;

    public bool isTimeOut = false;


    private void Awake()
    {
        _instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        playerCs = GameObject.Find("Player").transform.GetComponent<Player_Control>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    //倒计时
    private void SetSecond()
    {
        timeMinute = 1;
        timeSecond = 59;

        // The ones digit goes into one label and the tens into the other, so 59 shows as 5 and 9.
        timeSecond_Text.text = (timeSecond % 10) + "";
        timeSScond_Text.text = (timeSecond / 10) + "";
        timeMinute_Text.text = timeMinute.ToString();
        InvokeRepeating("CountDownSecond", 1f, 1f);
    }

    private void CountDownSecond()
    {

        // After time-out both values stay at zero, so the still-repeating invoke returns here
        // every second.
        if (timeMinute == 0 && timeSecond == 0)
        {
            return;
        }

        timeSecond--;


        // Starting from 1:59, reaching 0 in minute 1 takes 59 ticks; it switches to minute 0 and
        // resets timeSecond to 60. Sixty more ticks end the game, 119 ticks in all.
        if (timeSecond == 0)
        {
            if (timeMinute == 0)
            {
                timeSecond_Text.text = "0";
                timeSScond_Text.text = "0";
                print("时间到");
                GoManager._instance.ShowInertAd(1);
                if (playerCs.takeCount > AllManager.topScore)
                {
                    AllManager.topScore = playerCs.takeCount;
                    GoManager._instance.SaveJson();
                }
                isTimeOut = true;
                playingPanel.SetActive(false);
                gameOverPanel.SetActive(true);
                playerCs.playerMsguUIPanel.SetActive(false);
                playerCs.joystick.SetActive(false);
                GoManager._instance.StopAllCoroutines();
                AudioManager._instance.GameWinMusic_Play();
                return;
            }
            timeMinute--;
            // The minute label updates one second later, while the seconds labels show 00 now.
            Invoke("SubTimeMinute", 1f);
            timeSecond_Text.text = "0";
            timeSScond_Text.text = "0";
            timeSecond = 60;
            return;
        }

        timeSecond_Text.text = (timeSecond % 10) + "";
        timeSScond_Text.text = (timeSecond / 10) + "";
    }

    private void SubTimeMinute()
    {
        timeMinute_Text.text = timeMinute.ToString();
    }

    public void StartTimer()
    {
        Invoke("SetSecond", 1f);
    }
}
