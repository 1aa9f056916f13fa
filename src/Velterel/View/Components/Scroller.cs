/*
 * Lets the player drag a content transform sideways between two local x limits, with an elastic
 * return from beyond the limits and optional momentum after release. Update turns touches that hit
 * this object into a drag owned by one finger, and Drag moves the content. LateUpdate runs the
 * pull-back and coasting when no drag is active, samples velocity during a drag, and reports
 * position changes. CalculateOffset serves both paths: it gives how far the content lies outside
 * [_xMin, _xMax] and which way leads back. Init or SetMinMax must supply the content and limits
 * before LateUpdate can do anything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Velterel.Utils;
using Velterel.Constants;
using Velterel.Service;

namespace Velterel.View.Components
{
  public class Scroller : MonoBehaviour
  {
    [SerializeField] private Transform _transformContent;
    /// <summary>
    /// Smooth time passed to SmoothDamp when pulling content back inside the limits, so smaller
    /// values snap back faster.
    /// </summary>
    [SerializeField] private float _elasticity = 0.1f;
    [SerializeField] private bool _inertia = true;
    /// <summary>
    /// Fraction of speed kept after one second of coasting: with 0.135, 13.5% of the release speed
    /// is left after one second.
    /// </summary>
    [SerializeField] private float _decelerationRate = 0.135f;

    /// <summary>
    /// LateUpdate calls this with NormalizedPosition whenever the content's x differs from the last
    /// reported x.
    /// </summary>
    public Action<Vector2> OnValueChanged = (normalizedPosition) => {};

    private float _xMin;
    private float _xMax;
    private Vector2 _lastTouchPosition = Vector2.zero;
    private Vector2 _prevPosition = Vector2.zero;
    private Vector2 _velocity;

    /// <summary>
    /// Finger that owns the current press, or -1 when no finger is tracked.
    /// </summary>
    private int _fingerId = -1;
    private bool _isDragging;
    private bool _isInteractable = true;
    private bool _use2DRaycast;

    public float Elasticity
    {
      get { return _elasticity; }
      set { _elasticity = value; }
    }

    public bool Inertia
    {
      get { return _inertia; }
      set { _inertia = value; }
    }

    public float DecelerationRate
    {
      get { return _decelerationRate; }
      set { _decelerationRate = value; }
    }

    public Vector2 NormalizedPosition
    {
      get { return new Vector2(HorizontalNormalizedPosition, 0.0f); }
    }

    public Vector2 Position
    {
      get { return new Vector2(HorizontalPosition, 0.0f); }
    }

    public float HorizontalNormalizedPosition
    {
      get { return Mathf.Clamp01(HorizontalPosition); }
    }

    public float HorizontalPosition
    {
      // Maps content x linearly so that x == _xMin gives 1 and x == _xMax gives 0. With limits -10
      // and 0, x = -2.5 gives 1 - 7.5/10 = 0.25. Positions past the limits fall outside 0..1, and
      // HorizontalNormalizedPosition clamps them.
      get { return 1.0f - ((_transformContent.localPosition.x - _xMin)/(_xMax - _xMin)); }
    }

    public void Init(Transform content, float xMin, float xMax)
    {
      _transformContent = content;
      SetMinMax(xMin, xMax);
    }

    public void SetMinMax(float xMin, float xMax)
    {
      _xMin = xMin;
      _xMax = xMax;
    }

    public virtual void StopMovement()
    {
      _velocity = Vector2.zero;
    }

    public void SetInteractable(bool isInteractable)
    {
      _isInteractable = isInteractable;
      // Ends any drag whichever value is passed, so turning interaction back on also starts from a
      // clean finger state.
      EndDrag();
    }

    public bool IsInteractable()
    {
      return _isInteractable;
    }

    private void Awake()
    {
      // GetComponentsInChildren includes this object as well, so any Collider2D here or below
      // selects 2D raycasts.
      _use2DRaycast = GetComponent<Collider2D>() != null || GetComponentsInChildren<Collider2D>().Length > 0;
    }

    private void Update()
    {
      if (!_isInteractable)
      {
        return;
      }

      // Only a new touch that lands on this object claims the finger. The first match wins, and
      // any coasting momentum stops at once.
      if (TouchUtil.IsTouchBegin() && !_isDragging)
      {
        List<TouchUtil.TouchData> touches = TouchUtil.GetTouchesBy(TouchPhase.Began);
        foreach (TouchUtil.TouchData data in touches)
        {
          if (ColliderUtil.RaycastScreenPointWithBlocking(
            gameObject, _use2DRaycast, data.Position.x, data.Position.y))
          {
            _fingerId = data.FingerId;
            StopMovement();
            break;
          }
        }
      }
      else if (TouchUtil.IsTouchMove(_fingerId))
      {
        Vector2 position = TouchUtil.GetTouchPosition(_fingerId);
        // Moves off the object are ignored but do not end the drag. The first move only starts the
        // drag and records the point, so the content follows from the second move on.
        if (ColliderUtil.RaycastScreenPointWithBlocking(gameObject, _use2DRaycast, position.x, position.y))
        {
          if (!_isDragging)
          {
            BeginDrag(position);
          }
          else
          {
            Drag(position);
          }
        }
      }
      else if (TouchUtil.IsTouchEnd(_fingerId))
      {
        EndDrag();
      }
    }

    private void LateUpdate()
    {
      if (_transformContent == null)
      {
        return;
      }

      float deltaTime = Time.deltaTime;
      // Non-zero only while the content sits past a limit, and it points back toward the nearer
      // limit.
      Vector2 offset = CalculateOffset();

      if (!_isDragging)
      {
        if (offset != Vector2.zero || _velocity != Vector2.zero)
        {
          Vector2 position = _transformContent.localPosition;
          if (offset.x != 0.0f)
          {
            float axisVelocity = _velocity.x;
            // Out of bounds, SmoothDamp eases toward the limit and writes its damped speed back
            // into _velocity, so the release momentum blends into the pull-back.
            position.x = Mathf.SmoothDamp(
              _transformContent.localPosition.x,
              _transformContent.localPosition.x + offset.x,
              ref axisVelocity,
              _elasticity,
              Mathf.Infinity,
              deltaTime);
            _velocity.x = axisVelocity;
          }
          else if (_inertia)
          {
            // Decay raised to the frame time keeps the slowdown the same at any frame rate. Below
            // 1 unit per second the motion stops.
            _velocity.x *= Mathf.Pow(_decelerationRate, deltaTime);

            if (Mathf.Abs(_velocity.x) < 1f)
            {
              _velocity.x = 0f;
            }
            position.x += _velocity.x*deltaTime;
          }
          else
          {
            _velocity.x = 0f;
          }

          if (_velocity != Vector2.zero)
          {
            SetContentPosition(position);
          }
        }
      }


      if (_isDragging && _inertia)
      {
        // The frame's displacement over deltaTime is blended in by deltaTime*10, about 0.17 at 60
        // fps, to smooth jitter. The result becomes the launch speed after release.
        Vector3 newVelocity = (new Vector2(_transformContent.localPosition.x,
          _transformContent.localPosition.y) - _prevPosition)/deltaTime;
        _velocity = Vector3.Lerp(_velocity, newVelocity, deltaTime*10);
      }

      // _prevPosition is updated only after the velocity sample above, so that sample measures
      // this frame's movement.
      if (_transformContent.localPosition.x != _prevPosition.x)
      {
        _prevPosition = _transformContent.localPosition;
        OnValueChanged(NormalizedPosition);
      }
    }

    private void BeginDrag(Vector2 touchPosition)
    {
      SoundService.PlaySound(SoundService.SFX.Common.UI_TapSound, SoundService.SoundType.SFX, -1, false);
      _lastTouchPosition = touchPosition;
      _isDragging = true;
    }

    private void EndDrag()
    {
      _fingerId = -1;
      _isDragging = false;
    }

    private void Drag(Vector2 touchPosition)
    {
      Vector3 delta = new Vector2(touchPosition.x - _lastTouchPosition.x, 0.0f);
      _lastTouchPosition = touchPosition;

      float overshoot = Mathf.Abs(CalculateOffset().x);
      // Past a limit the drag is damped in proportion to the overshoot. At half of ViewWidth
      // outside, the finger moves the content at half speed; at ViewWidth or more it does not move
      // the content at all.
      if (overshoot > 0.0f)
      {
        delta *= Mathf.Clamp(1.0f - overshoot/ViewValues.ViewWidth, 0.0f, 1.0f);
      }

      // Finger steps under 1 are dropped while the stored touch point still advances, so they are
      // never accumulated. Larger steps are converted with PixelsToUnits.
      if (delta.magnitude >= 1.0f)
      {
        SetContentPosition(_transformContent.localPosition + delta*ViewValues.PixelsToUnits);
      }
    }

    private void SetContentPosition(Vector2 position)
    {
      if (position.x != _transformContent.localPosition.x)
      {
        // Only x is changed; y and z keep their values.
        _transformContent.localPosition += new Vector3(position.x - _transformContent.localPosition.x, 0.0f);
      }
    }

    private Vector2 CalculateOffset()
    {
      Vector2 offset = Vector2.zero;
      float contentX = _transformContent.localPosition.x;
      if (contentX < _xMin)
      {
        offset.x = _xMin - contentX;
      }
      else if (contentX > _xMax)
      {
        offset.x = _xMax - contentX;
      }

      return offset;
    }
  }
}
