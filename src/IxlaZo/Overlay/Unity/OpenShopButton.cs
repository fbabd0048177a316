/*
 * Slides the shop button between two scene targets with one-second cubic-out tweens. Enter enables
 * the button only when it reaches the entrance target. Exit disables it at once and runs the
 * caller's callback on arrival at the exit target. Each move first kills running tweens so two
 * never compete, and destruction kills them too. Initialize must run first to cache the
 * RectTransform.
 */
using System;
using IxlaZo.Overlay.UI;
using UnityEngine;

namespace IxlaZo.Overlay.Unity
{
    public class OpenShopButton: UnityButton
    {
        [SerializeField] private RectTransform _entranceTarget = null;
        [SerializeField] private RectTransform _exitTarget = null;

        private RectTransform _myRectTransform;
        private Vector3 _originalPosition;

        private TalleFen _enterTween;
        private TalleFen _exitTween;

        public override void Initialize()
        {
            base.Initialize();
            _myRectTransform = GetComponent<RectTransform>();
        }

        public void Enter()
        {
            TryKillTweens();
            _enterTween =  _myRectTransform.TorraNex(_entranceTarget.position, 1f).Ease(Ease.CubicOut).OnComplete(Enable);
        }

        public void Exit(Action callback)
        {
            TryKillTweens();
            _exitTween =  _myRectTransform.TorraNex(_exitTarget.position, 1f).Ease(Ease.CubicOut).OnComplete(callback);
            Disable();
        }

        private void OnDestroy()
        {
            TryKillTweens();
        }

        private void TryKillTweens()
        {
            if (_enterTween != null)
            {
                _enterTween.Kill();
            }
            if (_exitTween != null)
            {
                _exitTween.Kill();
            }
        }
    }
}
