/*
 * Runs a match. In Awake it loads the JSON save into AllManager, collects the spawn points under
 * genericpPoint and resets the daily skin counter when the day changes. In Start it finds the
 * scene lists, spawns the enemies and schedules the pedestrian waves; each frame it then tops up
 * pedestrians and handles the Android back key. playerList holds the player followed by the
 * enemies, and TakeCountSort reorders it for the rank panel and the game-over list. The class also
 * wraps ad calls, reward callbacks, skin unlocking and the short hint popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.IO;

public class GoManager : MonoBehaviour
{
    public static GoManager _instance;
    public Transform genericpPoint;
    public GameObject playerChlids;
    public GameObject escPanel;

    private Transform pedestrianList, enemys;
    [HideInInspector]
    public Transform infectedPersonList;
    [HideInInspector]
    public Player_Control playerCs;
    [HideInInspector]
    public Transform playerChlidGo;

    /// <summary>
    /// Filled in Awake with each child of genericpPoint, in child order. These serve as spawn
    /// positions for pedestrian waves and enemies.
    /// </summary>
    public List<Transform> mayPointList = new List<Transform>(); //可能创建的点的列表

    [HideInInspector]
    public Transform followers;
    [HideInInspector]
    public GameObject playerChildren;
    /// <summary>
    /// pedCerateCount counts completed initial pedestrian waves; enemyCount sets how many enemies
    /// CreateEnemys spawns.
    /// </summary>
    private int batchNum, pedCerateCount, batchCount = 1, enemyCount = 9; //批次(一次邀请多少人)
    [HideInInspector]
    public int unlockingCapNum;

    private bool isAdd = true;

    /// <summary>
    /// Index 0 is the player, added in Start before CreateEnemys appends each enemy. TakeCountSort
    /// later reorders the list by score.
    /// </summary>
    [HideInInspector]
    public List<Transform> playerList = new List<Transform>();
    private Transform canvas;

    private void Awake()
    {
        _instance = this;
        // Loading must come before the day check below, so that the saved day is what gets
        // compared with today.
        LoadJson();
        playerChildren = Resources.Load<GameObject>("PlayerChildren");
        for (int i = 0; i < genericpPoint.childCount; i++)
        {
            mayPointList.Add(genericpPoint.GetChild(i));
        }

        try
        {
            using (var jb = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (var jo = jb.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    // Calls GetAdNum on the current Android activity; any exception, such as off
                    // Android, is only logged.
                    jo.Call("GetAdNum");
                }
            }
        }
        catch (System.Exception e)
        {
            print("Unity调用安卓异常：" + e.Message);
        }

        // Counts whole days, so the same day of the month in a later month is a new day too.
        int today = (System.DateTime.Now - System.DateTime.MinValue).Days;
        if(AllManager.day != today)
        {
            AllManager.day = today;
            AllManager.capGetCount = 0;
            // Saved straight away, so the reset counter and the new day persist even if nothing
            // else is saved this session.
            SaveJson();
            print("新的一天又开始了");
        }
    }

    public void SetAdNum(string str)
    {
        // int.Parse throws on text that is not a whole number, and then nothing after it runs.
        AllManager.adNum = int.Parse(str);
        StartPanel._instance.ShowAdButton();
        print("Unity取到参数：" + AllManager.adNum);
    }

    private void Start()
    {
        playerChlidGo = GameObject.Find("playerLists").transform;
        pedestrianList = GameObject.Find("PedestrianList").transform;
        infectedPersonList = GameObject.Find("InfectedPersonList").transform;
        enemys = GameObject.Find("EnemyList").transform;

        playerCs = GameObject.Find("Player").GetComponent<Player_Control>();
        canvas = GameObject.Find("Canvas").transform;

        playerList.Add(playerCs.transform);
        followers = GameObject.Find("Followers").transform;

        ShowBanner();
        ShowInertAd(1);

        // Schedules four initial waves at 0, 4, 8 and 12 seconds. Each wave puts one pedestrian on
        // every spawn point and increments pedCerateCount.
        int delayedTime = 0;
        for (int i = 0; i < 4; i++)
        {
            Invoke("InitCeratePedestrian", delayedTime);
            delayedTime += 4;
        }
        StartCoroutine(DelayCeratePedestrian());

        CreateEnemys();
    }
    private void Update()
    {
        DetectionCeratePedestrian();
        AndroidReturnButton();
    }

    private void AndroidReturnButton()
    {
        // The back key first closes an open ESC panel. On the start panel it asks the Android
        // activity to quit; during play it shows an interstitial and opens the ESC panel.
        if (Input.GetKeyDown(KeyCode.Escape)) //点击返回键
        {
            //如果ESC窗口开启则关闭
            if (escPanel.activeInHierarchy)
            {
                escPanel.SetActive(false);
                return;
            }

            if (StartPanel._instance.gameObject.activeInHierarchy)
            {
                try
                {
                    using (var jb = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                    {
                        //获取安卓中的静态变量currentActivity
                        using (var jo = jb.GetStatic<AndroidJavaObject>("currentActivity"))
                        {
                            jo.Call("Java_QuitGame");
                        }
                    }
                }
                catch (System.Exception e)
                {
                    print("Unity调用安卓异常：" + e.Message);
                }

                print("再主界面调用SDK返回");
            }
            else
            {
                ShowInertAd(1);
                escPanel.SetActive(true);
            }
        }
    }

    //初始创建路人
    private void InitCeratePedestrian()
    {
        for (int i = 0; i < mayPointList.Count; i++)
        {
            GameObject pedPrefab = Resources.Load("Pedestrian") as GameObject;
            GameObject go = GameObject.Instantiate(pedPrefab, pedestrianList);
            // The spawn points' world positions are written as local positions under
            // pedestrianList.
            go.transform.localPosition = mayPointList[i].position;
            go.transform.localRotation = mayPointList[i].localRotation;
        }
        pedCerateCount ++;
    }

    //延迟创建路人
    private IEnumerator DelayCeratePedestrian()
    {
        // Every 20 seconds one pedestrian is parented to each spawn point at its origin. The loop
        // only ends when the coroutine is stopped, as UIManager does with StopAllCoroutines at
        // time-out.
        while (true)//满足条件无限循环协程
        {
            for (int i = 0; i < genericpPoint.childCount; i++)
            {
                GameObject pedPrefab = Resources.Load("Pedestrian") as GameObject;
                GameObject go = GameObject.Instantiate(pedPrefab);
                go.transform.SetParent(genericpPoint.GetChild(i));
                go.transform.localPosition = Vector3.zero;
            }
            yield return new WaitForSeconds(20f);//每隔20秒执行一次语句:
        }
    }

    //创建敌人
    private void CreateEnemys()
    {
        List<string> nameList = new List<string>();
        List<int> ceratePosList = new List<int>();

        for (int i = 0; i < enemyCount; i++)
        {
            bool isTrue;
            // Rejection sampling: a name already in nameList causes a redraw and a fresh scan, so
            // the picked names are all different.
            int index1 = Random.Range(0, AllManager.enemyNameArray.Length);
            while (true)
            {
                isTrue = true;
                int index0 = 0;
                for (; index0 < nameList.Count; index0++)
                {
                    if (nameList[index0].Equals(AllManager.enemyNameArray[index1]))
                    {
                        isTrue = false;
                        index1 = Random.Range(0, AllManager.enemyNameArray.Length);
                        break;
                    }
                }
                if (isTrue)
                {
                    nameList.Add(AllManager.enemyNameArray[index1]);
                    break;
                }
            }

            bool istrue2;
            // The same retry scheme gives each enemy its own spawn point. The loop only ends once
            // an unused index comes up, so mayPointList needs at least enemyCount entries.
            int num = Random.Range(0, mayPointList.Count);
            while (true)
            {
                istrue2 = true;
                for (int index = 0; index < ceratePosList.Count; index++)
                {
                    if (ceratePosList[index] == num)
                    {
                        istrue2 = false;
                        num = Random.Range(0, mayPointList.Count);
                        break;
                    }
                }
                if (istrue2)
                {
                    ceratePosList.Add(num);
                    break;
                }
            }

            GameObject EnemyPrefabs = Resources.Load("Enemy") as GameObject;
            GameObject gameObject = GameObject.Instantiate(EnemyPrefabs, enemys);
            gameObject.name = EnemyPrefabs.name + i;
            gameObject.SetActive(false);
            EnemyAI_Control enemyCs = gameObject.GetComponent<EnemyAI_Control>();
            enemyCs.enemyName = AllManager.enemyNameArray[index1];
            // Enemy i gets character type i+2, so the nine enemies use values 2 to 10.
            enemyCs.characterType = (CharacterType)(i + 2);
            // Each enemy takes two layers of its own: the body on 2i+14 and its followers on
            // 2i+15. Enemy 0 uses 14 and 15 and enemy 8 uses 30 and 31, so with enemyCount at 9
            // the pairs end exactly at layer 31, Unity's last.
            enemyCs.gameObject.layer = i + 14 + i; //分割碰撞
            enemyCs.childLayer = (i + 15) + i;

            // Follower containers are taken from Followers child i+1 onward, so this loop never
            // assigns child 0.
            enemyCs.childsStore = followers.GetChild(i + 1);

            gameObject.transform.localPosition = mayPointList[num].position;
            // Random.Range with ints excludes the upper bound, so randomIndex is 0 to 14. Only the
            // head child at that index stays active, and the rest are hidden.
            int randomIndex = Random.Range(0, 15);
            for (int j = 0; j < enemyCs.head.childCount; j++)
            {
                if (j == randomIndex)
                {
                    enemyCs.head.GetChild(j).gameObject.SetActive(true);
                    continue;
                }
                enemyCs.head.GetChild(j).gameObject.SetActive(false);
            }
            enemyCs.headIndex = randomIndex;
            playerList.Add(gameObject.transform);
        }
    }

    //检查路人
    public void DetectionCeratePedestrian()
    {
            // Refills start only once two initial waves have run, that is from the 4-second wave
            // onward. While fewer than 140 pedestrians remain, every frame adds one per spawn
            // point.
            if (pedestrianList.childCount < 140 && pedCerateCount>=2)
            {
                for (int i = 0; i < mayPointList.Count; i++)
                {
                    GameObject pedPrefab = Resources.Load("Pedestrian") as GameObject;
                    GameObject go = GameObject.Instantiate(pedPrefab);
                    go.transform.SetParent(pedestrianList);
                    go.transform.localPosition = mayPointList[i].position;
                }
                print("低于100,创建路人");
            }
    }

    //排序
    public void TakeCountSort()
    {
        // Selection sort by descending takeCount: each pass finds the largest remaining score and
        // swaps it into place. The strict comparison keeps earlier entries ahead on ties. For
        // scores 5, 12, 8 the passes give 12, 5, 8 and then 12, 8, 5.
        for (int i = 0; i < playerList.Count - 1; i++)
        {
            int maxNum;
            if (playerList[i].GetComponent<Player_Control>() != null)
            {
                maxNum = playerList[i].GetComponent<Player_Control>().takeCount;
            }
            else
            {
                maxNum = playerList[i].GetComponent<EnemyAI_Control>().takeCount;
            }

            int indexNum = i;
            for (int j = i + 1; j < playerList.Count; j++)
            {
                if (playerList[j].GetComponent<EnemyAI_Control>() != null)
                {
                    if (playerList[j].GetComponent<EnemyAI_Control>().takeCount > maxNum)
                    {
                        maxNum = playerList[j].GetComponent<EnemyAI_Control>().takeCount;
                        indexNum = j;
                    }
                }
                else
                {
                    if (playerList[j].GetComponent<Player_Control>().takeCount > maxNum)
                    {
                        maxNum = playerList[j].GetComponent<Player_Control>().takeCount;
                        indexNum = j;
                    }
                }
            }

            if (indexNum != i)
            {
                Transform item = playerList[i];
                playerList[i] = playerList[indexNum];
                playerList[indexNum] = item;
            }
        }

        //检查排名
        int index = 0;
        // index becomes the player's 1-based rank (3 in that example), or stays 0 if no entry has
        // a Player_Control.
        for (int i = 0; i < playerList.Count; i++)
        {
            if (playerList[i].GetComponent<Player_Control>() != null)
            {
                index = i + 1;
            }
        }
        RankPanel._instance.UpdateRankPanel(playerList, index);
    }

    //生成溶解效果
    public void CerateCharacterEffect(Transform target)
    {
        GameObject effect = Resources.Load("CharacterEffect") as GameObject;
        GameObject gamego = GameObject.Instantiate(effect, target);
        // The effect is parented to the target but placed at a fixed height of 0.15, and it is
        // removed after 4 seconds.
        gamego.transform.position = new Vector3(target.position.x, 0.15f, target.position.z);
        Destroy(gamego, 4);
    }

    #region Json存储

    private Save SaveData()
    {
        // Snapshot of the eight persisted AllManager fields; SetSaveData writes the same eight
        // back.
        return new Save()
        {
            save_playerName = AllManager.playerName,
            save_topScore = AllManager.topScore,
            save_isAudio = AllManager.isAudio,
            save_isShake = AllManager.isShake,
            save_selectCapNum = AllManager.selectCapNum,
            save_capLockList = AllManager.capLockList,
            save_day = AllManager.day,
            save_capGetCount = AllManager.capGetCount
        };
    }

    //存储数据
    public void SaveJson()
    {
        Save save = SaveData();
        string saveFile = Application.persistentDataPath + "/Json.json";
        string jsonStr = JsonMapper.ToJson(save);
        // The writer replaces any existing file with the new JSON.
        StreamWriter sw = new StreamWriter(saveFile);
        sw.Write(jsonStr);
        sw.Close();
    }

    //读取数据
    public void LoadJson()
    {
        //如果有则读取
        string readFile = Application.persistentDataPath + "/Json.json";
        if (File.Exists(readFile))
        {
            StreamReader sr = new StreamReader(readFile);
            string jsonStr = sr.ReadToEnd();
            sr.Close();

            // A malformed, truncated or empty file is reported and, like a missing file, keeps the
            // defaults in AllManager.
            try
            {
                Save save = JsonMapper.ToObject<Save>(jsonStr);
                SetSaveData(save);
                print("读取成功");
            }
            catch (System.Exception e)
            {
                print("读取失败：" + e.Message);
            }
        }
        else
        {
            print("没有存储文件");
            return;
        }
    }

    //设置数据
    private void SetSaveData(Save save)
    {
        AllManager.playerName = save.save_playerName;
        AllManager.topScore = save.save_topScore;
        AllManager.isAudio = save.save_isAudio;
        AllManager.isShake = save.save_isShake;
        AllManager.selectCapNum = save.save_selectCapNum;
        // The loaded list replaces capLockList outright, so its length follows the save file.
        AllManager.capLockList = save.save_capLockList;
        AllManager.day = save.save_day;
        AllManager.capGetCount = save.save_capGetCount;
    }
    #endregion

    /// <summary>
    /// 广告模块
    /// </summary>
    public void ShowBanner()
    {
        ADManager._instance.showBanner();
    }

    /// <summary>
    /// num is ignored; every call shows an interstitial.
    /// </summary>
    public void ShowInertAd(int num)
    {
        ADManager._instance.showInsert();
    }

    public void DelayedShowBanner(string str)
    {
        // str is ignored; the banner appears 10 seconds after the call.
        Invoke("ShowBanner", 10);
    }

    public void ShowVideoAd(int num)
    {
    }

    //开始的视屏回调函数
    public void OnAdButton()
    {
        // A completed rewarded video gives the player 10 takeCount through AddPedestrianCall; a
        // failed video only shows a hint.
        ADManager._instance.showVideo(() => { AddPedestrianCall(string.Empty); }, () => { ShowHnit("视频观看失败"); });
    }

    public void AddPedestrianCall(string str)
    {
        // Reveals the preset follower group, adds 10 to the score and its label, and hides the
        // start panel's ad button.
        playerChlids.gameObject.SetActive(true);
        playerCs.takeCount += 10;
        playerCs.takeCountLabel.text = playerCs.takeCount.ToString();
        StartPanel._instance.AdButton.SetActive(false);
        isAdd = false;
    }

    public void ContinueAddPedestrian()
    {
        // Unlike AddPedestrianCall, this spawns a new copy of the PlayerChildren prefab at the
        // player's position.
        GameObject playChilds = Instantiate(playerChildren);
        playChilds.transform.localPosition = GameObject.Find("Player").transform.localPosition;
        playerCs.takeCount += 10;
        playerCs.takeCountLabel.text = playerCs.takeCount.ToString();
    }


    //解锁皮肤回调函数
    public void OnUnlockingCapButtonClick()
    {
        ADManager._instance.showVideo(() => { UnlockingCapCall(string.Empty); }, () => { ShowHnit("视频观看失败"); });
        return;
    }

    public void UnlockingCapCall(string str)
    {
        AllManager.isGetCap = false;
        // Writing false unlocks the skin at unlockingCapNum, which must be set before the video
        // starts. The incremented daily count is saved along with it.
        AllManager.capLockList[_instance.unlockingCapNum] = false;
        StartPanel._instance.lockimg.gameObject.SetActive(false);
        StartPanel._instance.ulockButton.gameObject.SetActive(false);
        AllManager.capGetCount++;
        _instance.SaveJson();
    }

    //显示提示框
    public void ShowHnit(string text)
    {
        // At most one hint shows at a time. The clone is renamed to the prefab's name, hint, so
        // this lookup finds it until it is destroyed 3 seconds later, and calls made meanwhile are
        // dropped.
        if (canvas.transform.Find("hint") != null)
        {
            return;
        }

        GameObject go = Resources.Load("hint") as GameObject;
        GameObject gameObject = GameObject.Instantiate(go);
        gameObject.name = go.name;
        gameObject.transform.GetChild(0).GetComponent<Text>().text = text;
        gameObject.transform.SetParent(canvas);
        gameObject.transform.localPosition = Vector3.zero;
        gameObject.transform.localScale = Vector3.one;
        Destroy(gameObject, 3);
    }

}
