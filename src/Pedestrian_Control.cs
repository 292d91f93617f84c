/*
 * Drives a crowd character that either wanders and steers on obstacle flags, or walks after a lead
 * Player_Control or EnemyAI_Control as a member of that leader's team. In Start, a character
 * tagged Player is parked under the Players group with its controller off, and it waits until the
 * player starts moving before it follows. Each LateUpdate moves it toward its lead or steers it,
 * then copies the lead's active head piece. When members of different teams touch, SetFollow moves
 * one member to the other leader, updates both leaders' takeCount and labels, and starts a
 * half-second cooldown. A neutral pedestrian always joins; otherwise team sizes decide which side
 * changes.
 */
using UnityEngine;

public class Pedestrian_Control : MonoBehaviour {

    public CharacterType characterType;
    public float moveSpeed = 3.0f;
    private float rotateSpeed= 100.0f, AngleView = 220;
    [HideInInspector]
    public Transform lead_Transform;
    private Vector3 central = Vector3.zero;
    /// <summary>
    /// Cooldown gate for conversions on hit. SetFollow clears it on the instance it runs on, and
    /// RecoverDelay sets it again 0.5 s later.
    /// </summary>
    private bool isDelay = true;//是否冷却
    /// <summary>
    /// Either 1 or 2, because Random.Range with int bounds excludes the max. The value 1 turns by
    /// positive yaw and 2 by negative yaw, both in AvoidObstacles and in IsWallRotate.
    /// </summary>
    int randomRotateNum;//碰撞随机转向
    /// <summary>
    /// Seconds, from 0.8 to 2.0, that the timed turn after a full collision lasts. It is drawn once
    /// in Awake, so each character keeps the same duration.
    /// </summary>
    float randomRotateNum2; //碰撞后随机转向的时间
    /// <summary>
    /// Index of the head child currently shown. LateUpdate compares its name with the leader's to
    /// skip the matching loop when nothing changed.
    /// </summary>
    int headIndex;
    public bool isDebug;                 //是否开启Debug
    public Transform character;
    public Transform head;
    public Transform players;
    [HideInInspector]
    public Animator atr;
    [HideInInspector]
    public Material pedestrianMaterial; //自身的材料
    private CharacterController characterController;
    [HideInInspector]
    public bool isRight, isLeft, isCollider;         //撞墙后调整行走方向
    public bool isRandomTimeRotate;                 //碰撞后是否随机
    /// <summary>
    /// True while a Player-tagged character waits for the player to start moving. While it is set,
    /// collisions convert no one and SetEndPositionMove does not follow the lead.
    /// </summary>
    bool isPlayerChlid;//是否为玩家小队
    void Awake() {
        // Renderer.material returns a per-renderer instance, so the tinting and retexturing below
        // affect only this character.
        pedestrianMaterial = character.GetComponent<SkinnedMeshRenderer>().material;
        characterType = CharacterType.PEDESTRIAN;
        pedestrianMaterial.color = new Color(1, 1, 1);
        atr = GetComponent<Animator>();
        characterController = GetComponent<CharacterController>();
        randomRotateNum = Random.Range(1, 3);
        randomRotateNum2 = Random.Range(0.8f, 2.0f);
    }

    void Start() {
        // Requires an active object named Followers with a child named Players.
        players = GameObject.Find("Followers").transform.Find("Players");
        PlayerChlid();
    }
  
