using System.Collections.Generic;
using UnityEngine;
using SagoEngine;

/// <summary>
/// Plays a victim clip on the transform's MeshAnimator, with its light clip on lightAnimator when
/// both are given. A null list plays nothing.
/// </summary>
public class AnimateQueued : LightComponentBase {
    private List<MeshAnimationAsset> animations;
    private List<MeshAnimationAsset> lightAnimations;
    private MeshAnimator lightAnimator;

    public AnimateQueued(List<MeshAnimationAsset> animations, List<MeshAnimationAsset> lightAnimations, MeshAnimator lightAnimator, Transform transform, bool animateNow) : base(transform) {
        this.animations = animations;
        this.lightAnimations = lightAnimations;
        this.lightAnimator = lightAnimator;
        if (animateNow) {
            Animate();
        }
    }

    public void Animate() {
        if (animations != null) {
            Play(myTransform.GetComponent<MeshAnimator>(), animations[0]);
        }
        if (lightAnimations != null && lightAnimator != null) {
            Play(lightAnimator, lightAnimations[0]);
        }
    }

    private void Play(MeshAnimator animator, MeshAnimationAsset animation) {
        animator.Animation = animation;
        animator.Jump(0);
    }
}
