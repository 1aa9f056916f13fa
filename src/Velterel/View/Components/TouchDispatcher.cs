/*
 * Classifies a touch on this object as a tap or a swipe and raises events for each. A touch that
 * begins on the object fires OnTouched at once with the data from SetData and claims that finger.
 * Moves past a distance threshold mark it as a swipe and fix its direction. On release either
 * OnTouchUp or OnSwipe fires, then the state resets for the next touch.
 */
using System;
using System.Collections.Generic;
using Velterel.Constants;
using Velterel.Utils;
using UnityEngine;

namespace Velterel.View.Components
{
  public class TouchDispatcher : MonoBehaviour
  {
    /// <summary>
    /// The empty default delegates let the events be invoked with no subscribers.
    /// </summary>
    public Action<object> OnTouched = delegate(object data) {};
    public Action<object> OnTouchUp = delegate(object data) {};
    public Action<TouchUtil.SwipeDirection> OnSwipe = delegate(TouchUtil.SwipeDirection data) {};

    private object _data;
    private Vector2 _startTouchPosition = Vector2.zero;
    private int _fingerId = -1;
    private bool _use2DRaycast;
    private bool _wasTouchBegin;
    private bool _wasDrag;
    private TouchUtil.SwipeDirection _swipeDirection;

    public void SetData(object data)
    {
      _data = data;
    }
    
    private void Start()
    {
      _use2DRaycast = GetComponent<Collider2D>() != null || GetComponentsInChildren<Collider2D>().Length > 0;
    }

    public void Update()
    {
      // _wasTouchBegin keeps a second touch from replacing the tracked one until that touch ends.
      if (TouchUtil.IsTouchBegin() && !_wasTouchBegin)
      {
        List<TouchUtil.TouchData> touches = TouchUtil.GetTouchesBy(TouchPhase.Began);
        foreach (TouchUtil.TouchData data in touches)
        {
          if (ColliderUtil.RaycastScreenPointWithBlocking(
            gameObject, _use2DRaycast, data.Position.x, data.Position.y))
          {
            OnTouched(_data);
            _startTouchPosition = data.Position;
            _fingerId = data.FingerId;
            _wasTouchBegin = true;
            _wasDrag = false;
            break;
          }
        }
      }
      else if (TouchUtil.IsTouchMove(_fingerId))
      {
        if (_wasTouchBegin && !_wasDrag)
        {
          Vector2 position = TouchUtil.GetTouchPosition(_fingerId);
          Vector2 delta = position - _startTouchPosition;
          // The threshold is a fraction of screen width, so it scales with the display. Direction
          // goes to the larger axis, with ties going horizontal: delta (30, -40) gives Bottom.
          // Only the first crossing counts; later moves do not change the direction.
          if (delta.magnitude > Screen.width * Config.InterpretedAsDragFactor)
          {
            _swipeDirection =
              Mathf.Abs(delta.x) >= Mathf.Abs(delta.y)
                ? (delta.x > 0.0f ? TouchUtil.SwipeDirection.Right : TouchUtil.SwipeDirection.Left)
                : (delta.y > 0.0f ? TouchUtil.SwipeDirection.Top : TouchUtil.SwipeDirection.Bottom);
            _wasDrag = true;
          }
        }
      }
      else if (TouchUtil.IsTouchEnd(_fingerId) && _wasTouchBegin)
      {
        if (!_wasDrag)
        {
          OnTouchUp(_data);
        }
        else
        {
          OnSwipe(_swipeDirection);
        }
        _wasTouchBegin = false;
        _wasDrag = false;
        _fingerId = -1;
      }
    }
  }
}