    void LateUpdate() {
        SetEndPositionMove();
        IsWallRotate();
        // The waiting member is released once the player's moveSpeed is nonzero, which
        // Player_Control.PlayerPrepare causes by setting it to 6. The controller is re-enabled,
        // speed is raised and the flag is cleared, so following starts on the next frame.
        if (isPlayerChlid) {
            // Looks up the Player object by name on every frame while waiting.
            Player_Control player =GameObject.Find("Player").GetComponent<Player_Control>();
            // Textures are compared by name, so the player's texture is reassigned only when it
            // has changed.
            if (pedestrianMaterial.mainTexture.name!= player.playerMaterial.mainTexture.name) {
                pedestrianMaterial.mainTexture= player.playerMaterial.mainTexture;
            }
            if (player.moveSpeed!=0) {
                characterController.enabled= true;
                moveSpeed =6.0f;
                isPlayerChlid = false;
            }
        }
        if (isDebug) {
            Debug.Log("4444444444444");
        }
        // For a Player lead, the loop runs only when the shown head's name differs from the
        // leader's head child at its haedIndex.
        if (lead_Transform!=null&& lead_Transform.GetComponent<Player_Control>()!=null) {
            if (isDebug) {
                Debug.Log("555555555555");
            }
            Player_Control leadPlayer = lead_Transform.GetComponent<Player_Control>();
            if (!head.GetChild(headIndex).name.Equals(leadPlayer.head.GetChild(leadPlayer.haedIndex).name )) {
                if (isDebug) {
                    Debug.Log("kkkkkkkkkkk");
                }
                // Shows every child whose name equals the leader's head and hides the rest. If
                // several match, headIndex ends on the last one; if none match, all are hidden and
                // headIndex keeps its old value.
                for (int i = 0; i < head.childCount; i++) {
                    if (head.GetChild (i).name.Equals(leadPlayer.head.GetChild(leadPlayer.haedIndex).name)) {
                        head.GetChild(i).gameObject.SetActive(true);
                        headIndex = i;
                    }
                    else
                    {
                        head.GetChild(i).gameObject.SetActive(false);
                    }
                }
            }
        }
        // For an EnemyAI lead there is no name pre-check, so this loop runs on every frame.
        if (lead_Transform != null && lead_Transform.GetComponent<EnemyAI_Control>() != null) {
            EnemyAI_Control leadEnemy = lead_Transform.GetComponent<EnemyAI_Control>();
            for (int i = 0; i < head.childCount; i++) {
                if (head.GetChild(i).name.Equals(leadEnemy.head.GetChild(leadEnemy.headIndex).name)) {
                    head.GetChild(i).gameObject.SetActive(true);
                    headIndex = i;
                }
                else
                {
                    head.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
    }
    //玩家队伍化方法
    void PlayerChlid() {
        // Only Player-tagged characters become squad members at start. Any other character stays a
        // neutral wanderer until something converts it.
        if (transform.tag.Equals("Player")) {
            transform.SetParent(players);
            if (GameObject.Find("Player") != null) {
                // The count is 1 + childCount taken after SetParent, so it includes the leader and
                // this character. For example, a third member under Players shows 4.
                GameObject.Find("Player").GetComponent<Player_Control>().takeCountLabel.text = (1 + players.childCount).ToString();
            }
            characterType = CharacterType.PLAYER;
            Transform playerTransform = GameObject.Find("Player").transform;
            // Speed 0 and the disabled controller keep it in place until LateUpdate sees the
            // player moving.
            moveSpeed = 0;
            atr.SetInteger("PedestrianAtr", 1);
            lead_Transform = playerTransform;
            pedestrianMaterial.color = playerTransform.GetComponent<Player_Control>().playerMaterial.color;
            //设置头部状态
            Player_Control player_Control = GameObject.Find("Player").GetComponent<Player_Control>();
            if (player_Control != null) {
                for (int i = 0; i < head.childCount; i++) {
                    if (head.GetChild(i).name.Equals(player_Control.head.GetChild(player_Control.haedIndex).name)) {
                        head.GetChild(i).gameObject.SetActive(true);
                        headIndex = i;
                    }
                    else
                    {
                        head.GetChild(i).gameObject.SetActive(false);
                    }
                }
            }
            //禁用碰撞体
            characterController.enabled = false;


            isPlayerChlid = true;
            GoManager._instance.CerateCharacterEffect(transform);
        }
    }

    void OnControllerColliderHit(ControllerColliderHit o) {
        // A conversion needs a lead, no pending player-start wait, and an open isDelay cooldown.
        // Wanderers without a lead convert no one.
        if (lead_Transform != null&& !isPlayerChlid && isDelay)
        {
            // SetFollow puts each member on its lead's layer + 1, so members of the same team
            // share a layer and are skipped here.
            if (o.transform.GetComponent<Pedestrian_Control>() != null && o.gameObject.layer != this.gameObject.layer)
            { //进行转化
                // Leaders themselves, meaning an enabled Player_Control or EnemyAI_Control, are
                // left to their own scripts.
                if (o.transform.GetComponent<Player_Control>()!=null&&
                    o.transform.GetComponent<Player_Control>().enabled) {
                    return;
                }else if (o.transform.GetComponent<EnemyAI_Control>() != null &&
                    o.transform.GetComponent<EnemyAI_Control>().enabled)
                {
                    return;
                }



                // A neutral pedestrian always joins this character's lead, whatever the team
                // sizes.
                if (o.transform.GetComponent<Pedestrian_Control>().characterType == CharacterType.PEDESTRIAN) {
                    Pedestrian_Control pedestrian=o.transform.GetComponent<Pedestrian_Control>();
                    SetFollow(pedestrian, pedestrianMaterial, characterType, lead_Transform);
                    GoManager._instance.CerateCharacterEffect(o.transform);
                    // Sound and shake only when the converting team is the player's.
                    if (lead_Transform.tag.Equals("Player")) {
                        AudioManager._instance.InfectMusic_Play();
                        AudioManager._instance.Shake();
                    }
                    return;
                }
                // One side belongs to the player's team, so the player's takeCount is compared
                // with the enemy leader's.
                if (characterType == CharacterType.PLAYER||o.transform.tag.Equals("Player"))
                { //碰撞牙的队伍成员是玩家时候
                    if (transform.tag.Equals("Player"))
                    {//当该碰撞成员队伍角色为玩家时候
                        if (lead_Transform.GetComponent<Player_Control>() == null)
                        {
                            Debug.LogError("取得玩家路人父类脚本异常，为NULL");
                            return;
                        }
                        // Expects the other member's lead to carry EnemyAI_Control. If the enemy
                        // team is smaller, other.SetFollow runs on the other member, so its own
                        // head and cooldown change. For example, player 5 against enemy 3 converts
                        // the other member.
                        if (o.transform.GetComponent<Pedestrian_Control>().lead_Transform.GetComponent<EnemyAI_Control>().takeCount < lead_Transform.GetComponent<Player_Control>().takeCount)
                        {//父类玩家队伍最大
                            Pedestrian_Control other = o.transform.GetComponent<Pedestrian_Control>();
                            other.SetFollow(other, this.pedestrianMaterial, characterType, lead_Transform);
                            GoManager._instance.CerateCharacterEffect(o.transform);
                            if (lead_Transform.tag.Equals("Player"))
                            {
                                AudioManager._instance.InfectMusic_Play();
                                AudioManager._instance.Shake();
                            }
                            return;
                        }
                        else if (o.transform.GetComponent<Pedestrian_Control>().lead_Transform.GetComponent<EnemyAI_Control>().takeCount > lead_Transform.GetComponent<Player_Control>().takeCount)
                        {//碰撞玩家队伍最大
                            Pedestrian_Control selfControl = transform.GetComponent<Pedestrian_Control>();
                            Pedestrian_Control other = o.transform.GetComponent<Pedestrian_Control>();
                            selfControl.SetFollow(selfControl, other.pedestrianMaterial, other.characterType, other.lead_Transform);
                            GoManager._instance.CerateCharacterEffect(this.transform);
                            return;
                        }
                    }
                    else
                    {//当该碰撞成员队伍为AI角色时候，碰撞为玩家
                        if (lead_Transform.GetComponent<EnemyAI_Control>() == null)
                        {
                            Debug.LogError("取得路人父类脚本异常，为NULL");

                            return;
                        }
                        // This member is on an AI team and the other is on the player's team, so
                        // the player's takeCount is compared with this lead's.
                        if (o.transform.GetComponent<Pedestrian_Control>().lead_Transform.GetComponent<Player_Control>().takeCount < lead_Transform.GetComponent<EnemyAI_Control>().takeCount)
                        {//父类敌人父类队伍大
                            Pedestrian_Control other = o.transform.GetComponent<Pedestrian_Control>();
                            // Runs on this instance, so the head swap and cooldown apply here,
                            // while pControl receives the remaining fields.
                            SetFollow(other, pedestrianMaterial, characterType, lead_Transform);
                            GoManager._instance.CerateCharacterEffect(o.transform);
                            return;
                        }
                        else if (o.transform.GetComponent<Pedestrian_Control>().lead_Transform.GetComponent<Player_Control>().takeCount > lead_Transform.GetComponent<EnemyAI_Control>().takeCount)
                        {//碰撞玩家父类队伍大  
                            Pedestrian_Control selfControl = transform.GetComponent<Pedestrian_Control>();
                            Pedestrian_Control other = o.transform.GetComponent<Pedestrian_Control>();
                            selfControl.SetFollow(selfControl, other.pedestrianMaterial, other.characterType, other.lead_Transform);
                            GoManager._instance.CerateCharacterEffect(this.transform);
                            // SetFollow has just replaced lead_Transform, so this checks the new
                            // lead, which is the player's.
                            if (lead_Transform.tag.Equals("Player"))
                            {
                                AudioManager._instance.InfectMusic_Play();
                                AudioManager._instance.Shake();
                            }
                            return;
                        }
                    }
                }
                else
                {//碰撞牙的队伍成员是AI角色时候

                    // Both sides are on AI teams. Any exception while reading the leaders'
                    // components is caught and logged, and no conversion finishes.
                    try
                    {
                        Pedestrian_Control other = o.transform.GetComponent<Pedestrian_Control>();
                        Pedestrian_Control selfControl = transform.GetComponent<Pedestrian_Control>();
                        // A strictly smaller other team is taken. On a tie or when it is larger,
                        // this member switches to the other's lead; for example, 4 against 4 moves
                        // this member.
                        if (other.lead_Transform.GetComponent<EnemyAI_Control>().takeCount < lead_Transform.GetComponent<EnemyAI_Control>().takeCount)
                        {//父类AI队伍最大
                            this.SetFollow(other, pedestrianMaterial, characterType, lead_Transform);
                            GoManager._instance.CerateCharacterEffect(o.transform);
                            return;

                        }
                        else
                        {//碰撞某AI队伍最大
                            this.SetFollow(selfControl, other.pedestrianMaterial, other.characterType, other.lead_Transform);
                            GoManager._instance.CerateCharacterEffect(this.transform);
                            return;
                        }
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogError("组件获取异常:" + e.Message);
                    }
                }
            }
        }
    }
    void SetEndPositionMove() {
        if (lead_Transform != null && !isPlayerChlid)
        {
            // Stops within 1.5 units of the lead and otherwise walks at 6 per second. For example,
            // at 1.2 away the speed is 0; at 3 away the character moves about 0.1 per frame at 60
            // fps.
            if (Vector3.Distance(transform.position, lead_Transform.position) < 1.5f)
            {//当路人与父类Player的距离小于1.5的时候
                moveSpeed = 0.0f;

            }
            else
            {
                moveSpeed = 6.0f;
            }

            // LookAt faces the lead's position including its height, and the Move below walks
            // along that forward direction.
            transform.LookAt(lead_Transform.position);


        }
        else
        {//当前角色无父类Player或者父类AI
            // Characters with no lead, or still waiting for the player, steer by the obstacle
            // flags instead.
            AvoidObstacles();
        }
        //角色移动
        characterController.Move(transform.forward * Time.deltaTime * moveSpeed);
    }
    //碰撞设置跟随目标
    public void SetFollow(Pedestrian_Control pControl, Material pMaterial, CharacterType type, Transform lead)
    {
        // Moves pControl onto lead's team. The head children set in this method belong to the
        // instance it runs on. Layer, texture, animator state, type, lead, tag and parent go to
        // pControl.
        if (pControl.lead_Transform != null)
        {
            //此类为被谁转化，转化数量减少一个
            if (pControl.lead_Transform.GetComponent<Player_Control>() != null)
            {
                // pControl is still inside the old leader's childsStore, so the new count equals
                // the old takeCount minus one. For example, a leader with 4 followers and
                // takeCount 5 drops to 4.
                pControl.lead_Transform.GetComponent<Player_Control>().takeCount = 1 + pControl.lead_Transform.GetComponent<Player_Control>().childsStore.childCount - 1;
                pControl.lead_Transform.GetComponent<Player_Control>().takeCountLabel.text = pControl.lead_Transform.GetComponent<Player_Control>().takeCount.ToString();
            }
            else
            {
                // A lead without Player_Control is treated as having EnemyAI_Control.
                pControl.lead_Transform.GetComponent<EnemyAI_Control>().takeCount = 1 + pControl.lead_Transform.GetComponent<EnemyAI_Control>().childsStore.childCount - 1;
                pControl.lead_Transform.GetComponent<EnemyAI_Control>().takeCountLabel.text = pControl.lead_Transform.GetComponent<EnemyAI_Control>().takeCount.ToString();
            }

            //设置头部
            if (lead.GetComponent<Player_Control>() != null)
            {
                Player_Control leadPlayer = lead.GetComponent<Player_Control>();
                for (int i = 0; i < head.childCount; i++)
                {
                    if (head.GetChild(i).name.Equals(leadPlayer.head.GetChild(leadPlayer.haedIndex).name))
                    {
                        head.GetChild(i).gameObject.SetActive(true);
                        headIndex = i;
                    }
                    else
                    {
                        head.GetChild(i).gameObject.SetActive(false);
                    }
                }
            }
            else
            {//设置父类头
                EnemyAI_Control leadEnemy = lead.GetComponent<EnemyAI_Control>();
                for (int i = 0; i < head.childCount; i++)
                {
                    if (head.GetChild(i).name.Equals(leadEnemy.head.GetChild(leadEnemy.headIndex).name))
                    {
                        head.GetChild(i).gameObject.SetActive(true);
                        headIndex = i;
                    }
                    else
                    {
                        head.GetChild(i).gameObject.SetActive(false);
                    }
                }
            }


        }
        else//若该人物并没有跟随目标，那么为第一次跟随，初始化队列
        {
            if (lead.tag.Equals("Player"))
            {
                Player_Control player_Control = lead.GetComponent<Player_Control>();
                for (int i = 0; i < head.childCount; i++)
                {
                    if (head.GetChild(i).name.Equals(player_Control.head.GetChild(player_Control.haedIndex).name))
                    {
                        head.GetChild(i).gameObject.SetActive(true);
                        headIndex = i;
                    }
                    else
                    {
                        head.GetChild(i).gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                EnemyAI_Control enemyAI_Control = lead.GetComponent<EnemyAI_Control>();
                for (int i = 0; i < head.childCount; i++)
                {
                    if (head.GetChild(i).name.Equals(enemyAI_Control.head.GetChild(enemyAI_Control.headIndex).name))
                    {
                        head.GetChild(i).gameObject.SetActive(true);
                        headIndex = i;
                    }
                    else
                    {
                        head.GetChild(i).gameObject.SetActive(false);
                    }
                }
            }
        }
        // The team layer is one above the leader's. For example, a player on layer 10 gives
        // followers layer 11, and OnControllerColliderHit compares these layers to tell teams
        // apart.
        pControl.gameObject.layer = lead.gameObject.layer + 1;
        pControl.pedestrianMaterial.mainTexture = pMaterial.mainTexture;
        pControl.atr.SetInteger("PedestrianAtr", 1);//设置为集合状态
        pControl.characterType = type;
        pControl.lead_Transform = lead;
        pControl.tag = lead.tag;
        // This instance ignores conversions for 0.5 s; RecoverDelay reopens the gate.
        isDelay = false;
       
        Invoke("RecoverDelay", 0.5f);
        //设置目标的属性
        if (lead.tag.Equals("Player"))
        {
            // The member is reparented first and counted afterwards, so takeCount is the followers
            // plus the leader. For example, 3 children give 4.
            pControl.transform.SetParent(lead.GetComponent<Player_Control>().childsStore);
            lead.GetComponent<Player_Control>().takeCount = lead.GetComponent<Player_Control>().childsStore.childCount+1;
            lead.GetComponent<Player_Control>().takeCountLabel.text = lead.GetComponent<Player_Control>().takeCount.ToString();
        }
        else if (lead.GetComponent<EnemyAI_Control>() == null)
        {
            Debug.LogError("父类异常,没有合理的控制脚本!!");
        }
        else
        {
            pControl.transform.SetParent(lead.GetComponent<EnemyAI_Control>().childsStore);
            lead.GetComponent<EnemyAI_Control>().takeCount = lead.GetComponent<EnemyAI_Control>().childsStore.childCount + 1;
            lead.GetComponent<EnemyAI_Control>().takeCountLabel.text = lead.GetComponent<EnemyAI_Control>().takeCount.ToString();
        }
        GoManager._instance.TakeCountSort();

        //此类碰撞目标并添加目标，转化后数量
    }
    //延时冷却方法
    void RecoverDelay()
    {
        // Called by name through Invoke, so renaming this method silently stops the cooldown from
        // reopening.
        isDelay = true;
    }
    //设置自己的行走方向
    void AvoidObstacles()
    {
        // At rotateSpeed 100 this turns 100 degrees per second. Only right set gives positive yaw
        // (clockwise seen from above); only left set gives negative yaw.
        if (isRight && !isLeft && !isCollider)
        {
            transform.Rotate(new Vector3(0, 1, 0) * Time.deltaTime * rotateSpeed);

        }
        else if (isLeft && !isRight && !isCollider)
        {
            transform.Rotate(new Vector3(0, -1, 0) * Time.deltaTime * rotateSpeed);
        }
        else if (isLeft && isRight && !isCollider)
        {
            // Both sides are blocked, so the per-character randomRotateNum picks the direction.
            if (randomRotateNum == 1)
            {
                transform.Rotate(new Vector3(0, 1, 0) * Time.deltaTime * rotateSpeed);
            }
            else
            {
                transform.Rotate(new Vector3(0, -1, 0) * Time.deltaTime * rotateSpeed);
            }
        }
        else if (isLeft && isRight && isCollider)
        {
            isRandomTimeRotate = true;
            isLeft = false;
            isRight = false;
            isCollider = false;
            Invoke("RandomRotateTime", randomRotateNum2);
        }
    }
    /// <summary>
    /// Called by name from AvoidObstacles to end the timed turn.
    /// </summary>
    void RandomRotateTime() {
        isRandomTimeRotate = false;
    }
    //碰撞后的行进方向
    void IsWallRotate()
    {
        // Runs on every LateUpdate whether or not there is a lead, and adds to any turn made in
        // AvoidObstacles.
        if (isRandomTimeRotate)
        {
            if (randomRotateNum == 1)
            {
                transform.Rotate(new Vector3(0, 1, 0) * Time.deltaTime * rotateSpeed);
            }
            else
            {
                transform.Rotate(new Vector3(0, -1, 0) * Time.deltaTime * rotateSpeed);
            }

        }

    }
}
