/*
 * Trigger zone that tracks whether a GhostContainer collider is inside it. While the trigger is
 * active, each frame it calls CheckVisibleWhenSpotted on the GhostContainer.instance singleton,
 * not on the collider's own component. InactivateForSeconds, Inactivate and Activate switch that
 * check, and each cancels any pending timed reactivation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SagoEngine;

public class VictimLightAnimatorContainer : Container {

	private bool containsGhost = false;
	private GhostContainer ghost;
	private bool activeTrigger = true;
	
	void Start () {
		ghost = GhostContainer.instance;
	}
	
	void OnEnable()
	{
		myTransform = GetComponent<Transform>();
	}
	
	void Update () {
		CheckContainsGhost();
	}
	
	private void OnTriggerEnter2D(Collider2D other)
	{
		GhostContainer otherGhost = other.GetComponent<GhostContainer>();
		
		if (otherGhost != null)
		{
			containsGhost = true;
		}
	}
	
	/// <summary>
	/// One flag, not a count: any ghost collider leaving clears it, even if another is still
	/// inside.
	/// </summary>
	private void OnTriggerExit2D(Collider2D other)
	{
		GhostContainer otherGhost = other.GetComponent<GhostContainer>();
		
		if (otherGhost != null)
		{
			containsGhost = false;
		}
	}
	
	private void CheckContainsGhost()
	{
		if (containsGhost && activeTrigger)
		{
			ghost.CheckVisibleWhenSpotted();
		}
	}
	
	public void InactivateForSeconds(float inactiveTime)
	{
		activeTrigger = false;
		// The coroutine is started by name so StopCoroutine by name can cancel a pending timer;
		// calling again restarts the countdown.
		StopCoroutine("ActivateAfterSeconds");
		StartCoroutine("ActivateAfterSeconds", inactiveTime);
	}
	
	public void Inactivate()
	{
		StopCoroutine("ActivateAfterSeconds");
		activeTrigger = false;
	}
	
	public void Activate()
	{
		StopCoroutine("ActivateAfterSeconds");
		activeTrigger = true;
	}
	
	private IEnumerator ActivateAfterSeconds(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		Activate();
	}
}
