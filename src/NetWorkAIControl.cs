/*
 * Runs a networked animal AI whose decisions are made only on the Photon master client. There
 * Update calls AILogic, a state machine that moves a private waypoint around the spawn point for
 * Patrol and Flee and chases and strikes players in Rush and Attack. It hands the current goal to
 * NetWorkAISeeker through the seeker's target field. Other clients copy mState from
 * NetWorkAIProperty and replay StateChange on each transition, so speed, animation and sound
 * follow. AIDamaged reports hits through an RPC, and OnBossBeDamaged passes those that carry this
 * AI's view ID to decreaseBlood, which may start a chase, a flight or death.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof(NetWorkAISeeker))]
[RequireComponent (typeof(CharacterController))]
[RequireComponent (typeof(NetWorkAIProperty))]

public class NetWorkAIControl : MonoBehaviour {

    /// <summary>
    /// Holds the current goal object in its target field; AILogic drops back to Idle whenever that
    /// field is null during Rush or Attack.
    /// </summary>
    NetWorkAISeeker mAISeeker;
    NetWorkAIProperty mAIProperty;

    UnityEngine.NavMeshAgent mNavMeshAgent;
    PhotonView mPhotonView;//AI的pv
    CharacterController controller;
    /// <summary>
    /// Spawn position captured in Start; SetTarget places every random waypoint around it, not
    /// around the current position.
    /// </summary>
    Vector3 initPos;//起始位置
    /// <summary>
    /// NavMeshAgent speed at Start; Idle and Patrol restore it, and SpeedChange multiplies it.
    /// </summary>
    float initSpeed;//起始速度

    /// <summary>
    /// Seconds spent in Idle; after IdleCheckTime AILogic picks a patrol waypoint and resets it.
    /// </summary>
    float checkTimer = 0;

    public AIState mState = AIState.Idle;
    public AIType mType = AIType.Passive;

    bool bDead = false;

    /// <summary>
    /// Empty GameObject created in Start and reused as the waypoint for Patrol and Flee; SetTarget
    /// only moves it.
    /// </summary>
    GameObject target;
    public float Patrol_radius = 10;
    public float Flee_radius = 40;
    public float Attack_radius = 30;
    //attack
    float attackTimer = 0;
    public GameObject AIBullet;
    public Transform FirePoint;

    
    public Animator mAnimator;
    /// <summary>
    /// Last state this client applied through StateChange off the master, so a state received from
    /// the network triggers its animation and sound once per change.
    /// </summary>
    AIState preState = AIState.Idle;
    SkinnedMeshRenderer skinMeshRender;
    /// <summary>
    /// Material instance from the skinned mesh renderer, tinted red for 0.1 s by SkinRed on each
    /// hit.
    /// </summary>
    Material mat;

    //音效
    public AudioClip mclip_Patrol;
    public AudioClip mclip_Flee;
    public AudioClip mclip_Attack;
    UnityEngine.AudioSource mAudioSource;
    float IdleCheckTime = 4;
    /// <summary>
    /// Seconds between swings in AttackLogic.
    /// </summary>
    float attackRate = 1.5f;
    float deadTime = 0;
	// Use this for initialization
	void Start () {
		// Init has to run first, because it fetches mNavMeshAgent (whose speed is read below) and
		// mAISeeker.
		Init ();

        // The waypoint starts on the AI itself, so assigning it gives the seeker a goal at the
        // AI's own position.
        target = new GameObject();
        target.name = gameObject.name + "_Target";
        target.transform.position = transform.position;
        mAISeeker.target = target;
        initPos = transform.position;
        initSpeed = mNavMeshAgent.speed;
        gameObject.tag = "AI";
        skinMeshRender = GetComponentInChildren(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
        mat = skinMeshRender.material;
        mAudioSource = GetComponent<AudioSource>();
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (mState == AIState.Dead)
        {
            return;
        }
        if (PhotonNetwork.isMasterClient)
        {
            //如果是MasterClient，做AI逻辑
            AILogic();
            if (mState == AIState.Attack)
            {
                if (mAISeeker.target != null)
                {
                    // Only the master turns the AI toward its target, covering 5 * deltaTime of
                    // the rotation per frame; other clients take rotation from NetWorkAIProperty.
                    Quaternion rotation = Quaternion.LookRotation(mAISeeker.target.transform.position - transform.position, Vector3.up);
                    transform.rotation = Quaternion.Lerp(transform.rotation, rotation, 5 * Time.deltaTime);
                }
            }
        }
        else
        {
            //如果是Slave Client，根据mState的转变执行对应动作
            StateChangeForNormalClint();
            if (mState == AIState.Attack)
            {
                AttackLogic();
            }
        }
        
        
	}

    void Init()
    {
        mAISeeker = GetComponent<NetWorkAISeeker>();
        mAIProperty = GetComponent<NetWorkAIProperty>();
        mNavMeshAgent = GetComponent<UnityEngine.NavMeshAgent>();
        mPhotonView = GetComponent<PhotonView>();
        controller = GetComponent<CharacterController>();
        mAnimator = GetComponentInChildren(typeof(Animator)) as Animator;

        // The object name picks the settings: Pig gets 120 blood, Chicken 60, Wolf 100 and the
        // Active type. Any other name stays Passive with the property's current blood.
        string objName = gameObject.name;
        //不同AI对属性的各自设置
        if (objName.Contains("Pig"))
        {
            //Pig
            mAIProperty.mBlood = 120;
            mclip_Patrol = Resources.Load("Audios/Pig_Sound") as AudioClip;
            mclip_Flee = Resources.Load("Audios/Pig_Sound2") as AudioClip;
        }
        else if (objName.Contains("Chicken"))
        {
            //Chicken
            mAIProperty.mBlood = 60;
            mclip_Patrol = Resources.Load("Audios/Hem_Sound") as AudioClip;
            mclip_Flee = Resources.Load("Audios/Hem_Sound2") as AudioClip;
        }
        else if (objName.Contains("Wolf"))
        {
            //Wolf
            mType = AIType.Active;
            mAIProperty.mBlood = 100;
            mclip_Patrol = Resources.Load("Audios/Wolf_Sound") as AudioClip;
            mclip_Attack = Resources.Load("Audios/Wolf_Attack") as AudioClip;
        }

        #region 设置主动AI的攻击半径
        // Only Active AIs get this trigger sphere of Attack_radius, which lets OnTriggerEnter
        // start a chase when a player comes within range. mType has to be set above before this
        // check.
        if (mType == AIType.Active)
        {
            SphereCollider sc = gameObject.AddComponent<SphereCollider>();
            sc.radius = Attack_radius;
            sc.isTrigger = true;
        } 
        #endregion
    }

    /// <summary>
    /// 对NetWorkAI的逻辑控制，只有MasterClient会执行
    /// </summary>
    void AILogic()
    {
        if ((mState == AIState.Rush || mState == AIState.Attack) && mAISeeker.target == null)
        {
            // The chased player is gone (it left the room, say): back to idle.
            StateChange(AIState.Idle);
        }
       // The null-target check above has already switched to Idle, so the Rush and Attack branches
       // below always have a target.
       if (mState == AIState.Idle)
        {
            //踱步
            checkTimer += Time.deltaTime;
            if (checkTimer > IdleCheckTime)
            {
                checkTimer = 0;
                int type = Random.Range(0, 1);
                if (type == 0)
                {
                    //设置巡逻
                    SetTarget(Patrol_radius);
                    StateChange(AIState.Patrol);
                    // A stopping distance of 0 lets remainingDistance reach the 0.5 threshold that
                    // ends Patrol.
                    mNavMeshAgent.stoppingDistance = 0;
                }
            }
        }
        else if (mState == AIState.Patrol)
        {
            #region 巡逻中
            // Coming within 0.5 of the waypoint ends the walk, and clearing target leaves the
            // seeker without a goal until the next patrol.
            if (mNavMeshAgent.remainingDistance <= 0.5f)
            {
                StateChange(AIState.Idle);
                mAISeeker.target = null;
                mNavMeshAgent.stoppingDistance = 0; 
            } 
            #endregion
        }
        else if (mState == AIState.Flee)
        {
            #region 逃跑中
            if (mNavMeshAgent.remainingDistance <= 0.5f)
            {
                StateChange(AIState.Idle);
                mAISeeker.target = null;
                mNavMeshAgent.stoppingDistance = 0;
            } 
            #endregion
        }
        else if (mState == AIState.Rush)
        {
            #region 冲刺中
            // Within 5 units of the player the chase becomes an attack, and a stopping distance of
            // 5 halts the agent at about that range.
            if (Vector3.Distance(transform.position, mAISeeker.target.transform.position) < 5)
            {
                StateChange(AIState.Attack);
                mNavMeshAgent.stoppingDistance = 5f;
                mAnimator.SetFloat("speed", 0f);
            } 
            #endregion
        }
        else if (mState == AIState.Attack)
        {
            #region 攻击中
            AttackLogic();

            // Both distance checks run in turn. At 7 units the AI returns to Rush. At 20 it first
            // enters Rush (3.5 times speed), then Flee overrides it with 5 times speed and a new
            // waypoint up to Flee_radius from spawn.
            if (Vector3.Distance(transform.position, mAISeeker.target.transform.position) > 5)
            {
                StateChange(AIState.Rush);
            }
            if (Vector3.Distance(transform.position, mAISeeker.target.transform.position) > 18)
            {
                StateChange(AIState.Flee);
                SetTarget(Flee_radius);
            }
            #endregion
        }
    }

    /// <summary>
    /// 通过半径设置target[随机位置]
    /// </summary>
    void SetTarget(float radius)
    {
        // Takes a point in the unit disc and scales it by r in [radius/2, radius]; the disc point
        // can be shorter than 1, so the waypoint lies anywhere up to radius from initPos. Example:
        // radius 10, v2 (0.6, 0.8) and r 7 give an offset of (4.2, 0, 5.6), 7 units away.
        Vector2 v2 = Random.insideUnitCircle;
        float r = Random.Range(radius * 0.5f, radius);
        Vector3 wayPos = initPos + new Vector3(v2.x * r, 0, v2.y * r);
        target.transform.position = wayPos;
        mAISeeker.target = target;
    }

    
    /// <summary>
    /// Sets mState, then applies the speed, animation and sound for the new state. It runs on the
    /// master from AILogic, damage handling and triggers, and on other clients from
    /// StateChangeForNormalClint using the synced state.
    /// </summary>
    void StateChange(AIState s)
    {
        mState = s;

        switch (s)
        {
            case AIState.Idle:
                {
                    mNavMeshAgent.speed = initSpeed;
                    mAnimator.SetFloat("speed", 0f);
                }
                break;
            case AIState.Patrol:
                {
                    mNavMeshAgent.speed = initSpeed;
                    mAnimator.SetFloat("speed", 0.5f);

                    // Random.Range on ints excludes the maximum and yields 0, 1 or 2, so the
                    // patrol sound plays on one patrol in three.
                    int soundRoll = Random.Range(0, 3);
                    if (soundRoll==1)
                    {
                        if (mclip_Patrol != null)
                        {
                            //播放音效
                            mAudioSource.clip = mclip_Patrol;
                            mAudioSource.maxDistance = 50f;
                            mAudioSource.Play();
                        }
                    }
                }
                break;
            case AIState.Flee:
                {
                    SpeedChange(5);
                    mAnimator.SetFloat("speed", 1);
                    if (mclip_Flee != null)
                    {
                        //播放音效
                        mAudioSource.clip = mclip_Flee;
                        mAudioSource.maxDistance = 30f;
                        mAudioSource.Play();
                    }
                }
                break;
            case AIState.Rush:
                {
                    SpeedChange(3.5f);
                    mAnimator.SetFloat("speed", 1);
                    
                }
                break;
            case AIState.Attack:
                {
                    // The attack clip is only loaded into the source here; Attack plays it on each
                    // swing.
                    if (mclip_Attack != null)
                    {
                        //播放音效
                        mAudioSource.clip = mclip_Attack;
                        mAudioSource.maxDistance = 20f;
                        attackTimer = 0;
                    }
                }
                break;

            case AIState.Dead:
                {
                    
                    // Stop and speed 0 keep the body still for the death animation, and the Flee
                    // clip doubles as the death sound.
                    mNavMeshAgent.Stop();
                    mNavMeshAgent.speed = 0;
                    mAnimator.SetBool("dead", true);
                    if (mclip_Flee != null)
                    {
                        //播放音效
                        mAudioSource.clip = mclip_Flee;
                        mAudioSource.maxDistance = 30f;
                        mAudioSource.Play();
                    }
                }
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 普通Clint同步NetWorkAI的状态
    /// </summary>
    void StateChangeForNormalClint()
    {
        // mAIProperty.mState comes from the network stream off the master; comparing it with
        // preState keeps StateChange from replaying sounds every frame.
        mState = mAIProperty.mState;
        if (preState != mState)
        {
            preState = mState;
            StateChange(preState);
        }
    }
    #region 攻击puppet逻辑
    /// <summary>
    /// 计时器
    /// </summary>
    void AttackLogic()
    {
        // Calls Attack once more than attackRate seconds have accumulated, then starts the count
        // again.
        attackTimer += Time.deltaTime;
        if (attackTimer > attackRate)
        {
            attackTimer = 0;
            Attack();
        }
    }
    /// <summary>
    /// 攻击
    /// </summary>
    void Attack()
    {
        // Raises the attack animation flag, which AttackOver clears 0.167 s later, and plays
        // whatever clip the source holds.
        mAnimator.SetBool("attack", true);
        mAudioSource.Play();
        RaycastHit hit;
        if (PhotonNetwork.isMasterClient)
        {
            // Only the master casts this 5-unit ray from FirePoint. A hit object whose name
            // contains NetworkPlayer takes 16 damage through JBRPC, addressed by that player's
            // PhotonView.
            if (Physics.Raycast(FirePoint.position, FirePoint.transform.forward, out hit, 5))
            {
                if (hit.collider.gameObject.name.Contains("NetworkPlayer"))
                {
                    //攻击玩家
                    JBDamageEventArgs e = new JBDamageEventArgs();
                    e.damage = 16;
                    JBRPC.mInstance.DamageToPlayer(e, hit.collider.gameObject.GetComponent<PhotonView>());
                }
            }
        }
        StartCoroutine(AttackOver());
    }

    IEnumerator AttackOver()
    {
        yield return new WaitForSeconds(0.167f);
        mAnimator.SetBool("attack", false);
    }

    /// <summary>
    /// Multiplies the base speed from Start, so with an initSpeed of 2, Rush (3.5) gives 7 and Flee
    /// (5) gives 10; repeated calls do not compound.
    /// </summary>
    void SpeedChange(float speedFactor)
    {
        mNavMeshAgent.speed = initSpeed * speedFactor;
    }
    #endregion


    #region AI受到伤害
    /// <summary>
    /// NetWorkAI受到伤害
    /// </summary>
    /// <param name="mdamageEventArgs">伤害参数</param>
    public void AIDamaged(BossDamageArgs mdamageEventArgs)
    {
        if (mState == AIState.Dead)
        {
            return;
        }
        // Stamping this AI's view ID lets OnBossBeDamaged, which compares view IDs, recognise the
        // damage as meant for this AI.
        mdamageEventArgs.viewID = mPhotonView.viewID;
        //调用RPC函数，发送伤害量
        JBRPC.mInstance.DamageToBoss(mdamageEventArgs);
        // The red flash shows only on the client that registered the hit.
        StartCoroutine(SkinRed());
    }

    IEnumerator SkinRed()
    {
        mat.color = Color.red;
        yield return new WaitForSeconds(0.1f);
        mat.color = Color.white;
    }
    /// <summary>
    /// 自己受伤
    /// </summary>
    public void OnBossBeDamaged(BossDamageArgs e)
    {
        // Events carrying another AI's view ID are ignored here.
        if (e.viewID == mPhotonView.viewID)
        {
            //如果被击打，则掉血
            decreaseBlood(e.damage);
        }
    }
    /// <summary>
    /// 自身掉血
    /// </summary>
    /// <param name="Damage"></param>
    public void decreaseBlood(int Damage)
    {
        // An AI at 0 blood takes no further damage, and the result is clamped at 0: 30 blood and
        // 40 damage give 0 rather than -10.
        if (mAIProperty.mBlood > 0)
        {
            mAIProperty.mBlood -= Damage;
            mAIProperty.mBlood = Mathf.Max(mAIProperty.mBlood, 0);
            //主动怪类型，被攻击后，判断附近是否有玩家，如果有玩家，则冲向玩家
            if (mType == AIType.Active)
            {
                if (mState == AIState.Idle || mState == AIState.Patrol)
                {
                    // The search radius is 0.6 * Attack_radius, which is 18 by default. Each
                    // collider whose name contains NetworkPlayer overwrites the target, so the
                    // last one in the array is chased.
                    Collider[] colliders = Physics.OverlapSphere(transform.position, Attack_radius * 0.6f);
                    foreach (Collider col in colliders)
                    {
                        if (col.name.Contains("NetworkPlayer"))
                        {
                            mAISeeker.target = col.gameObject;
                            StateChange(AIState.Rush);
                        }
                    }
                }
            }
            // Blood between 10 and 40 inclusive gives an Idle or Patrol AI a one-in-two chance to
            // flee, because Random.Range(0, 2) yields 0 or 1. An Active AI that just switched to
            // Rush skips this check.
            if (mAIProperty.mBlood >= (10) && mAIProperty.mBlood <= (40))
            {
                //如果在空闲和巡逻状态，则按概率进入逃跑状态
                if (mState == AIState.Idle || mState == AIState.Patrol)
                {
                    int fleeRoll = Random.Range(0, 2);
                    if (fleeRoll == 1)
                    {
                        StateChange(AIState.Flee);
                        SetTarget(Flee_radius);
                    }
                }
            }

            // On death the name-based type (Pig 0, Chicken 1, Wolf 2, any other name 0) selects
            // the dropped prop, and the AI is removed over the network 2 s later.
            if (mAIProperty.mBlood <= 0)
            {
                //血量降低到0
                StateChange(AIState.Dead);
                mNavMeshAgent.velocity = Vector3.zero;
                playEnemyDieAudio();
                playDieEffect();
                #region Test  死亡后掉落道具
                string objName = gameObject.name;
                int type = 0;
                //不同AI对属性的各自设置
                if (objName.Contains("Pig"))
                {
                    //Pig
                    type = 0;
                    
                }
                else if (objName.Contains("Chicken"))
                {
                    //Chicken
                    type = 1;
                }
                else if (objName.Contains("Wolf"))
                {
                    //Wolf
                    type = 2;
                }
                JBRoomLogic.mInstance.AnimalFallProp(type, transform);
                #endregion
                StartCoroutine(WaitForSecondsToDestory(2));
            }
            }
        }

    /// <summary>
    /// 播放怪物死亡音乐
    /// </summary>
    public void playEnemyDieAudio()
    {
    }
    /// <summary>
    /// 播放死亡效果
    /// </summary>
    public void playDieEffect()
    {
    }
    /// <summary>
    /// 延时销毁
    /// </summary>
    /// <returns></returns>
    IEnumerator WaitForSecondsToDestory(float delay)
    {
        yield return new WaitForSeconds(delay);
        JBNetworkKit.mInstance.DestroyNetworkAIRPC(gameObject);
    }
    #endregion
    /// <summary>
    /// On the master, a collider tagged NetworkPlayer entering a trigger starts a chase if the AI
    /// is Idle or Patrol. Players are matched by tag here but by name in Attack and decreaseBlood.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (mState == AIState.Dead)
        {
            return;
        }

        if (PhotonNetwork.isMasterClient)
        {
        //如果是主动式，则进入攻击范围后，直接冲向玩家
        //如果是被动式，则需要被攻击，之后再冲向玩家，在被攻击时处理
            if (other.gameObject.CompareTag("NetworkPlayer"))
            {
                if (mState == (AIState.Idle) || mState == (AIState.Patrol))
                {
                    StateChange(AIState.Rush);
                    mAISeeker.target = other.gameObject;
                }
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (mState == AIState.Dead)
        {
            return;
        }

        //判断目标是否为玩家
        if (PhotonNetwork.isMasterClient)
        {
            // A chase ends only when the player currently targeted leaves the trigger. The match
            // is by PhotonView view ID, so both objects need a PhotonView.
            if (other.gameObject.CompareTag ("NetworkPlayer") && mAISeeker.target != null && mAISeeker.target.CompareTag ("NetworkPlayer") && mAISeeker.target.GetComponent<PhotonView> ().viewID == other.gameObject.GetComponent<PhotonView> ().viewID) {
                StateChange (AIState.Idle);
                mAISeeker.target = null;
            }
        }
    }
}
