/*
 * Runs an action after a delay on one lazily created, scene-surviving component, so pending calls
 * outlive scene loads.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Velterel.Service {
	public class DelayCallManager : MonoBehaviour {
		private static DelayCallManager _instance;

		public static DelayCallManager Instance {
			get {
				if (_instance == null) {
					var managerObject = new GameObject("DelayCallManager");
					DontDestroyOnLoad(managerObject);
					_instance = managerObject.AddComponent<DelayCallManager>();
				}
				return _instance;
			}
		}

		public void DelayMethodCall(Action method, float delay) {
			StartCoroutine(DelayMethodCallCoroutine(method, delay));
		}

		private IEnumerator DelayMethodCallCoroutine(Action method, float delay) {
			// WaitForSeconds counts scaled time, so Time.timeScale stretches or pauses the delay.
			yield return new WaitForSeconds(delay);
			method();
		}
	}
}
