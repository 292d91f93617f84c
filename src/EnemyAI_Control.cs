/*
 * Runs a rival leader that moves with AIPath and Seeker components and recruits characters its
 * CharacterController bumps into. Start gives it a random soldier texture, caches components and
 * makes it its own leader. Each hit goes to Conclude, which compares takeCount follower counts to
 * decide who joins whom. Joining goes through SetFollow, which hands the body to its
 * Pedestrian_Control, raises the new leader's count, asks GoManager to re-sort and disables this
 * controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyAI_Control : MonoBehaviour {

    public CharacterType characterType;
    [HideInInspector]
    public Transform lead_Transform;
    public Transform character;
    public Transform head;
    [HideInInspector]
    public Transform canvas;
    private Player_Control playerCs;
    [HideInInspector]
    public Transform childsStore;
    public Text takeCountLabel;
    public Text nameLabel;
    [HideInInspector]
    public int childLayer;
    [HideInInspector]
    public string enemyName;
    [HideInInspector]
    public int headIndex;
    [HideInInspector]
    public Animator atr;
    [HideInInspector]
    public Material EnemyMaterial;
    [HideInInspector]
    public AIPath aiPath;
    [HideInInspector]
    public Seeker seeker;
    private CharacterController characterController;

    /// <summary>
    /// Walk speed; SetEndPositionMove switches it between 0 and 6.
    /// </summary>
    private float moveSpeed = 6f;
    [HideInInspector]
    public int takeCount = 1;
    [HideInInspector]
    public bool isEnemyBeing = true;//当前Enemy控制器是否可以参与碰撞

    private void Start() {
        float R = UnityEngine.Random.Range(0f, 1f);
        float G = UnityEngine.Random.Range(0f, 1f);
        float B = UnityEngine.Random.Range(0f, 1f);
        EnemyMaterial = character.GetComponent<SkinnedMeshRenderer>().material;
        // Integer Range excludes the upper bound, so m is 1 to 8, loading Texture/Soldier01 to
        // Texture/Soldier08.
        int m = UnityEngine.Random.Range(1, 9);
        EnemyMaterial.mainTexture = Resources.Load<Texture>("Texture/Soldier0" + m);
        playerCs = GameObject.Find("Player").GetComponent<Player_Control>();
        canvas = transform.Find("Canvas");
        atr = GetComponent<Animator>();
        atr.SetInteger("PedestrianAtr", 1);
        aiPath = GetComponent<AIPath>();
        aiPath.speed = moveSpeed;
        seeker = GetComponent<Seeker>();
        characterController = GetComponent<CharacterController>();
        // A leader leads itself; SetEndPositionMove only moves the body when the lead is another
        // transform.
        lead_Transform = transform;
        nameLabel.text = enemyName;
    }
    private void Update() {
        SetEndPositionMove();
        if (playerCs!=null&&Vector3.Distance(transform.position,playerCs.transform.position)<20f) {
            canvas.LookAt(Camera_Manager._instance.transform);
        }
    }

    private void OnControllerColliderHit(ControllerColliderHit o) {
        Conclude(o);
    }
    /// <summary>
    /// 碰撞判定
    /// </summary>
    private void Conclude(ControllerColliderHit o) {
        if (isEnemyBeing) {
            // First branch: a body with a Pedestrian_Control and no enabled Player_Control or
            // EnemyAI_Control, i.e. a neutral pedestrian or another leader's follower.
            if (o.transform.GetComponent<Pedestrian_Control>() != null && (o.transform.GetComponent<Player_Control>() == null || o.transform.GetComponent<Player_Control>().enabled == false) && (o.transform.GetComponent<EnemyAI_Control>() == null || o.transform.GetComponent<EnemyAI_Control>().enabled == false)) {
                // lead_Transform is still this transform while the enemy leads, so the pedestrian
                // joins it.
                if (o.transform.GetComponent<Pedestrian_Control>().characterType == CharacterType.PEDESTRIAN) {
                    Pedestrian_Control cs = o.transform.GetComponent<Pedestrian_Control>();
                    cs.SetFollow(cs, EnemyMaterial, characterType, lead_Transform);
                    GoManager._instance.CerateCharacterEffect(o.transform);
                } else if (o.transform.tag.Equals("Player")) {
                    // Against a player's follower, a smaller player count lets this enemy take the
                    // follower; a larger one makes an enemy with at most 1 join the player, e.g. 3
                    // versus 1. Ties change nothing.
                    if (o.transform.GetComponent<Pedestrian_Control>().lead_Transform.GetComponent<Player_Control>().takeCount < takeCount) {
                        Pedestrian_Control cs = o.transform.GetComponent<Pedestrian_Control>();
                        cs.SetFollow(cs, EnemyMaterial, characterType, transform);
                        GoManager._instance.CerateCharacterEffect(o.transform);
                    } else if (o.transform.GetComponent<Pedestrian_Control>().lead_Transform.GetComponent<Player_Control>().takeCount > takeCount && takeCount <= 1) {
                        EnemyAI_Control cs = transform.GetComponent<EnemyAI_Control>();
                        Pedestrian_Control pd = o.transform.GetComponent<Pedestrian_Control>();
                        SetFollow(cs, pd.pedestrianMaterial, pd.characterType, pd.lead_Transform);
                        GoManager._instance.CerateCharacterEffect(transform);
                    }
                } else if (o.transform.tag.Equals("Enemy")) {
                    if (o.transform.GetComponent<Pedestrian_Control>().lead_Transform != transform) {
                        if (o.transform.GetComponent<Pedestrian_Control>().lead_Transform.GetComponent<EnemyAI_Control>().takeCount < takeCount) {
                            Pedestrian_Control cs = o.transform.GetComponent<Pedestrian_Control>();
                            cs.SetFollow(cs, EnemyMaterial, characterType, transform);
                            GoManager._instance.CerateCharacterEffect(o.transform);
                        } else if (takeCount <= 1) {
                            EnemyAI_Control cs = transform.GetComponent<EnemyAI_Control>();
                            Pedestrian_Control pd = o.transform.GetComponent<Pedestrian_Control>();
                            SetFollow(cs, pd.pedestrianMaterial, pd.characterType, pd.lead_Transform);
                            GoManager._instance.CerateCharacterEffect(transform);
                        }
                    }
                }
            } else if (o.transform.GetComponent<EnemyAI_Control>() != null && o.transform != transform && o.transform.GetComponent<EnemyAI_Control>().enabled) {
                EnemyAI_Control cs = o.transform.GetComponent<EnemyAI_Control>();
                if (cs.takeCount < takeCount && cs.takeCount <= 1) {
                    cs.SetFollow(cs, EnemyMaterial, characterType, transform);
                    GoManager._instance.CerateCharacterEffect(o.transform);
                }
            } else if (o.transform.GetComponent<Player_Control>() != null && o.transform.GetComponent<Player_Control>().enabled) {
                Player_Control cs = o.transform.GetComponent<Player_Control>();
                if (cs.takeCount < takeCount && cs.takeCount <= 1) {
                    cs.SetFollow(cs, EnemyMaterial, characterType, transform);
                    GoManager._instance.CerateCharacterEffect(o.transform);
                }
            }
        }
    }
    /// <summary>
    /// 去往目的地
    /// </summary>
    private void SetEndPositionMove () {
        // Only a controller led by another transform moves; the leader's y is swapped for our own
        // so the body turns level, and speed drops to 0 within 1.5 units.
        if (lead_Transform!=transform) {
            float dis = Vector3.Distance(transform.position,lead_Transform.position);
            if (dis < 1.5f) {
                moveSpeed = 0;
            } else
                moveSpeed = 6;
            transform.LookAt(new Vector3(lead_Transform.position.x,transform.position.y,lead_Transform.position.z));
            characterController.Move(transform.forward*Time.deltaTime*moveSpeed);
        }
    }

    public void SetFollow(EnemyAI_Control enemyCs, Material eMaterial,CharacterType type,Transform lead) {
        // Saved before being overwritten and handed to Pedestrian_Control before its own SetFollow
        // runs.
        Transform oldLead = enemyCs.lead_Transform;
        // Taking the leader's tag makes later tag checks in Conclude count this body on that side;
        // its layer becomes one above the leader's.
        enemyCs.gameObject.layer = lead.gameObject.layer + 1;
        enemyCs.characterType = type;
        enemyCs.lead_Transform = lead;
        enemyCs.tag = lead.tag;
        enemyCs.canvas.gameObject.SetActive(false);
        // A lead not tagged Player must carry an EnemyAI_Control, otherwise only an error is
        // logged and no count changes.
        if (lead.tag.Equals("Player")) {
            lead.GetComponent<Player_Control>().takeCount++;
            lead.GetComponent<Player_Control>().takeCountLabel.text = lead.GetComponent<Player_Control>().takeCount.ToString();
        }else if (lead.GetComponent<EnemyAI_Control>()==null) {
            Debug.LogError("父类异常,没有合理的控制脚本!!");
        }else {
            lead.GetComponent<EnemyAI_Control>().takeCount++;
            lead.GetComponent<EnemyAI_Control>().takeCountLabel.text = lead.GetComponent<EnemyAI_Control>().takeCount.ToString();
        }
        // These remove the pathfinding components of the instance the method runs on; each call in
        // this class invokes it on enemyCs itself.
        Destroy(aiPath);
        Destroy(seeker);
        GoManager._instance.TakeCountSort();
        Pedestrian_Control pedestrian_Control = enemyCs.transform.GetComponent<Pedestrian_Control>();
        pedestrian_Control.enabled = true;
        pedestrian_Control.lead_Transform = oldLead;
        pedestrian_Control.SetFollow(pedestrian_Control,eMaterial,type,lead);
        // isEnemyBeing keeps Conclude idle even if collision callbacks still reach the disabled
        // script, and disabling stops Update.
        enemyCs.isEnemyBeing = false;
        enemyCs.enabled = false;//自己禁用
    }
}
