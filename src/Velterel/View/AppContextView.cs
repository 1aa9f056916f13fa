/*
 * Unity entry object that creates the app's StrangeIoC context in Awake, passing itself, and
 * starts it.
 */
using strange.extensions.context.impl;
using UnityEngine;
using Velterel.Management;

namespace Velterel.View
{
  public class AppContextView : ContextView
  {
    public Transform Root;

    private void Awake()
    {
      context = new AppContext(this);
      context.Start();
    }
  }
}
