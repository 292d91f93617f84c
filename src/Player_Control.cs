/*
 * Controls the player's character: it walks forward once the game has started, makes a building
 * between the camera and the player see-through, and converts the characters it bumps into. Start
 * sets layer 8 and points lead_Transform at this object, so converted followers are led by it.
 * PlayerStart schedules PlayerPrepare, whose moveSpeed of 6 releases the waiting Player-tagged
 * Pedestrian_Control squad members. When an equal or larger team takes a lone player, SetFollow
 * hands the object to its Pedestrian_Control, shows the game-over panel and disables this script.
 */
using UnityEngine;
using UnityEngine.UI;

public class Player_Control : MonoBehaviour {

    public CharacterType characterType;

    public GameObject joystick;    //虚拟摇杆

    private Transform rayPoint, rayGameObject;
    public Transform character;      //设置材料物件
    public Material doubleLucencyMaterial;
    [HideInInspector]
    public Transform lead_Transform;
	[HideInInspector]
	public string leadName;
    public Transform head;
    public Transform childsStore;        //子物件存储位置
    [HideInInspector]
    public float moveSpeed;
    [HideInInspector]
    public int colorIndex;
    /// <summary>
    /// Trimmed name of the building's own material, used to reload it from Resources when the
    /// see-through effect ends.
    /// </summary>
    string beforeMaterialName;
    public int haedIndex;
    [HideInInspector]
    public int takeCount =1, childLayer = 11;//当前父类的队伍成员数量
    /// <summary>
    /// SetFollow clears this flag, and from then on Conclude converts nothing.
    /// </summary>
    public bool isPlayerBeing = true;
    private Animator atr;
    [HideInInspector]
    public Material playerMaterial; //自身的材料
    private CharacterController characterController;
    public Text takeCountLabel,nameLabel;      //角色队伍存储文本

    public GameObject playerMsguUIPanel; //存储群发粉末UI
    public GameObject overPanel;
    public Text overMsgLabel;

    public GameObject playingPanel;

    void Awake() {
        playerMaterial = character.GetComponent<SkinnedMeshRenderer>().material;
    }

    void Start()
    {
        characterType = CharacterType.PLAYER;
        characterController = transform.GetComponent<CharacterController>();
        gameObject.layer = 8;
        rayPoint = transform.Find("RayPoint");
        atr = GetComponent<Animator>();
        nameLabel.text = AllManager.playerName.ToString();
        // Using itself as lead lets Conclude pass lead_Transform to SetFollow, so converted
        // followers walk toward this transform.
        lead_Transform = transform;

    }

    void Update() {
        Move();
        PerspectiveBuilding();
    }
    //移动方法
    void Move() {
       
        if (StartPanel._instance.isStartGame) {
            // moveSpeed stays 0 until PlayerPrepare, so nothing moves before then.
            characterController.Move(transform.forward * Time.deltaTime * moveSpeed);

        }
    }
    //设置建筑物透视功能
    void PerspectiveBuilding() {

        RaycastHit objRaycast;

        // The ray starts at rayPoint mirrored through the camera, which lies behind the camera,
        // and aims at rayPoint for up to 100 units. Only Build-tagged hits not named collider
        // count.
        if (Physics.Raycast(Camera.main.transform.position + (Camera.main.transform.position - rayPoint.position), rayPoint.position - Camera.main.transform.position, out objRaycast, 100) && objRaycast.transform.tag.Equals("Build") && !objRaycast.transform.name.Equals("collider"))
        {
            // A different building was hit, so the previous one is restored first and only one
            // building is swapped at a time.
            if (rayGameObject != null && rayGameObject != objRaycast.transform)
            {
                Material material = Resources.Load<Material>("Material/" + beforeMaterialName);
                rayGameObject.transform.GetComponent<MeshRenderer>().material = material;
                rayGameObject = null;
            }

            if (rayGameObject == null)
            {
                beforeMaterialName = objRaycast.transform.GetComponent<MeshRenderer>().material.name;
                int index = beforeMaterialName.IndexOf(' ', 0);
                // Unity names instanced materials with an " (Instance)" suffix. Keeping the text
                // before the first space turns "Brick (Instance)" into "Brick", which gives the
                // Resources path Material/Brick.
                beforeMaterialName = beforeMaterialName.Substring(0, index);
                objRaycast.transform.GetComponent<MeshRenderer>().material = doubleLucencyMaterial;
                rayGameObject = objRaycast.transform;
            }

        }
        else if (rayGameObject != null)
        {
            // No qualifying building is in view, so the saved material is put back.
            Material material = Resources.Load<Material>("Material/" + beforeMaterialName);
            rayGameObject.transform.GetComponent<MeshRenderer>().material = material;
            rayGameObject = null;
        }


        Debug.DrawLine(Camera.main.transform.position + (Camera.main.transform.position - rayPoint.position), rayPoint.position + (rayPoint.position - Camera.main.transform.position), Color.red);
    }
    //碰撞转化公共方法
    void Conclude(Transform o) {
        // Once the player has been converted, this method converts nothing.
        if (isPlayerBeing) {
            if (o.transform.GetComponent<Pedestrian_Control>() != null)
            {
                // Only non-leader characters are handled here; an enabled enemy leader is handled
                // by the branch below.
                if ((o.transform.GetComponent<Player_Control>() == null ||
                    !o.transform.GetComponent<Player_Control>().enabled) &&
                    (o.transform.GetComponent<EnemyAI_Control>() == null ||
                    !o.transform.GetComponent<EnemyAI_Control>().enabled))
                {
                    if (o.GetComponent<Pedestrian_Control>().characterType == CharacterType.PEDESTRIAN)
                    {
                        AudioManager._instance.InfectMusic_Play();
                        AudioManager._instance.Shake();
                        Pedestrian_Control pedestrian = o.transform.GetComponent<Pedestrian_Control>();
                        pedestrian.SetFollow(pedestrian, playerMaterial, characterType, lead_Transform);
                        GoManager._instance.CerateCharacterEffect(o.transform);
                    }
                    else
                    {//当碰撞的目标为AI
                        AudioManager._instance.InfectMusic_Play();
                        AudioManager._instance.Shake();
                        Pedestrian_Control pedestrian = o.transform.GetComponent<Pedestrian_Control>();
						if (pedestrian.lead_Transform.GetComponent<EnemyAI_Control>() == null) {
							return;
						}
                        EnemyAI_Control en = pedestrian.lead_Transform.GetComponent<EnemyAI_Control>();         //碰撞路人的父类
                        // A strictly smaller enemy team loses the member; for example, 2 against 5
                        // converts it. Otherwise the player is taken only while alone with
                        // takeCount 1, and an equal or larger enemy facing a bigger player team
                        // changes nothing.
                        if (en.takeCount < takeCount)
                        {//父类玩家势力大于碰撞路人势力
                            pedestrian.SetFollow(pedestrian, this.playerMaterial, this.characterType, lead_Transform);
                            GoManager._instance.CerateCharacterEffect(o.transform);
                        }
                        else
                        {//当碰撞路人的父类势力大于玩家势力

                            if (takeCount <= 1)
                            {
                                //玩家转化碰撞路人的父类
                                Player_Control person = transform.GetComponent<Player_Control>();
                                this.SetFollow(person, en.EnemyMaterial, en.characterType, en.transform);
                            }

                        }
                    }
                    return;
                }
            }
            //碰撞上AI
            if (o.transform.GetComponent<EnemyAI_Control>() != null&&o.transform.GetComponent<EnemyAI_Control>().enabled)
            {
                EnemyAI_Control en = o.transform.GetComponent<EnemyAI_Control>();
                // An enabled enemy leader is taken only when it is alone and the player's team is
                // bigger, for example enemy 1 against player 2.
                if (en.takeCount < takeCount && en.takeCount == 1)
                {
                    en.SetFollow(en, playerMaterial, characterType, lead_Transform);
                    GoManager._instance.CerateCharacterEffect(o.transform);
                }
            }
        }
    }
    void OnControllerColliderHit(ControllerColliderHit o) {
        Conclude(o.transform);
    }

