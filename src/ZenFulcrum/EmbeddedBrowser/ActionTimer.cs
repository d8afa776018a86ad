using UnityEngine;
using System.Collections;
using System;
using UnityEngine.Events;

namespace ZenFulcrum.EmbeddedBrowser
{
	/// <summary>
	/// A utility for perform timed, sequential actions.
	/// Starts when the player enters the trigger.
	/// </summary>
	public class ActionTimer : MonoBehaviour {
		[Serializable]
		public class TimedAction
		{
			public float delay; //Delay in seconds to trigger action
			public UnityEvent action; //An event to trigger after delay
		}

		public TimedAction[] thingsToDo;
		bool triggered;

		public void OnTriggerEnter(Collider other)
		{
			// Runs once for the lifetime of the component, and only when the collider has a
			// PlayerInventory.
			if (triggered) return;
			if (!other.gameObject.GetComponent<PlayerInventory>()) return;
			triggered = true;
			StartCoroutine(DoThings());
		}

		IEnumerator DoThings()
		{
			for (int i = 0; i < thingsToDo.Length; i++)
			{
				// Each delay counts from the previous action, so delays 1 and 2 fire at 1s and 3s.
				yield return new WaitForSeconds(thingsToDo[i].delay);
				thingsToDo[i].action.Invoke();
			}

		}
	}
}
