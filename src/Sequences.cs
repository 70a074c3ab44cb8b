/*
 * Raises and turns the target together, then flattens its y scale, and plays the whole run four
 * times, alternating direction.
 */
using DG.Tweening;
using UnityEngine;

public class Sequences : MonoBehaviour
{
    public Transform target;

    void Start()
    {
        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(target.DOMoveY(2.0f, 1));
        mySequence.Join(target.DORotate(new Vector3(0, 135.0f, 0), 1.0f));
        mySequence.Append(target.DOScaleY(0.2f, 1.0f));
        // Duration() is read after the two appended steps and is 2 here, so the relative x move
        // spans the whole sequence.
        mySequence.Insert(0,target.DOMoveX(4, mySequence.Duration()).SetRelative());
        mySequence.SetLoops(4, LoopType.Yoyo);
    }
}