    //玩家设置角色跟随目标
    public void SetFollow(Player_Control playerCs, Material pMaterial, CharacterType type, Transform lead)
    {
        // Keeps the old lead, which is this object itself unless it was changed, so the
        // Pedestrian_Control handoff below can recount it.
        Transform  leadTransform=playerCs.lead_Transform;
        GameObject childgo = head.GetChild(0).gameObject;
        // Destroy takes effect at the end of the frame; it removes the first head child of the
        // instance this runs on.
        Destroy(childgo);
        playerCs.gameObject.layer = lead.gameObject.layer + 1;
        playerCs.playerMaterial.color = pMaterial.color;
        playerCs.characterType = type;
        playerCs.lead_Transform = lead;
        playerCs.tag = lead.tag;
        playerCs.playerMsguUIPanel.gameObject.SetActive(false);
        if (lead.GetComponent<EnemyAI_Control>() == null)
        {
            Debug.LogError("父类异常,没有合理的控制脚本!!");
        }
        else
        {
            // Immediate +1 for the label. Pedestrian_Control.SetFollow below counts again from
            // childsStore when the lead is not tagged Player.
            lead.GetComponent<EnemyAI_Control>().takeCount = lead.GetComponent<EnemyAI_Control>().takeCount + 1;
            lead.GetComponent<EnemyAI_Control>().takeCountLabel.text = lead.GetComponent<EnemyAI_Control>().takeCount.ToString();
        }
        if (lead.GetComponent<EnemyAI_Control>() != null)
        {
            leadName = lead.GetComponent<EnemyAI_Control>().enemyName;
        }
        // The game-over text is shown only if UIManager has not flagged a time-out.
        if (!UIManager._instance.isTimeOut) {
            overMsgLabel.text = "你被“" + leadName + "”除草了";
            overPanel.SetActive(true);
        }
        
        GoManager._instance.TakeCountSort();
        Pedestrian_Control pedestrianControl = playerCs.GetComponent<Pedestrian_Control>();
        // Pedestrian_Control takes over here. With the old lead restored, its SetFollow recounts
        // that lead's takeCount, copies head, layer and texture, and reparents the object under
        // the enemy.
        pedestrianControl.enabled = true;
        pedestrianControl.lead_Transform = leadTransform;
        pedestrianControl.SetFollow(pedestrianControl,pMaterial,type,lead);
        isPlayerBeing = false;
        // Disabling this script stops Update, so the player no longer moves on its own or makes
        // buildings see-through.
        playerCs.enabled = false;
        //此类碰撞目标并添加目标，转化后数量
    }

    void PlayerPrepare()
    {
        atr.SetInteger("PlayerAtr",1);
        // With layer 10, characters converted afterwards land on layer 11, which matches the
        // childLayer default.
        gameObject.layer = 10;
        playingPanel.SetActive(true);
        // Activates every inactive entry in GoManager's playerList.
        for (int i = 0; i < GoManager._instance.playerList.Count; i++) {
            if (!GoManager._instance.playerList[i].gameObject.activeInHierarchy)
            {
                GoManager._instance.playerList[i].gameObject.SetActive(true);
            }
        }
       
        moveSpeed = 6;
    }

    public void PlayerStart() {
        // PlayerPrepare runs 0.6 s later; it is invoked by name, so renaming it breaks the call.
        Invoke("PlayerPrepare",0.6f);
    }

}
