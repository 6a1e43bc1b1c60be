using System;
using ObveVo;
using UnityEngine;

// The network side of a player ("NetworkPlayer(Clone)"). The owner's client keeps the attributes, the action
// state, the card choices and the effect flags; OnPhotonSerializeView shows them, with the position, on the
// other clients' copies. A copy of another client's player is only moved and shown: its player logic and
// ladder control are removed, so that posted events (role, damage, respawn) reach the local player alone.
public class RENetworkCharacter : Photon.MonoBehaviour
{
    public NetworkPlayerAttributes playerAttributes = new NetworkPlayerAttributes();
    public JBPlayerLogic playerLogic;
    public REPlayerRenderer playerRender;
    public REItemRenderer itemRender;
    public CharacterAudioManager audioManager;

    public REPlayerState m_PlayerState = REPlayerState.Idle;

    // Set by the bag's card buttons; the master reads them when it deals the roles.
    public bool useCopCard = false;
    public bool useSpyCard = false;

    public bool showFxBlood = false;
    public bool showFxSprint = false;
    public bool showFxRage = false;
    public bool showFxRecovery = false;
    private bool[] fxShown = new bool[4];
    private GameObject[] fxObj = new GameObject[4];

    // The one-shot animations (REPlayerRenderer reports their end; they repeat while the state stays). Any other state
    // ends them: it plays an animation that runs until replaced and reports no end.
    public float eatAnimationTime = 1f;
    public float bowAnimationTime = 0.8f;
    private REPlayerState playedState = REPlayerState.Idle;

    private Vector3 mPosition;
    private Quaternion mRotation;

    void Awake()
    {
        playerLogic = GetComponent<JBPlayerLogic>();
        if (playerRender == null)
        {
            playerRender = (REPlayerRenderer)GetComponentInChildren(typeof(REPlayerRenderer));
        }
        if (itemRender == null)
        {
            itemRender = (REItemRenderer)GetComponentInChildren(typeof(REItemRenderer));
        }
        if (audioManager == null)
        {
            audioManager = (CharacterAudioManager)GetComponentInChildren(typeof(CharacterAudioManager));
        }
        mPosition = transform.position;
        mRotation = transform.rotation;
    }

    void Start()
    {
        if (playerRender != null)
        {
            playerRender.OnAnimationFinished += OnAnimationFinished;
        }
        if (!photonView.isMine)
        {
            if (playerLogic != null)
            {
                DestroyImmediate(playerLogic);
            }
            LadderPlayer ladderPlayer = GetComponent<LadderPlayer>();
            if (ladderPlayer != null)
            {
                DestroyImmediate(ladderPlayer);
            }
            // The owner's custom skin, asked for once this copy is in the player list (refreshed every second).
            Invoke("RequestSkin", 2f);
        }
    }

    void Update()
    {
        if (!photonView.isMine)
        {
            transform.position = Vector3.Lerp(transform.position, mPosition, Time.deltaTime * 8.0f);
            transform.rotation = Quaternion.Lerp(transform.rotation, mRotation, Time.deltaTime * 8.0f);
        }
        if (m_PlayerState != playedState)
        {
            playedState = m_PlayerState;
            PlayStateAnimation();
        }
        UpdateFx(0, showFxBlood, 1f);
        UpdateFx(1, showFxSprint, 60f);
        UpdateFx(2, showFxRage, 120f);
        UpdateFx(3, showFxRecovery, 180f);
    }

    // An effect appears on the player when its flag turns on and goes when it turns off.
    private void UpdateFx(int index, bool show, float time)
    {
        if (show == fxShown[index] || FXManager.mInstance == null)
        {
            return;
        }
        fxShown[index] = show;
        if (show)
        {
            switch (index)
            {
                case 0: FXManager.mInstance.FX_Blood(transform.position, transform.rotation, time, out fxObj[index]); break;
                case 1: FXManager.mInstance.FX_PotionSprite(transform.position, transform.rotation, time, out fxObj[index]); break;
                case 2: FXManager.mInstance.FX_PostionRage(transform.position, transform.rotation, time, out fxObj[index]); break;
                default: FXManager.mInstance.FX_PotionRecovery(transform.position, transform.rotation, time, out fxObj[index]); break;
            }
            if (fxObj[index] != null)
            {
                fxObj[index].transform.parent = transform;
            }
        }
        else if (fxObj[index] != null)
        {
            Destroy(fxObj[index]);
        }
    }

    private void PlayStateAnimation()
    {
        if (playerRender == null)
        {
            return;
        }
        switch (m_PlayerState)
        {
            case REPlayerState.Eat: playerRender.PlayAnimator(new REAnimator(eatAnimationTime, AnimatorType.EAT)); break;
            case REPlayerState.WalkEat: playerRender.PlayAnimator(new REAnimator(eatAnimationTime, AnimatorType.WALK_EAT)); break;
            case REPlayerState.IdleAttack_Bow: playerRender.PlayAnimator(new REAnimator(bowAnimationTime, AnimatorType.IDLE_ATTACK_BOW)); break;
            case REPlayerState.WalkAttack_Bow: playerRender.PlayAnimator(new REAnimator(bowAnimationTime, AnimatorType.WALK_ATTACK_BOW)); break;
            default: playerRender.PlayAnimator(new REAnimator(0)); break;
        }
    }

    private void OnAnimationFinished(AnimatorType type)
    {
        PlayStateAnimation();
    }

    // Entering a melee attack also tells the player logic to check the hit at once ("AttackStartEvent").
    public void UpdatePlayerState(REPlayerState state)
    {
        bool wasAttacking = m_PlayerState == REPlayerState.IdleAttack || m_PlayerState == REPlayerState.WalkAttack;
        m_PlayerState = state;
        if (!wasAttacking && (state == REPlayerState.IdleAttack || state == REPlayerState.WalkAttack) && photonView.isMine)
        {
            NotificationCenter.GetInstance().PostNotification("AttackStartEvent", this, EventArgs.Empty);
        }
    }

    private void RequestSkin()
    {
        if (JBRoomLogic.mInstance != null && JBRoomLogic.mInstance.localCharacter != null)
        {
            JBRoomLogic.mInstance.SendSkinRequest(photonView);
        }
    }

    // This (other client's) player's custom skin, from JBRPC's skin exchange.
    public void ChangedMirrorSkinMat(Material mat)
    {
        if (playerRender != null)
        {
            playerRender.ChangeSkinByMaterial(mat);
        }
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);
            stream.SendNext(ProtoSerialize.Serialize(playerAttributes));
            stream.SendNext((int)m_PlayerState);
            stream.SendNext(useCopCard);
            stream.SendNext(useSpyCard);
            stream.SendNext(showFxBlood);
            stream.SendNext(showFxSprint);
            stream.SendNext(showFxRage);
            stream.SendNext(showFxRecovery);
        }
        else
        {
            mPosition = (Vector3)stream.ReceiveNext();
            mRotation = (Quaternion)stream.ReceiveNext();
            playerAttributes = ProtoSerialize.Deserialize<NetworkPlayerAttributes>((byte[])stream.ReceiveNext());
            m_PlayerState = (REPlayerState)(int)stream.ReceiveNext();
            useCopCard = (bool)stream.ReceiveNext();
            useSpyCard = (bool)stream.ReceiveNext();
            showFxBlood = (bool)stream.ReceiveNext();
            showFxSprint = (bool)stream.ReceiveNext();
            showFxRage = (bool)stream.ReceiveNext();
            showFxRecovery = (bool)stream.ReceiveNext();
        }
    }
}
