/*
 * Settings panel that mirrors the AllManager audio and vibration flags onto two toggles, applies
 * toggle changes to background music and vibration, and saves them through GoManager.SaveJson.
 * Each enable schedules the return button to appear after 2 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class Setting_UI : MonoBehaviour
{
    public AudioSource bgAudioSoure;
    public Toggle audioToggle;
    public Toggle ShakeToggle;     
    public GameObject returnBtn;
    // Start is called before the first frame update
    void Start()
    {
        GoManager._instance.ShowInertAd(1);
        // Setting isOn raises the toggles' onValueChanged event when the value differs, so any
        // handler wired to it runs here too.
        InitAudioAndShake();
    }

    public void OnAudioToggle(bool ison)
    {
        AudioManager._instance.ButtonAudio_Play();
        if (ison)
        {
            AllManager.isAudio = true;
            bgAudioSoure.Play();
        }
        else
        {
            AllManager.isAudio = false;
            bgAudioSoure.Pause();
        }
        GoManager._instance.SaveJson();
    }

    public void OnShakeToggle(bool ison)
    {
        AudioManager._instance.ButtonAudio_Play();
        if (ison)
        {
            AllManager.isShake = true;
            // Vibrates once when switched on, as immediate feedback.
            Handheld.Vibrate();
        }else
            AllManager.isShake = false;

        GoManager._instance.SaveJson();
    }


    public void OnColsePanelButton()
    {
        AudioManager._instance.ButtonAudio_Play();
        this.gameObject.SetActive(false);
    }
    void InitAudioAndShake()
    {

        if (AllManager.isAudio)
            audioToggle.isOn = true;
        else
            audioToggle.isOn = false;

        if (AllManager.isShake)
            ShakeToggle.isOn = true;
        else
            ShakeToggle.isOn = false;
      
    }

    private void OnEnable()
    {
        Invoke("DelayShowBtn", 2);
    }

    void DelayShowBtn() {
        returnBtn.SetActive(true);
    }
}
