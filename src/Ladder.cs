using UnityEngine;
public class Ladder : MonoBehaviour {
	public Vector3 climbDirection = Vector3.zero;
    public GameObject ladderBottom;
    public GameObject ladderTop;
    public MeshRenderer myMeshRender;
    public bool isVisible;
    void Awake()
    {
        myMeshRender = gameObject.GetComponent<MeshRenderer>();
    }
	// Use this for initialization
	void Start () {
		climbDirection = ladderTop.transform.position - ladderBottom.transform.position;
	}
	public Vector3 ClimbDirection()
	{
		return climbDirection;
	}//梯子方向
	// Update is called once per frame
	void Update () {
		
	}
}
