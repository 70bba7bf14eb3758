// Replacement for DOTween's DOTweenAnimation, not DOTween itself: it tweens its transform's local
// position between where it started and endValue over duration seconds of scaled time.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public Vector3 endValue;
        public float duration = 1;
        Vector3 start;
        float progress, direction;

        void Awake()
        {
            start = transform.localPosition;
        }

        void Update()
        {
            if (direction == 0) return;
            progress = Math.Clamp(progress + direction * Time.deltaTime / duration, 0, 1);
            transform.localPosition = start + (endValue - start) * progress;
        }

        public void DOPlayForward() => direction = 1;
        public void DOPlayBackwards() => direction = -1;
    }
}
