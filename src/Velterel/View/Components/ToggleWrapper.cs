/*
 * Extends a Toggle with swipe switching and paired on/off visuals: a rightward drag turns it on, a
 * leftward drag turns it off, and real value changes swap which view is active. Pointer down plays
 * a sound and clears _wasDragged. OnDrag sets it when a swipe switches the state, and the click
 * that ends the same press reads it.
 */
using Velterel.Service;
using Velterel.View.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Velterel.View.Components
{
  [RequireComponent(typeof(Toggle))]
  public class ToggleWrapper : MonoBehaviour, IPointerClickHandler, IDragHandler, IPointerDownHandler
  {
    [SerializeField] private GameObject _onSubview;
    [SerializeField] private GameObject _onToggleView;
    [SerializeField] private GameObject _offToggleView;

    [SerializeField] private bool _doBump;


    private Toggle _toggle;
    private bool _lastIsOn;
    private bool _wasDragged;


    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
      SoundService.PlaySound(SoundService.SFX.Common.UI_TabSelected, SoundService.SoundType.SFX, -1, false);
      _wasDragged = false;
    }

    void IDragHandler.OnDrag(PointerEventData eventData)
    {
      // Each drag event is checked, but a direction acts only when the state differs, so one press
      // switches at most once per direction. A non-interactable toggle ignores swipes.
      if (eventData.delta.x > 0.0f && !_toggle.isOn && _toggle.IsInteractable())
      {
        _toggle.isOn = true;
        _wasDragged = true;
      }
      if (eventData.delta.x < 0.0f && _toggle.isOn && _toggle.IsInteractable())
      {
        _toggle.isOn = false;
        _wasDragged = true;
      }
    }

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
      // Inverts the toggle only for a press that already switched it by dragging; a plain tap is
      // not changed here.
      if (_wasDragged)
      {
        _toggle.isOn = !_toggle.isOn;
      }
    }

    private void Awake()
    {
      _toggle = gameObject.GetComponent<Toggle>();
      SetViewsActiveState();
      _lastIsOn = _toggle.isOn;
      _toggle.onValueChanged.AddListener(ValueChangedHandler);
    }

    private void ValueChangedHandler(bool isOn)
    {
      if (_toggle.isOn != _lastIsOn)
      {
        SetViewsActiveState();
        // The bump plays only when _doBump is set and the toggle has just turned on.
        if (_doBump && _toggle.isOn)
        {
          TweensUtil.DoBump(_onToggleView.transform, null, 0f, 0f);
        }
        _lastIsOn = _toggle.isOn;
      }
    }

    private void SetViewsActiveState()
    {
      _onToggleView.SetActive(_toggle.isOn);
      _offToggleView.SetActive(!_toggle.isOn);
      // _onSubview is optional, while the two toggle views are always required.
      if (_onSubview != null)
      {
        _onSubview.SetActive(_toggle.isOn);
      }
    }
  }
}
