/*
 * Plays the intro: Start loads seven victim animations from Resources, waits for the ghost
 * container's intro routine, then slides the play button and logo to x = 0. It then starts a chain
 * of coroutines in which the victim runs across the screen and the ghost follows after a delay:
 * scared, run left, old man right, woman right, twins left, boy right, then old man right again.
 * Each link checks the shared hasPressedPlay flag, which StopEverything sets on the
 * StartButtonPressed message. A play press therefore ends the chain after the current run and cuts
 * short any stoppable move.
 */
using UnityEngine;
using System.Collections;
using SagoEngine;

public class VictimIntroAnimatorContainer : Container
{
	/// <summary>
	/// Must carry a GhostIntroAnimatorContainer; Start reads it from this transform, and every
	/// ghost animation call goes through it.
	/// </summary>
	public Transform introGhostTransform;
	public Transform parentTransform;
	public Transform playButtonTransform;
	public Transform logoTransform;
	public Transform ghostGoalSpot;
	public Transform ghostStartSpot;
	public Transform victimStartSpot;
	public Renderer ghostFadeRenderer;
	public Color introFadeColor;
	public MeshAnimationAsset loaderAsset;
	public MeshAnimator loaderAnimator;
	/// <summary>
	/// World units to the left of the camera's left viewport edge at which the woman's run starts.
	/// </summary>
	public float leftEdgeOffset = 0.8f;
	/// <summary>
	/// Uniform scale for the old man's and the boy's right runs, which SetScaleAndZ also places at
	/// z = -1.7.
	/// </summary>
	public float bigScale = 2f;
	
	/// <summary>
	/// Growth rate of the ghost's chase speed in MoveGhostDelayed: each frame the speed is
	/// multiplied by 1 + deltaTime * ghostAcceleration.
	/// </summary>
	public float ghostAcceleration;
	public float playButtonSpeed;
	public float firstScareDelay;
	public float beforeRunDelay;
	
	/// <summary>
	/// Each run has a Time (seconds the victim moves), a Speed (world units per second) and a
	/// GhostDelay (seconds before the ghost starts); a time of 4 at speed 2 covers 8 units.
	/// </summary>
	public float oldManRunLeftTime;
	public float oldManRunLeftSpeed;
	public float oldManRunRightTime;
	public float oldManRunRightSpeed;
	public float oldManRunRightGhostDelay;
	
	public float womanRunRightTime;
	public float womanRunRightSpeed;
	public float womanRunRightGhostDelay;
	public float womanRunRightY;
	public float womanRunRightScale;
	
	public float twinsRunningLeftTime;
	public float twinsRunningLeftSpeed;
	public float twinsRunningLeftGhostDelay;
	public float twinsRunningLeftY;
	public float twinsRunningLeftScale;

	public float boyRunningRightTime;
	public float boyRunningRightSpeed;
	public float boyRunningRightGhostDelay;
	
	/// <summary>
	/// Scratch lists that GetAnimationFromResources fills and CreateAnimateQueued reads straight
	/// away; they are reset to null before every load, so each AnimateQueued gets its own lists.
	/// </summary>
	private System.Collections.Generic.List<MeshAnimationAsset> _loadedAnimList;
	private System.Collections.Generic.List<MeshAnimationAsset> _loadedAnimList_Light;
	private GhostIntroAnimatorContainer ghostIntroAnimatorContainer;
	
	private AnimateQueued oldManIdleAnimator;
	private AnimateQueued oldManScaredAnimator;
	private AnimateQueued oldManRunLeftAnimator;
	private AnimateQueued oldManRunRightAnimator;
	
	private AnimateQueued womanRunRightAnimator;
	private AnimateQueued womanRunLeftAnimator;
	
	private AnimateQueued boyRunningLeftAnimator;
	private AnimateQueued boyRunningRightAnimator;
	
	private AnimateQueued twinsRunningLeftAnimator;
	private AnimateQueued twinsRunningRightAnimator;
	
	/// <summary>
	/// Set only by StopEverything; every coroutine in the run chain and every stoppable move checks
	/// it.
	/// </summary>
	private bool hasPressedPlay = false;
	/// <summary>
	/// Set when the first left run starts, by whichever comes first, a play press or
	/// OldManRunLeftDelayed; it keeps that run from starting twice and skips the scared reaction
	/// once the run has begun.
	/// </summary>
	private bool hasAnimatedOldmanLeft = false;
	
