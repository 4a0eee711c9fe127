using System.Collections;
using UnityEngine;
using SagoEngine;

/// <summary>
/// Plays the title-screen ghost clips on the MeshAnimator of its own object.
/// </summary>
public class GhostIntroAnimatorContainer : Container
{
	public MeshAnimationAsset introAnimation;
	public MeshAnimationAsset booAnimation;
	public MeshAnimationAsset boo2Animation;
	public MeshAnimationAsset leftAnimation;
	public MeshAnimationAsset leftReversedAnimation;
	public MeshAnimationAsset rightAnimation;
	public float introTime;
	
	public IEnumerator AnimateIntroRoutine()
	{
		Play(introAnimation, 0);
		yield return new WaitForSeconds(introTime);
	}
	
	public void AnimateBoo()
	{
		Play(booAnimation, 0);
	}
	
	public void AnimateBoo2()
	{
		Play(boo2Animation, 0);
	}
	
	public void AnimateLeft(int startFrame)
	{
		Play(leftAnimation, startFrame);
	}
	
	public void AnimateLeftReversed()
	{
		Play(leftReversedAnimation, 0);
	}
	
	public void AnimateRight(int startFrame)
	{
		Play(rightAnimation, startFrame);
	}
	
	private void Play(MeshAnimationAsset animation, int startFrame)
	{
		MeshAnimator meshAnimator = GetComponent<MeshAnimator>();
		meshAnimator.Animation = animation;
		meshAnimator.Jump(startFrame);
	}
}
