/*
 * Colours a number toggle's four images with the enabled or disabled palette, following the
 * Toggle's isOn state, and repaints on every value change. When the toggle actually switches on,
 * it plays a bump tween and a tab sound. A new bump is not started until the running bump's
 * completion callback clears _isBumpNow.
 */
using DG.Tweening;
using Velterel.View.Utils;
using UnityEngine;
using UnityEngine.UI;
using Velterel.Service;

namespace Velterel.View.ParentalGateItems
{
    [RequireComponent(typeof(Toggle))]
    public class NumberToggle : MonoBehaviour
    {
        [SerializeField]
        private Image _imageBack, _imageFront, _imageShineLeft, _imageShineRight;

        /// <summary>
        /// These palettes are static and shared by every NumberToggle. Each colour is parsed by
        /// ColorUtil.FromHex as RRGGBB with full alpha.
        /// </summary>
        public static Color DisabledBack = ColorUtil.FromHex("266C94"),
                            DisabledFront = ColorUtil.FromHex("3490C6"),
                            DisabledShine = ColorUtil.FromHex("d0f1f2"),
                            EnabledBack = ColorUtil.FromHex("e98a30"),
                            EnabledFront = ColorUtil.FromHex("fdb940"),
                            EnabledShine = ColorUtil.FromHex("fedc9f");

        private Toggle _toggle;
        private bool _lastIsOn, _isBumpNow;

        private void Awake()
        {
            _toggle = gameObject.GetComponent<Toggle>();
            _lastIsOn = _toggle.isOn;
            _toggle.onValueChanged.AddListener(ValueChangedHandler);
            UpdateView();
        }

        private void ValueChangedHandler(bool isOn)
        {
            UpdateView();
            // Comparing with _lastIsOn means the bump and sound react only to a real change of
            // state, not to a repeated value.
            if (_toggle.isOn != _lastIsOn)
            {
                // _isBumpNow skips a new bump while one is still animating, and the sound is
                // skipped with it.
                if (_toggle.isOn && !_isBumpNow)
                {
                    _isBumpNow = true;
                    transform.DoBump(() => { _isBumpNow = false; });
                    SoundService.PlaySound(SoundService.SFX.Common.UI_TabSelected);
                }
                _lastIsOn = _toggle.isOn;
            }
        }

        private void UpdateView()
        {
            _imageBack.color = _toggle.isOn ? EnabledBack : DisabledBack;
            _imageFront.color = _toggle.isOn ? EnabledFront : DisabledFront;
            _imageShineLeft.color = _toggle.isOn ? EnabledShine : DisabledShine;
            _imageShineRight.color = _toggle.isOn ? EnabledShine : DisabledShine;
        }
    }
}
