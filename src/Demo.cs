/*
 * Demo button handlers that forward presses to ADManager and PayManager and keep a reward item
 * count stored in PlayerPrefs under gooditme. Awake shows the stored count, and both purchases and
 * rewarded videos add one to it; the menu is hidden after 2 seconds and shown again after 4.
 */
using UnityEngine;
using UnityEngine.UI;
public class Demo:MonoBehaviour
{
    
    public Text goodnum;
    public GameObject menu;//隐藏和显示
    static System.Action eh;
    private void Awake()
    {
        goodnum.text = PlayerPrefs.GetInt("gooditme") + string.Empty;
    }
    private void Start()
    {
        // Registers orderSuccess with PayManager; it grants the item only for id 2.
        PayManager._instance.register_ordercb(orderSuccess);

        Invoke("hide", 2f);
        Invoke("show", 4f);

    }
    void hide()
    {
        menu.SetActive(false);
    }
    void show()
    {
        menu.SetActive(true);
    }
    public void showInsert()
    {
        ADManager._instance.showInsert();
    }


    public void showVideo()
    {
        ADManager._instance.showVideo(() =>
        {
            print("这里写获得奖励的方法");
            // Reuses the id-2 purchase handler, so a finished video adds one item.
            orderSuccess(2);
        });

    }

    public void showBanner()
    {
        ADManager._instance.showBanner();
    }

    public void hidNative()
    {
        ADManager._instance.hideNative();
    }
    public void showNative()
    {
        ADManager._instance.showNative(30, 10, 40);
    }


    public void pay(int id)
    {
        PayManager._instance.pay(id,2,"add", () =>
        {
            print("这里写获得奖励的方法");
            // Reads, increments and stores the count, then refreshes the label from PlayerPrefs.
            PlayerPrefs.SetInt("gooditme", PlayerPrefs.GetInt("gooditme") + 1);
            goodnum.text = PlayerPrefs.GetInt("gooditme") + string.Empty;
        });
    }



    public void orderSuccess(int id)
    {
        if (id == 2)
        {
            PlayerPrefs.SetInt("gooditme", PlayerPrefs.GetInt("gooditme") + 1);
            goodnum.text = PlayerPrefs.GetInt("gooditme") + string.Empty;
        }
    }


    public void more()
    {
        ADManager._instance.more();
    }
    public void yszc()
    {
        ADManager._instance.yszc();
    }

    public void exitgame()
    {
        ADManager._instance.exitGame();
    }
    public void enterGameCenter()
    {
        ADManager._instance.enterVivoGameCenter(() =>
        {
            print("获得奖励");
        });
    }
}
