/*
 * Shows an interstitial when opened and reveals the return button two seconds later. It also
 * offers a rewarded video that restarts MainScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameBedPanel : MonoBehaviour
{
    public GameObject returnBtn, continueBtn;
    private static System.Action successCallBack, failCallBack;
    void Start()
    {
    }

    private void OnEnable()
    {
        ADManager._instance.showInsert();
        Invoke("DelayShowBtn", 2);
    }

    public void OnReturnButton()
    {
        SceneManager.LoadScene("MainScene");
    }

    private void DelayShowBtn()
    {
        returnBtn.SetActive(true);
    }

    private void OnDisable()
    {
        // Hiding the button again makes the two-second delay repeat on each opening.
        returnBtn.SetActive(false);
    }

    //重新开始回调函数
    public void OnContinueButtonClick()
    {
        // LoadScene takes effect at frame end, so the PlayerPrefs write after it still runs.
        ADManager._instance.showVideo(() => { SceneManager.LoadScene("MainScene"); PlayerPrefs.SetString("StartGame", "AtOnce"); }, 
            () => { GoManager._instance.ShowHnit("视频观看失败"); });
    }
}
