/*
 * Static helpers that answer touch questions from Unity's Input.touches at the moment of the call:
 * whether any touch began, whether a given finger moved or ended, and where that finger is.
 * GetTouchesBy copies the touches in one phase into TouchData values, and the per-finger checks go
 * through HasTouch on top of it. Each query rescans the touch list, and nothing is kept between
 * frames.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Velterel.Utils
{
  public static class TouchUtil
  {
    public enum SwipeDirection
    {
      Left,
      Right,
      Top,
      Bottom
    }

    public struct TouchData
    {
      public Vector2 Position;
      public int FingerId;

      public TouchData(Vector2 position, int fingerId)
      {
        Position = position;
        FingerId = fingerId;
      }
    }

    public static bool IsTouchBegin()
    {
      return GetTouchesBy(TouchPhase.Began).Count > 0;
    }

    public static bool IsTouchMove(int fingerId)
    {
      return HasTouch(fingerId, TouchPhase.Moved);
    }

    public static bool IsTouchEnd(int fingerId)
    {
      // A cancelled touch counts as ended too, so a finger the system takes away still reads as
      // finished.
      return HasTouch(fingerId, TouchPhase.Ended) || HasTouch(fingerId, TouchPhase.Canceled);
    }

    public static Vector2 GetTouchPosition(int fingerId)
    {
      foreach (Touch touch in Input.touches)
      {
        if (touch.fingerId == fingerId)
        {
          return touch.position;
        }
      }
      // A finger that is not touching gives Vector2.zero, which looks the same as a real touch at
      // the screen origin.
      return Vector2.zero;
    }

    public static List<TouchData> GetTouchesBy(TouchPhase phase)
    {
      var touches = new List<TouchData>();
      if (Input.touchCount > 0)
      {
        foreach (Touch touch in Input.touches)
        {
          if (touch.phase == phase)
          {
            touches.Add(new TouchData(touch.position, touch.fingerId));
          }
        }
      }
      return touches;
    }

    private static bool HasTouch(int fingerId, TouchPhase phase)
    {
      return GetTouchesBy(phase).Exists(data => data.FingerId == fingerId);
    }
  }
}
