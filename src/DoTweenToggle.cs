/*
 * Each PlayAnimation call alternates the attached DOTween animation between playing forward and
 * backward, starting with forward.
 */
using UnityEngine;
using DG.Tweening;

public class DoTweenToggle : MonoBehaviour
{
    DOTweenAnimation doTween;
    bool forward = true;

    void Awake()
    {
        doTween = GetComponent<DOTweenAnimation>();
    }

    public void PlayAnimation()
    {
        if (forward)
        {
            doTween.DOPlayForward();
        }
        else
        {
            doTween.DOPlayBackwards();
        }
        forward = !forward;
    }
}
