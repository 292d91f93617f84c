/*
 * Fills the game-over ranking rows from GoManager.playerList, whose order TakeCountSort keeps
 * sorted by takeCount. The human player's row is recoloured white with its own sprite, and anyone
 * no longer alive gets a death icon. Opening the panel closes GameBedPanel, shows an interstitial
 * and reveals the resume button after two seconds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameOverPanel : MonoBehaviour
{
    public static GameOverPanel _instance;
    public Transform items;
    public GameObject resumeBtn, gameBedPanel;
    public Sprite itemSprite;
    void Start()
    {
        RankList();
    }

    //排名逻辑
    private void RankList()
    {
        // Row i is matched to playerList[i] and to a child named Itme plus i+1, so the first row
        // looks up Itme1. playerList must have at least as many entries as there are rows.
        for (int i = 0; i < items.childCount; i++)
        {
            Transform item = items.GetChild(i).Find("Itme"+(i+1));
            if (GoManager._instance.playerList[i].GetComponent<Player_Control>() != null)
            {
                item.GetComponent<Image>().sprite = itemSprite; //我的item图片换色
                item.Find("Image").GetComponent<Image>().color = Color.white;
                item.Find("takeCount").GetComponent<Text>().color = Color.white;
                item.Find("x").GetComponent<Text>().color = Color.white;
                item.Find("name").GetComponent<Text>().color = Color.white;

                item.Find("takeCount").GetComponent<Text>().text = GoManager._instance.playerList[i].GetComponent<Player_Control>().takeCount.ToString();
                item.Find("name").GetComponent<Text>().text = AllManager.playerName;
                if (!GoManager._instance.playerList[i].GetComponent<Player_Control>().isPlayerBeing)
                {
                    item.Find("dieImg").gameObject.SetActive(true);
                }
                // continue skips the enemy branch below, which reads EnemyAI_Control instead.
                continue;
            }
            item.Find("takeCount").GetComponent<Text>().text = GoManager._instance.playerList[i].GetComponent<EnemyAI_Control>().takeCount.ToString();
            item.Find("name").GetComponent<Text>().text = GoManager._instance.playerList[i].GetComponent<EnemyAI_Control>().enemyName;
            if (!GoManager._instance.playerList[i].GetComponent<EnemyAI_Control>().isEnemyBeing)
            {
                item.Find("dieImg").gameObject.SetActive(true);
            }
        }
    }

    private void OnEnable()
    {
        // Only one of the two end panels stays visible.
        if (gameBedPanel.activeSelf)
        {
            gameBedPanel.SetActive(false);
        }

        ADManager._instance.showInsert();
        Invoke("DelayShowBtn", 2);
    }

    private void DelayShowBtn()
    {
        resumeBtn.SetActive(true);
    }

    public void OnCotinueButton()
    {
        SceneManager.LoadScene("MainScene");
    }

}
