/*
 * Fills a ranking UI from a list of player and AI transforms, pairing each child of this panel
 * with the list entry at the same index. The child named this instead shows the local player's
 * rank, score and name. Start does a first fill with rank 1 when GoManager has players.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class RankPanel : MonoBehaviour {
    public static RankPanel _instance;

    private Player_Control player;

    private void Awake()
    {
        _instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
       player =  GameObject.Find("Player").GetComponent<Player_Control>();
        if (GoManager._instance.playerList.Count > 0) {
            _instance.UpdateRankPanel(GoManager._instance.playerList, 1);
        }
        
    }
    public void UpdateRankPanel(List<Transform> list,int thisRank) {

       
            for (int i = 0; i < transform.childCount; i++)
            {

            // The list slot at this child's index is skipped, so the list must have an entry for
            // every other child index.
            if (transform.GetChild(i).name.Equals("this")) {

                transform.GetChild(i).Find("ranking").GetComponent<Text>().text = thisRank.ToString();
                transform.GetChild(i).Find("rankCount").GetComponent<Text>().text = player.takeCount.ToString();
                transform.GetChild(i).Find("name").GetComponent<Text>().text = AllManager.playerName;
                continue;
            }

                // Entries with Player_Control show the player name with their own score; any other
                // entry must carry EnemyAI_Control.
                if (list[i].GetComponent<Player_Control>() != null)
                {
                    transform.GetChild(i).Find("rankCount").GetComponent<Text>().text = list[i].GetComponent<Player_Control>().takeCount.ToString();
                    transform.GetChild(i).Find("name").GetComponent<Text>().text = AllManager.playerName;
                    continue;
                }

                transform.GetChild(i).Find("rankCount").GetComponent<Text>().text = list[i].GetComponent<EnemyAI_Control>().takeCount.ToString();
                transform.GetChild(i).Find("name").GetComponent<Text>().text = list[i].GetComponent<EnemyAI_Control>().enemyName;

            }

        
    }
}
