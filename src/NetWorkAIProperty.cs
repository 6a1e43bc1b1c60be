/*
 * Holds an AI's synchronized state for Photon. On the master, Update copies mState from
 * NetWorkAIControl, and OnPhotonSerializeView writes position, rotation, blood and state. On other
 * clients the same method reads them back, Update eases the transform toward the received pose,
 * and NetWorkAIControl reads mState to replay transitions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NetWorkAIProperty : Photon.MonoBehaviour {
	
	NetWorkAIControl mNetWorkAIControl;
	//MasterClient端通过发送RPC，客户端的属性同步通过NetWorkAI控制
	public AIState mState = AIState.Idle;

    public string _mEncryptBlood;
    public int _mBlood = 500;
	public int mSkillIndex = 0;
    public int mCurSkillIndex = 0;
    public int mPreSkillIndex = 0;

	public List<int> mSkillStruct = new List<int>();
	public Queue mSkillIndexQueue = new Queue();

	public Vector3 mPosition = Vector3.zero;
	public Quaternion mRotation = Quaternion.identity;

    public int mBlood
    {
        get
        {
            return _mBlood;
        }
        set
        {
            _mBlood = value;
        }
    }
    void Awake()
    {

    }

    public void InitEncryptData()
    {
        
    }

    public void Start()
    {
        InitEncryptData();

        InitPlayerProperties();

		if (photonView.isMine) {
			mCurSkillIndex = mSkillIndex;
			mPreSkillIndex = mCurSkillIndex;
			mSkillIndexQueue.Enqueue (mCurSkillIndex);
		}
		mNetWorkAIControl = GetComponent<NetWorkAIControl> ();
		
    }

    void Update()
    {
        // The master publishes the controller's state. Other clients close 8 * deltaTime of the
        // gap to the last received pose each frame, about 13 percent at 60 frames per second.
        if (PhotonNetwork.isMasterClient)
        {
            //MasterClient对状态进行更改,其余不需要
			mState = mNetWorkAIControl.mState;
        }
        else
        {
			//不是MasterClient，进行同步
			//状态根据mState的RPC进行改变 
            transform.position = Vector3.Lerp(transform.position, mPosition, Time.deltaTime * 8.0f);
			transform.rotation = Quaternion.Lerp(transform.rotation, mRotation, Time.deltaTime * 8.0f); 
        }

    }

    /// <summary>
    /// Reads must follow the write order exactly (position, rotation, blood, state), and the state
    /// is read back by casting through int.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);
			stream.SendNext(mBlood);
			stream.SendNext(mState);
        }
        else
        {
			mPosition    = (Vector3)    stream.ReceiveNext();
			mRotation    = (Quaternion) stream.ReceiveNext();
            mBlood = (int)stream.ReceiveNext();
			mState = (AIState)(int)stream.ReceiveNext();
        }
    }

    public void InitPlayerProperties()
    {
        if (PhotonNetwork.isMasterClient)
        {
        }
    }
}
