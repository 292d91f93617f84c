/*
 * Pauses the game while this view is active and shows an interstitial ad, then reveals the
 * continue and return buttons after two real seconds. Continuing plays a video ad, adds
 * pedestrians on success and closes the view.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseView : MonoBehaviour
{
    public GameObject continueBtn;
    public GameObject returnBtn;
    /// <summary>
    /// Minus one means idle, and zero or more counts seconds.
    /// </summary>
    float timer = -1;
    void OnEnable()
    {
        //显示插屏
        ADManager._instance.showInsert();
        Time.timeScale = 0.0f;
        timer = 0;

    }
    void OnDisable()
    {
        Time.timeScale = 1;
        timer = -1;

        // Hiding the buttons makes the next opening wait again.
        continueBtn.SetActive(false);
        returnBtn.SetActive(false);
    }
    public void ReturnMainMenu()
    {
        SceneManager.LoadScene("MainScene");
    }
    static System.Action dd;
    public void AddPeopleContinue()
    {
        //添加任意个路人
         
        ADManager._instance.showVideo(() =>
        {
            GoManager._instance.ContinueAddPedestrian();
            // Deactivating runs OnDisable, which restores normal time.
            this.gameObject.SetActive(false);
        },
            () => {
                GoManager._instance.ShowHnit("视频观看失败");
            }
            );

    }
    void Update()
    {
        if (timer >= 0)
        {
            // Scaled delta stays zero while timeScale is zero.
            timer += Time.unscaledDeltaTime;
            if (timer >= 2)
            {
                timer = -1;
                continueBtn.SetActive(true);
                returnBtn.SetActive(true);
            }
        }
    }
}
