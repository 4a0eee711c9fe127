/*
 * Snaps a transform to the position of a given transform or a named scene object. When a
 * MoveSmooth is given, it goes through ForcePosition so the smoothing target also jumps and z is
 * kept.
 */
using UnityEngine;

public class MoveToTransform : LightComponentBase {
    private string dynamicMessage;
    private MoveSmooth moveSmooth;

    public MoveToTransform( Transform myTransform) : this(myTransform,null) {
        
    }

    public MoveToTransform( Transform myTransform, MoveSmooth moveSmooth) : base(myTransform) {
        this.moveSmooth = moveSmooth;
    }

    /// <summary>
    /// Does nothing when no object with that name is found.
    /// </summary>
    public void MoveToTransformOfName(string transformName) {
        GameObject go = GameObject.Find(transformName);
        if (go != null) {
            MoveIt(go.transform.position);
        }
    }

    public void MoveToGivenTransform(Transform tran) {
        MoveIt(tran.position);
    }

    private void MoveIt(Vector3 position) {
        if (moveSmooth != null) {
            moveSmooth.ForcePosition(position);
        } else {
            myTransform.position = position;
        }
    }
}
