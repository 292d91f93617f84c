/*
 * Start menu that takes the player's name, cycles body textures or hats, and starts a round by
 * showing the timer, starting the player and hiding itself. The button start checks the hat lock
 * and a name of at most 8 characters and saves through GoManager. A PlayerPrefs key StartGame set
 * to AtOnce instead starts on the next Update, skipping checks and saves. The arrow buttons change
 * colour when colorTogglel is on and hats otherwise, wrapping at both ends.
 */
using UnityEngine;
using UnityEngine.UI;
public class StartPanel : MonoBehaviour {
   public  static StartPanel _instance;
    public GameObject settingPanel;

    public Transform player;


    private Player_Control playerCs;
    public InputField nameInputFile;

    public  GameObject AdButton;
    public GameObject toggles;
    public GameObject stimulateUIs;
    [HideInInspector]
    public bool isStartGame;

    public Text topScoreLabel;
    //select role
    public Toggle colorTogglel;
    public Toggle capToggle;
    public Image lockimg;
    public Button ulockButton;
    /// <summary>
    /// Selected hat index, 0 to 15, stepped by the arrow buttons and copied to
    /// AllManager.selectCapNum on start.
    /// </summary>
    private int playerCapNum = 1;




    private void Awake()
    {
        _instance = this;
    }
    void Start()
    {


        nameInputFile.text = AllManager.playerName + string.Empty;
        playerCs = player.GetComponent<Player_Control>();

        topScoreLabel.text = AllManager.topScore + string.Empty;
    }

    private void Update()
    {
        // Polled every frame; deleting the key after use makes the immediate start happen once per
        // setting.
        if (PlayerPrefs.GetString("StartGame") == "AtOnce") {
            StartGameAtOnce();
            PlayerPrefs.DeleteKey("StartGame");
        }
    }

    public void OnSettingButton()
    {

        ADManager._instance.showInsert();
        AudioManager._instance.ButtonAudio_Play();
        settingPanel.SetActive(true);
    }
  

    public void OnStartGameButton()
    {

        AudioManager._instance.ButtonAudio_Play();

        // A locked hat that is currently shown blocks the start.
        if (lockimg.gameObject.activeInHierarchy == true) {
          
            GoManager._instance.ShowHnit("该道具还未解锁！");
            return; 
        }
        // An empty name falls back to a default; names over 8 characters are rejected with a hint
        // and nothing is saved.
        if (nameInputFile.text.Equals(string.Empty))
        {
            AllManager.playerName = "我";
        }
        else
        {
            if (nameInputFile.text.Length > 8)
            {
                GoManager._instance.ShowHnit("名字过长！");
                return;
            }
            AllManager.playerName = nameInputFile.text;
        }
        GoManager._instance.SaveJson();



        isStartGame = true;
        AllManager.isGetCap = true;
        AllManager.selectCapNum = playerCapNum;

        UIManager._instance.timer.SetActive(true);

        UIManager._instance.StartTimer();
       
        playerCs.nameLabel.text = AllManager.playerName + string.Empty;
        player.GetComponent<Player_Control>().PlayerStart();
        this.gameObject.SetActive(false);
        GoManager._instance.SaveJson();


    }
    /// <summary>
    /// Starts without name or lock checks and without saving, and also calls AddPedestrianCall with
    /// an empty string.
    /// </summary>
    void StartGameAtOnce() {

        GoManager._instance.AddPedestrianCall(string.Empty);
        isStartGame = true;
        UIManager._instance.timer.SetActive(true);

        UIManager._instance.StartTimer();
        player.GetComponent<Player_Control>().PlayerStart();
        this.gameObject.SetActive(false);

    }


  

    /// <summary>
    /// 换帽子，index为帽子在player身上帽子数组的下标
    /// </summary>
    /// <param name="index"></param>
    void SwitchTheHat(int index)
    {
        // Activates only the head child at index and hides the rest; an index past the child count
        // leaves them all hidden.
        if (playerCs.head.childCount > 0)
        {
            for (int i = 0; i < playerCs.head.childCount; i += 1)
            {
                if (i == index)
                {
                    playerCs.head.GetChild(i).gameObject.SetActive(true);
                }
                else
                {
                    playerCs.head.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
        // capLockList needs an entry for each index 0 to 15; an unlocked hat becomes the player's,
        // while a locked one is stored in GoManager.unlockingCapNum and shows the lock image and
        // unlock button.
        if (!AllManager.capLockList[index])
        {
            lockimg.gameObject.SetActive(false);
            ulockButton.gameObject.SetActive(false);
            playerCs.haedIndex = index;
        }
        else {
            GoManager._instance.unlockingCapNum = index;
            lockimg.gameObject.SetActive(true);
            ulockButton.gameObject.SetActive(true);
        }



    }
    public void OnLeftSelectColorButton()
    {

        AudioManager._instance.ButtonAudio_Play();
        if (colorTogglel.isOn)
        {
            // Colour indices wrap between 1 and colorArr.Length - 1, never 0; e.g. with 5 entries,
            // left from 1 goes to 4.
            if (playerCs.colorIndex == 1)
            {
                playerCs.colorIndex = AllManager.colorArr.Length - 1;
            }
            else
            {
                playerCs.colorIndex = playerCs.colorIndex - 1;
            }
            // The path is Soldier0 plus the index, so index 3 loads Texture/Soldier03 from
            // Resources.
            playerCs.playerMaterial.mainTexture = Resources.Load<Texture>("Texture/Soldier0" + playerCs.colorIndex);

            return;
        }
        if (playerCapNum == 0)
        {

            // Stepping left from 0 wraps to the last hat, 15.
            playerCapNum = 15;

        }
        else
        {
            playerCapNum = playerCapNum - 1;
        }
        SwitchTheHat(playerCapNum);


    }
    public void OnRightSelectColorButton()
    {
        AudioManager._instance.ButtonAudio_Play();
        if (colorTogglel.isOn)
        {
            if (playerCs.colorIndex == AllManager.colorArr.Length - 1)
            {
                playerCs.colorIndex = 1;
            }
            else
            {
                playerCs.colorIndex = playerCs.colorIndex + 1;
            }
            playerCs.playerMaterial.mainTexture = Resources.Load<Texture>("Texture/Soldier0" + playerCs.colorIndex);
            Debug.Log("Texture/Soldier0" + playerCs.colorIndex);

            return;
        }

        if (playerCapNum == 15)
        {

            playerCapNum = 0;
        }
        else
        {
            playerCapNum = playerCapNum + 1;
        }
        SwitchTheHat(playerCapNum);
    }



    public void ShowAdButton() {
        // The stimulate UI is shown only when adNum is 2 or 3.
        if (AllManager.adNum==2|| AllManager.adNum == 3) {
            stimulateUIs.SetActive(true);
        }else
            stimulateUIs.SetActive(false);
    }

}
