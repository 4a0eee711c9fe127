/*
 * Eases localScale toward a goal scale set by SetScale. Each ScaleLoop call covers fixedDeltaTime
 * times scaleTime of the remaining gap. The goal starts as the current scale, so nothing changes
 * until SetScale is called.
 */
using UnityEngine;

public class ScaleOnTouch : LightComponentBase {
    private Vector3 goalScale;
    private float scaleTime;

    public ScaleOnTouch(Transform transform, float scaleTime) : base(transform) {
        this.scaleTime = scaleTime;
        goalScale = myTransform.localScale;
    }

    public void SetScale(Vector3 scale) {
        goalScale = scale;
    }

    public void ScaleLoop() {
        myTransform.localScale = Vector3.Lerp(myTransform.localScale, goalScale, Time.fixedDeltaTime * scaleTime );
    }
}
