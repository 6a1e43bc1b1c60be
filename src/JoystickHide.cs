/*
 * Shows an on-screen joystick where a lone touch lands on the left half of the screen, and hides
 * it on any frame without such a touch. Awake finds the Joystick and Backgrounds objects by name,
 * and Start hides them and records half the screen width. Each Update sends a single touch through
 * SetOldPos on its first frame and through SetPos every frame. SetPos moves the knob under the
 * finger but keeps it within three world units of the background.
 */
using UnityEngine;

public class JoystickHide : MonoBehaviour
{
    public Transform Joystick;
    public Transform BackGrounds;

    bool StillTouch;
    int HalfWidth;

    Vector2 LPos, LOldPos, RPos, ROldPos, MoveVector;

    void Awake()
    {
        Joystick = GameObject.Find("Joystick").transform;
        BackGrounds = GameObject.Find("Backgrounds").transform;
    }

    // Use this for initialization
    void Start()
    {
        Joystick.gameObject.SetActive(false);
        BackGrounds.gameObject.SetActive(false);
        HalfWidth = Screen.width / 2;
    }

    // Update is called once per frame
    void Update()
    {
        // Only exactly one touch is handled; with two or more the flag is not set and the joystick
        // hides.
        if (Input.touchCount == 1)
            OneTouchUpdate();
        // The flag is cleared after each frame that set it, so the joystick hides on the first
        // frame without a left-half touch.
        if (StillTouch)
            StillTouch = false;
        else
        {
            Joystick.gameObject.SetActive(false);
            BackGrounds.gameObject.SetActive(false);
        }
    }

    private void OneTouchUpdate()
    {
        Touch t = Input.GetTouch(0);
        if (t.phase == TouchPhase.Began)
            SetOldPos(Input.GetTouch(0).position);
        SetPos(Input.GetTouch(0).position);
    }

    private void SetOldPos(Vector2 Pos)
    {
        if (Pos.x > HalfWidth)
        {
            ROldPos = Pos;
        }
        else
        {
            LOldPos = Pos;
            Vector2 v = Camera.main.ScreenToWorldPoint(Pos);
            Joystick.gameObject.SetActive(true);
            BackGrounds.gameObject.SetActive(true);
            StillTouch = true;
            Joystick.position = new Vector3(v.x, v.y, Joystick.position.z);
            BackGrounds.position = new Vector3(v.x, v.y, BackGrounds.position.z);
        }
    }

    private void SetPos(Vector2 Pos)
    {
        if (Pos.x > HalfWidth)
        {
            RPos = Pos;
        }
        else
        {
            LPos = Pos;
            MoveVector = LPos - LOldPos;
            StillTouch = true;
            Vector3 v = Camera.main.ScreenToWorldPoint(Pos);
            // A squared distance over 9 means more than 3 units away; a finger 5 units right puts
            // the knob 3 units right.
            if (Mathf.Pow(v.x - BackGrounds.position.x, 2) + Mathf.Pow(v.y - BackGrounds.position.y, 2) > 9f)
            {
                Vector2 dv = new Vector2(v.x - BackGrounds.position.x, v.y - BackGrounds.position.y);
                Vector2 dv_n = dv.normalized;
                Joystick.position = new Vector3(BackGrounds.position.x + dv_n.x * 3f, BackGrounds.position.y + dv_n.y * 3f, Joystick.position.z);
            }
            else
            {
                Joystick.position = new Vector3(v.x, v.y, Joystick.position.z);
            }
        }
    }
}
