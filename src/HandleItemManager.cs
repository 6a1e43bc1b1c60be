/*
 * Sets a door and its handle from state flags. A door either slides on its local Y axis with a
 * DOTween move or is switched active or inactive, depending on its index. UpdateDoorItem stores
 * the inverse of the flags it is passed, while UpdateDoorItemForNewPlayer stores them as given.
 */
using UnityEngine;
using DG.Tweening;

public class HandleItemManager : MonoBehaviour
{
    public GameObject door;
    public GameObject handle;
    public bool doorOpen;
    public bool handleActive;
    public bool handleDown;
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	}
    public void UpdateDoorItem(bool curActiveStaus,bool curOpenStaus,bool curDownStaus, int index)
    {
        if (curActiveStaus)
        {
            // The stored flags are the negation of the arguments: for example, curOpenStaus false
            // gives doorOpen true, and the door opens.
            doorOpen = !curOpenStaus;
            handleDown = !curDownStaus;
            if (handleDown)
            {
                handle.GetComponent<Animator>().SetBool("up",true);
            }
            else
            {
                handle.GetComponent<Animator>().SetBool("up", false);
            }
            if (doorOpen)
            {
                // Indices 25 to 28 (index + 1 in 26..29) are shown or hidden instead of moved.
                // Index 25 gives 26 and takes this branch, while index 29 gives 30 and slides.
                if(index + 1 >= 26 && index + 1 <=29)
                {
                    door.SetActive(true);
                }
                else
                {
                    // Tweens local Y to 3 over one second; closing tweens it back to 1.
                    door.transform.DOLocalMoveY(3, 1);
                }
                
            }
            else
            {
                if (index + 1 >= 26 && index + 1<=29)
                {
                    door.SetActive(false);
                }
                else
                {
                    door.transform.DOLocalMoveY(1, 1);
                }
                
            }
        }
        else
        {
            // While the handle is inactive, this call only reveals it and leaves the door and its
            // flags unchanged.
            handleActive = true;
            handle.SetActive(true);
        }
        
    }
    /// <summary>
    /// The handle is shown when curActiveStaus is true, but the door state is applied either way,
    /// unlike UpdateDoorItem.
    /// </summary>
    public void UpdateDoorItemForNewPlayer(bool curActiveStaus, bool curOpenStaus, int index)
    {
        if (curActiveStaus)
        {
            handleActive = true;
            handle.SetActive(true);
        }
        doorOpen = curOpenStaus;


        if (doorOpen)
        {
            if (index + 1 >= 26 && index + 1 <= 29)
            {
                door.SetActive(true);
            }
            else
            {
                door.transform.DOLocalMoveY(3, 1);
            }
        }
        else
        {
            if (index + 1 >= 26 && index + 1 <= 29)
            {
                door.SetActive(false);
            }
            else
            {
                door.transform.DOLocalMoveY(1, 1);
            }
        }
    }
}
