/*
 * Invokes a callback only when one is set.
 */
using System;

namespace Velterel.Utils
{
  public static class CallbackUtil
  {
    public static void CallIfNotNull(Action callback)
    {
      if (callback != null)
      {
        callback();
      }
    }
  }
}
