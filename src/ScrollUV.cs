using UnityEngine;

public class ScrollUV : MonoBehaviour
{
    Material mat;
    public float speed_x;
    public float speed_y = -1;
    // Use this for initialization
    void Start()
    {
        mat = GetComponent<Renderer>().material; 
    }

    // Update is called once per frame
    void Update()
    {
        mat.mainTextureOffset += new Vector2(speed_x, speed_y) * Time.deltaTime * 4;//倍速
    }
}
