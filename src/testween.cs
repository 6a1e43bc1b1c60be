/*
 * Loops the transform forever through two moves and two rotations, jumping back to its start every
 * 92 seconds.
 */
using DG.Tweening;
using UnityEngine;

public class testween : MonoBehaviour {
    void Start() {
        Sequence sequence = DOTween.Sequence();
        sequence.Append(transform.DOMove(new Vector3(-20, 0, 0), 60))
        .Append(transform.DORotate(new Vector3(0, 180, 0), 8))
        .Append(transform.DOMove(new Vector3(100, -1, 0), 20))
        .Append(transform.DORotate(new Vector3(0, 180, 0), 4))
        .SetLoops(-1, LoopType.Restart);
    }
}
