/*
 * Plays the background music from the attached AudioSource and asks the Android activity to
 * vibrate. One-shot sound effects are prefabs spawned from Resources, each gated by
 * AllManager.isAudio. Other scripts reach it through the static _instance set in Awake.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{

    public static AudioManager _instance;

    [HideInInspector]
    public AudioSource audioSource;

    private void Awake()
    {
        _instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        // isAudio is read once here at startup; this method does not run again when the setting
        // changes.
        if (AllManager.isAudio)
        {
            audioSource.Play();
        }
        else
        {
            audioSource.Pause();
        }
    }

    //按钮音效
    public void ButtonAudio_Play()
    {
        if (AllManager.isAudio)
        {
            GameObject go = Resources.Load("Audio/ButtonMusic") as GameObject;
            GameObject gamego = GameObject.Instantiate(go);
            // Each sound prefab is destroyed after a fixed lifetime: 1 s here, 2 s for the
            // infection sound and 7 s for the win sound.
            Destroy(gamego, 1);
        }
    }

    //感染音效
    public void InfectMusic_Play()
    {
        if (AllManager.isAudio)
        {
            GameObject go = Resources.Load("Audio/InfectMusic") as GameObject;
            GameObject gamego = GameObject.Instantiate(go);
            Destroy(gamego, 2);
        }
    }

    //胜利音效
    public void GameWinMusic_Play()
    {
        if (AllManager.isAudio)
        {
            GameObject go = Resources.Load("Audio/GameWinMusic") as GameObject;
            GameObject gamego = GameObject.Instantiate(go);
            Destroy(gamego, 7);
        }
    }

    //震动(调用安卓震动)
    public void Shake()
    {
        // This method does not check AllManager.isShake. Off Android the Java call throws, and the
        // exception is only logged.
        try
        {
            //获取安卓类 com.unity3d.player.UnityPlayer
            //括号里是Unity导出安卓后项目里unity-classes下的包路径
            using (var jb = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                //获取安卓中的静态变量currentActivity
                using (var jo = jb.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    //调用安卓类中的方法
                    jo.Call("DeviceShake");
                }
            }
        }
        catch (System.Exception e)
        {
            print("Unity调用安卓异常：" + e.Message);
        }
    }

}
