using System;
using UnityEngine;

/// <summary>
/// Base of the game's MonoBehaviours.
/// </summary>
public class Container : MonoBehaviour
{
	public Transform myTransform;
	
	protected void RemoveListener(string eventType, Action handler)
	{
		Messenger.RemoveListener(eventType, handler);
	}
}
