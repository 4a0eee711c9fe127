using UnityEngine;

/// <summary>
/// Base of the plain components that the containers create and call; they act on myTransform.
/// </summary>
public class LightComponentBase {
    protected Transform myTransform;

    public LightComponentBase() {
        
    }

    public LightComponentBase(Transform transform) {
        myTransform = transform;
    }
}