	private int loaderStep;
	private int loaderGoalStep;
	
	bool movedLogo;	
	
	private void OnEnable()
	{
		Messenger.AddListener("StartButtonPressed",StopEverything);
	}
	
	private void OnDisable()
	{
		RemoveListener("StartButtonPressed",StopEverything);
	}
	
	private void StopEverything()
	{
		hasPressedPlay = true;

		
		// Passes stoppable false, so the ghost still reaches ghostGoalSpot even though
		// hasPressedPlay is already true.
		StartCoroutine(MoveObjToSpotAndScale(introGhostTransform, ghostGoalSpot, 1.5f, 0.4f, false));	
		ghostIntroAnimatorContainer.AnimateBoo();
		
		Messenger.Broadcast("For Parents Fade Out");
		Messenger.Broadcast("Hide Cross Promo");
		
		// If play is pressed before the scheduled left run, the run starts here, and
		// OldManRunLeftDelayed then skips its own run because the flag is already set.
		if (!hasAnimatedOldmanLeft)
		{
			hasAnimatedOldmanLeft = true;
			
			if(oldManRunLeftAnimator != null)
			{
				oldManRunLeftAnimator.Animate();
				StartCoroutine(Move(oldManRunLeftTime, oldManRunLeftSpeed, Vector3.left, 0.15f, 4));
			}
			else
			{
				// Without a left-run animator, the first Renderer found on this object or its
				// children is hidden instead.
				GetComponentInChildren<Renderer>().enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Suffix added to every resource path; it is empty unless Start has flagged a low-memory
	/// device.
	/// </summary>
	static string GetLowMemExtension()
	{
		return RoomsHandler.isLowMemoryDevice ? "_LowMem" : string.Empty;
	}
	
	private IEnumerator Start()
	{
		// systemMemorySize is in megabytes, so devices under 384 MB load the _LowMem variants;
		// this must run before the first CreateAnimateQueued call.
		if(SystemInfo.systemMemorySize < 384)
			RoomsHandler.isLowMemoryDevice = true;
		
		ghostIntroAnimatorContainer = introGhostTransform.GetComponent<GhostIntroAnimatorContainer>();
		
		myTransform = GetComponent<Transform>();
		
		loaderAnimator.Animation = loaderAsset;
		
		// The loader moves one frame before each of the seven loads and to frame 7 after the last,
		// then is hidden; Resources.Load is synchronous, so all of this runs before Start's first
		// yield.
		loaderAnimator.Jump(0);
		oldManIdleAnimator = CreateAnimateQueued("oldman_Idle_2");
		
		loaderAnimator.Jump(1);
		oldManScaredAnimator = CreateAnimateQueued("oldman_Reaction_1");
		
		loaderAnimator.Jump(2);
		oldManRunLeftAnimator = CreateAnimateQueued("oldman_RunningLeft");
		
		loaderAnimator.Jump(3);
		oldManRunRightAnimator = CreateAnimateQueued("oldman_RunningRight");
		
		loaderAnimator.Jump(4);
		womanRunRightAnimator = CreateAnimateQueued("woman_RunningRight");
		
		loaderAnimator.Jump(5);
		boyRunningRightAnimator = CreateAnimateQueued("boy_RunningRight");

		loaderAnimator.Jump(6);
		twinsRunningLeftAnimator = CreateAnimateQueued("twins_RunningLeft");
		
		loaderAnimator.Jump(7);
		
		loaderAnimator.renderer.enabled = false;
		
		yield return new WaitForSeconds(0.15f);
		
		StartCoroutine(FadeGhostColor());
		
		// Yielding on the ghost's own coroutine holds the rest of Start until that intro routine
		// ends.
		yield return ghostIntroAnimatorContainer.StartCoroutine(ghostIntroAnimatorContainer.AnimateIntroRoutine());
		
		Messenger.Broadcast("For Parents Fade In");
		Messenger.Broadcast("Show Cross Promo");
		
		Messenger.Broadcast<float>("Music Start", 0.25f);
		
		if (!movedLogo)
		{
			StartCoroutine(MoveToMiddle(playButtonTransform, 1.5f));	
			StartCoroutine(MoveToMiddle(logoTransform, 1.5f));
			movedLogo = true;
		}
		
		oldManIdleAnimator.Animate();
		
		// Ghost and victim ease to their start spots at scale 1 over 1.5 s; both moves are
		// stoppable, so a play press leaves them where they are.
		StartCoroutine(MoveObjToSpotAndScale(introGhostTransform, ghostStartSpot, 1f, 1.5f, true));	
		StartCoroutine(MoveObjToSpotAndScale(myTransform, victimStartSpot, 1f, 1.5f, true));
		ghostIntroAnimatorContainer.AnimateLeft(4);

		// The 0.65 s and 0.85 s waits time the ghost's reversed-left and second boo animations;
		// each is skipped if play was pressed in the meantime.
		yield return new WaitForSeconds(0.65f);
		
		if (!hasPressedPlay)
			ghostIntroAnimatorContainer.AnimateLeftReversed();
		
		yield return new WaitForSeconds(0.85f);
		
		if (!hasPressedPlay)
			ghostIntroAnimatorContainer.AnimateBoo2();
		
		StartCoroutine(GetScaredDelayed());
	}
	
	/// <summary>
	/// Writes to sharedMaterial, so every renderer using that material fades too; alpha goes from 1
	/// to 0 on an ease-out curve over 1.25 s while the RGB of introFadeColor stays fixed.
	/// </summary>
	private IEnumerator FadeGhostColor()
	{
		if (ghostFadeRenderer && ghostFadeRenderer.sharedMaterial != null)
		{
			float currentLerpValue = 0f;
			float startTime = Time.time;
			
			Color startColor = introFadeColor;
			startColor.a = 1f;
			ghostFadeRenderer.sharedMaterial.color = startColor;
			
			Color endColor = introFadeColor;
			endColor.a = 0f;
			
			while(currentLerpValue < 1)
			{
				float elapsedTime = Time.time - startTime;
				currentLerpValue = (float)Cubic.EaseOut(elapsedTime, 0, 1, 1.25f);
				
				// Clamping to 1 lands exactly on the end colour and is what ends the loop.
				currentLerpValue = Mathf.Min(1f, currentLerpValue);
				
				ghostFadeRenderer.sharedMaterial.color = Color.Lerp(startColor, endColor, currentLerpValue);
				
				yield return null;
			}
		}
	}
	
	private IEnumerator GetScaredDelayed()
	{
		yield return new WaitForSeconds(firstScareDelay);
		
		// The reaction plays only if a play press hasn't already started the left run.
		if (!hasAnimatedOldmanLeft)
		{		
			if (oldManScaredAnimator != null)
				oldManScaredAnimator.Animate();	
		}
			
		StartCoroutine(OldManRunLeftDelayed());
	}
	
	private IEnumerator OldManRunLeftDelayed()
	{
		yield return new WaitForSeconds(beforeRunDelay);
		
		if (!hasAnimatedOldmanLeft)
		{
			if (oldManRunLeftAnimator != null)
				oldManRunLeftAnimator.Animate();
			
			yield return StartCoroutine(Move(oldManRunLeftTime, oldManRunLeftSpeed, Vector3.left, 0.15f, 4));
		}
		
		hasAnimatedOldmanLeft = true;
		
		if (!hasPressedPlay)
			StartCoroutine(OldManRunRightBig());
	}
	
	/// <summary>
	/// Reads goalTransform.position every frame, so a moving goal is followed; when stoppable, the
	/// loop exits at its first check after play is pressed and leaves the object part way.
	/// </summary>
	private IEnumerator MoveObjToSpotAndScale(Transform moveTransform, Transform goalTransform, float goalScale, float moveTime, bool stoppable)
	{
		Vector3 startPos = moveTransform.position;
		Vector3 startScale = moveTransform.localScale;
		Vector3 goalScaleF3 = new Vector3(goalScale, goalScale, goalScale);
		float currentLerpValue = 0f;
		float startTime = Time.time;
		
		while(currentLerpValue < 1)
		{
			if (stoppable && hasPressedPlay) break;
			
			float elapsedTime = Time.time - startTime;
			currentLerpValue = (float)Cubic.EaseOut(elapsedTime, 0, 1, moveTime);
			
			currentLerpValue = Mathf.Min(1f, currentLerpValue);
			
			moveTransform.position = Vector3.Lerp(startPos, goalTransform.position, currentLerpValue);	
			moveTransform.localScale = Vector3.Lerp(startScale, goalScaleF3, currentLerpValue);
			
			yield return null;
		}
	}
	
	private IEnumerator MoveToMiddle(Transform moveTransform, float moveTime)
	{
		Vector3 startPos = moveTransform.position;
		Vector3 endPos = moveTransform.position;
		// Only x goes to 0; y and z keep their start values.
		endPos.x = 0f;
		float currentLerpValue = 0f;
		float startTime = Time.time;
		
		while(currentLerpValue < 1)
		{
			float elapsedTime = Time.time - startTime;
			currentLerpValue = (float)Cubic.EaseOut(elapsedTime, 0, 1, moveTime);
			
			currentLerpValue = Mathf.Min(1f, currentLerpValue);
			
			moveTransform.position = Vector3.Lerp(startPos, endPos, currentLerpValue);	
			
			yield return null;
		}
	}
	
	private IEnumerator OldManRunRightBig()
	{
		if (oldManRunRightAnimator != null)
		{
			// Victim at x = -8 and ghost at x = -6.3; the z of -1.7 matches what SetScaleAndZ sets
			// just below.
			myTransform.position = new Vector3(-8f, 0f, -1.7f);
			introGhostTransform.position = new Vector3(-6.3f, 0f, -1.7f);
			
			oldManRunRightAnimator.Animate();
			
			SetScaleAndZ(bigScale, -1.7f);
			
			// The ghost animation starts at frame 20 here, against frame 4 on the first left run.
			yield return StartCoroutine(Move(oldManRunRightTime, oldManRunRightSpeed, Vector3.right, oldManRunRightGhostDelay, 20));
		}
		
		if (!hasPressedPlay)
			StartCoroutine(WomanRunRight());
	}
	
	private IEnumerator WomanRunRight()
	{
		if (womanRunRightAnimator != null)
		{
			myTransform.position = new Vector3(-4.4f, 0.8f, -1f);
			introGhostTransform.position = new Vector3(-4.1f, 0.8f, -1f);
			
			womanRunRightAnimator.Animate();
			
			// Both are then placed leftEdgeOffset units left of the camera's left edge, at x =
			// ViewportToWorldPoint(0,0,0).x - leftEdgeOffset; SetScaleAndZ and SetY then set z and
			// y.
			myTransform.position = new Vector3(Camera.main.ViewportToWorldPoint(Vector3.zero).x - leftEdgeOffset, 0f, 0f);
			introGhostTransform.position = new Vector3(Camera.main.ViewportToWorldPoint(Vector3.zero).x - leftEdgeOffset, 0f, 0f);
			
			SetScaleAndZ(womanRunRightScale, -1f);
			SetY(womanRunRightY);
			
			yield return StartCoroutine(Move(womanRunRightTime, womanRunRightSpeed, Vector3.right, womanRunRightGhostDelay, 20));
		}
		
		if (!hasPressedPlay)
			StartCoroutine(TwinsRunLeft());
	}
	
	private IEnumerator TwinsRunLeft()
	{
		if (twinsRunningLeftAnimator != null)
		{
			// The twins start on the right at x = 6.5, with the ghost at 4.4, and run left.
			myTransform.position = new Vector3(6.5f, 0.8f, -1f);
			introGhostTransform.position = new Vector3(4.4f, 0.8f, -1f);
			
			twinsRunningLeftAnimator.Animate();
			
			SetScaleAndZ(twinsRunningLeftScale, -1f);
			SetY(twinsRunningLeftY);
			
			yield return StartCoroutine(Move(twinsRunningLeftTime, twinsRunningLeftSpeed, Vector3.left, twinsRunningLeftGhostDelay, 20));
		}
		
		if (!hasPressedPlay)
			StartCoroutine(BoyRunRight());
	}
	
	private IEnumerator BoyRunRight()
	{
		if (boyRunningRightAnimator != null)
		{
			myTransform.position = new Vector3(-9.7f, 0.8f, -1.7f);
			introGhostTransform.position = new Vector3(-7.1f, 0.8f, -1.7f);
			
			boyRunningRightAnimator.Animate();
			
			SetScaleAndZ(bigScale, -1.7f);
			
			yield return StartCoroutine(Move(boyRunningRightTime, boyRunningRightSpeed, Vector3.right, boyRunningRightGhostDelay, 20));
		}
		
		// Loops back to the old man's right run, so the chain repeats until play is pressed.
		if (!hasPressedPlay)
			StartCoroutine(OldManRunRightBig());
	}
	
	/// <summary>
	/// Moves the victim at constant speed for time seconds while MoveGhostDelayed moves the ghost
	/// alongside it; a caller's yield waits only for the victim's loop. This loop doesn't check
	/// hasPressedPlay, so a run in progress always completes.
	/// </summary>
	private IEnumerator Move(float time, float speed, Vector3 direction, float delay, int ghostStartFrame)
	{
		StartCoroutine(MoveGhostDelayed(time, speed, direction, delay, ghostStartFrame));
		while(time > 0)
		{
			myTransform.position += direction * speed * Time.deltaTime;
			time -= Time.deltaTime;
			yield return null;
		}
	}
	
	private IEnumerator MoveGhostDelayed(float time, float speed, Vector3 direction, float delay, int startFrame)
	{
		yield return new WaitForSeconds(delay);
		
		if (!hasPressedPlay)
		{
			// Only an exact left or right picks a ghost animation; the move below runs for any
			// direction.
			if (direction == Vector3.left)
				ghostIntroAnimatorContainer.AnimateLeft(startFrame);
			else if (direction == Vector3.right)
				ghostIntroAnimatorContainer.AnimateRight(startFrame);
			
			// The ghost starts at 0.1 units/s and speeds up each frame until it reaches the
			// victim's speed; with ghostAcceleration 3 at 50 fps the factor is 1.06, so it reaches
			// 2 units/s after about 52 frames.
			float maxSpeed = speed;
		
			speed = 0.1f;
			
			// Running for time - delay seconds makes the ghost stop at about the moment the victim
			// does; with time 4 and delay 0.15 it moves for 3.85 s.
			while(time - delay > 0 && !hasPressedPlay)
			{
				speed *= 1 + Time.deltaTime * ghostAcceleration;
				speed = Mathf.Min(speed, maxSpeed);
				
				introGhostTransform.position += direction * speed * Time.deltaTime;
				time -= Time.deltaTime;
				yield return null;
			}
		}
		
	}
	
	/// <summary>
	/// Victim and ghost get the same uniform scale and z.
	/// </summary>
	private void SetScaleAndZ(float scale, float z)
	{
		myTransform.localScale = new Vector3(scale, scale, scale);
		introGhostTransform.localScale = new Vector3(scale, scale, scale);
		
		Vector3 temp = myTransform.position;
		temp.z = z;
		myTransform.position = temp;
		
		temp = introGhostTransform.position;
		temp.z = z;
		introGhostTransform.position = temp;
	}
	
	private void SetY(float y)
	{
		Vector3 temp = myTransform.position;
		temp.y = y;
		myTransform.position = temp;
		
		temp = introGhostTransform.position;
		temp.y = y;
		introGhostTransform.position = temp;
	}
	
	/// <summary>
	/// Loads the named asset and its _Light asset, each with the low-memory suffix, and wraps what
	/// was found; a missing asset leaves its list null, and that null is passed to AnimateQueued.
	/// </summary>
	public AnimateQueued CreateAnimateQueued(string animationString)
	{
		GetAnimationFromResources(animationString);
		return new AnimateQueued(_loadedAnimList, _loadedAnimList_Light, null, myTransform, false);
	}
	
	void GetAnimationFromResources(string loadAssetString)
	{
		_loadedAnimList = null;
		_loadedAnimList_Light = null;
		
		GetAnimation(ref _loadedAnimList, loadAssetString);
		GetAnimation(ref _loadedAnimList_Light, loadAssetString + "_Light");
	}
	
	/// <summary>
	/// Returns whether the asset was found; the list is created only on the first hit, so a miss
	/// leaves it null.
	/// </summary>
	bool GetAnimation(ref System.Collections.Generic.List<MeshAnimationAsset> animations, string loadAssetString)
	{
		MeshAnimationAsset meshAnimationReference = Resources.Load<MeshAnimationAsset>(loadAssetString + GetLowMemExtension());
		
		if (meshAnimationReference != null)
		{
			if (animations == null)
				animations = new System.Collections.Generic.List<MeshAnimationAsset>();
			animations.Add(meshAnimationReference);
			return true;
		}
		return false;
	}
}
