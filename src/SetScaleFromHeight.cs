/*
 * Scales a transform by its height on screen, multiplying its original scale by a value lerped
 * from scales.x at the floor edge to scales.y at the bottom of the screen. The edges are found on
 * construction and again on every "Switched Room" message.
 */
using UnityEngine;

public class SetScaleFromHeight : LightComponentBase {
    private Vector3 startScale = Vector3.zero;

    public Vector2 scales; // scales.x at the top edge, scales.y at the bottom
    
    private float topEdge;
    private float bottomEdge;

    public SetScaleFromHeight(Transform setTransform, Vector2 scales) : base(setTransform) {
        startScale = myTransform.localScale;
        this.scales = scales;
        FindFloorEdge();
        Messenger.AddListener("Switched Room", FindFloorEdge);
    }

    /// <summary>
    /// Example: top edge 4, bottom -4 and y 0 give a ratio of 0.5, so scales of (0.5, 1) make 0.75
    /// times the start scale. Lerp clamps the ratio, so scale holds beyond the edges.
    /// </summary>
    public void SetScale() {
        float dist =  topEdge - bottomEdge;

        float placeOnScreen = topEdge - myTransform.position.y;

        float screenLerpValue = placeOnScreen / dist; //0 at top, 1 at bottom
        
        myTransform.localScale = startScale*Mathf.Lerp( scales.x, scales.y, screenLerpValue);

    }

    private void FindFloorEdge() {
        if (Camera.main == null) {
            Debug.LogError("No main camera, unable to setup Scale thingy! Make sure main camera exists before calling this");  
        }
        
        bottomEdge = Camera.main.ViewportToWorldPoint(Vector3.zero).y;
        
        // The floor edge is the y of the object tagged FloorEdge. Without one, it falls back to
        // the top of the camera's view.
        GameObject topEdgeGO = GameObject.FindGameObjectWithTag("FloorEdge");
        
        if (topEdgeGO != null) {
            topEdge = topEdgeGO.transform.position.y;
        } else {
            //in case we forgot to set it up
            topEdge = Camera.main.ViewportToWorldPoint(Vector3.one).y;
        }
    }
}
