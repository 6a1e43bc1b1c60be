/*
 * Bobs a surface: its texture offset and local height drift back and forth on sine waves of time,
 * scaled per axis by the speed fields and by frame time.
 */
using UnityEngine;

public class ScrollWave : MonoBehaviour
{
    Material mat;
    public float speed_y = -1;
    public float speed_x;
    public float speed_z = 1;
    // Use this for initialization
    void Start()
    {
        mat = GetComponent<Renderer>().material;
    }

    // Update is called once per frame
    void Update()
    {
        float sin_x = speed_x * Mathf.Sin(Time.time * 2);
        float sin_y = speed_y * Mathf.Sin(Time.time * 2);
        mat.mainTextureOffset += new Vector2(sin_x, sin_y) * Time.deltaTime;
        // The height rate is a sine, so with a positive speed_z the object swings between its
        // start height and roughly 2 × speed_z above it.
        float sin_z = speed_z * Mathf.Sin(Time.time * 1);
        transform.localPosition += new Vector3(0, sin_z, 0) * Time.deltaTime;
    }
}
