/*
 * Shows one object only while its Toggle is on, and when the toggle turns on it plays a bump tween
 * on this transform and a tab-selected sound. _lastIsOn filters out notifications that do not
 * change the state. _isBumpNow blocks a new bump until the running tween's completion callback
 * clears it. Awake syncs the object to the initial state before listening.
 */
using Velterel.Service;
using Velterel.View.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Velterel.View.Components
{
  [RequireComponent(typeof(Toggle))]
  public class ToggleSwitcher : MonoBehaviour
  {
    [SerializeField] private GameObject _gameObjectOn;

    private Toggle _toggle;
    private bool _lastIsOn;
    private bool _isBumpNow;

    private void Awake()
    {
      _toggle = gameObject.GetComponent<Toggle>();
      SetViewsActiveState();
      _lastIsOn = _toggle.isOn;
      _toggle.onValueChanged.AddListener(ValueChangedHandler);
    }

    private void ValueChangedHandler(bool isOn)
    {
      SetViewsActiveState();

      if (_toggle.isOn != _lastIsOn)
      {
        if (_toggle.isOn && !_isBumpNow)
        {
          _isBumpNow = true;
          TweensUtil.DoBump(transform, () => { _isBumpNow = false; }, 0f, 0f);
          SoundService.PlaySound(SoundService.SFX.Common.UI_TabSelected, SoundService.SoundType.SFX, -1, false);
        }

        _lastIsOn = _toggle.isOn;
      }
    }

    private void SetViewsActiveState()
    {
      _gameObjectOn.SetActive(_toggle.isOn);
    }
  }
}
