/*
 * Eases a transform toward a target point, set either from a touch (TryMove) or directly
 * (ForceMovePos). MoveLoop, scaled by Time.fixedDeltaTime, covers a fixed fraction of the
 * remaining gap on each call. It reports the per-call delta and the position, and signals when the
 * object is within closeEnough. Touch targets are offset vertically by an amount that depends on
 * screen density and the object's height on screen, then clamped to bounds that default to the
 * camera's visible area.
 */
using UnityEngine;

public class MoveSmooth : LightComponentBase {
    public enum HorizontalDirection {
        RIGHT, LEFT
    }
    
    public delegate void DirectionDelegate( HorizontalDirection newDirection);
    public delegate void MoveDelegate( Vector3 move);
    public delegate void MoveDelegateEmpty();
    

    private float moveSpeed = 5f;

    private HorizontalDirection horizontalDirection;

    public bool movementAllowed = true;
    
    public MoveDelegate OnMovedToPos;
    public MoveDelegate OnMovedDelta;
    public DirectionDelegate ChangedHorizontalDirectionDelegate;
    public MoveDelegateEmpty OnDestinationKindOfReached;
    
    private Vector3 moveToPos;
    private float moveSpeedDynamic;
    private float closeEnough;

    /// <summary>
    /// Field initializers read Camera.main on construction, so a main camera must exist by then.
    /// The Set* methods can narrow these bounds afterward.
    /// </summary>
    private float maxY = Camera.main.ViewportToWorldPoint(Vector3.one).y;
    private float minY = Camera.main.ViewportToWorldPoint(Vector3.zero).y;
    private float maxX = Camera.main.ViewportToWorldPoint(Vector3.one).x;
    private float minX = Camera.main.ViewportToWorldPoint(Vector3.zero).x;

    private float screenBottom;
    private float screenTop;
    /// <summary>
    /// Screen DPI divided by screen pixel height. A reported DPI of 0 falls back to 160.
    /// </summary>
    private float dpiOffset;

    private float onHoldOffsetMax;
    private float onHoldOffsetMin;

    private bool limitBounds;

    public MoveSmooth(Transform setTransform, float moveSpeed, float closeEnough, float onHoldOffsetMax, float onHoldOffsetMin, bool limitBounds = true) : base(setTransform) {
        screenBottom = Camera.main.ViewportToWorldPoint(Vector3.zero).y;
        screenTop = Camera.main.ViewportToWorldPoint(Vector3.one).y;
        float dpi = (Screen.dpi == 0 ? 160f : Screen.dpi);
        dpiOffset = dpi / Screen.height;

        this.onHoldOffsetMax = onHoldOffsetMax;
        this.onHoldOffsetMin = onHoldOffsetMin;
        this.moveSpeed = moveSpeed;
        this.closeEnough = closeEnough;
        this.limitBounds = limitBounds;
    }

    public void ForcePosition(Vector3 newPos) {
        moveToPos = newPos;
        moveToPos.z = this.myTransform.position.z;
        myTransform.position = moveToPos;
    }

    /// <summary>
    /// Returns false without changing the target while movement is disabled. horizontalDirection
    /// starts as RIGHT, so the first rightward touch fires nothing. Direction is only tracked when
    /// a listener is set.
    /// </summary>
    public bool TryMove(VirtualTouch.VTouch touch) {
        if (!movementAllowed) {
            return false;
        }
        
        moveSpeedDynamic = moveSpeed;
        Vector3 newPos = Camera.main.ScreenToWorldPoint(touch.position);
        // Shifts the target vertically by the height-dependent offset, so the object sits off the
        // touch point.
        newPos.y += GetScreenAndHeightRelativeOffset();
        if (limitBounds) {
          newPos.y = Mathf.Min(newPos.y, maxY);
          newPos.y = Mathf.Max(newPos.y, minY);
          newPos.x = Mathf.Min(newPos.x, maxX);
          newPos.x = Mathf.Max(newPos.x, minX);
        }

        moveToPos = newPos;
        moveToPos.z = this.myTransform.position.z;
        
        
        if (ChangedHorizontalDirectionDelegate != null) {
            if (newPos.x > myTransform.position.x && horizontalDirection == HorizontalDirection.LEFT) {
                horizontalDirection = HorizontalDirection.RIGHT;
                ChangedHorizontalDirectionDelegate( horizontalDirection);
            } else if (newPos.x < myTransform.position.x && horizontalDirection == HorizontalDirection.RIGHT) {
                horizontalDirection = HorizontalDirection.LEFT;
                ChangedHorizontalDirectionDelegate( horizontalDirection);
            }    
        }
        
        return true;
    }

    public void ForceMovePos(Vector3 newPos, float newSpeed = -1f) {
        // A speed of 0 or less, including the default, restores the base speed.
        if (newSpeed > 0f) {
            moveSpeedDynamic = newSpeed;
        } else {
            moveSpeedDynamic = moveSpeed;   
        }
        
        moveToPos = newPos;
        moveToPos.z = this.myTransform.position.z;
    }

    public void MoveLoop() {
        Vector3 originalPos = myTransform.position;
        // t is fixedDeltaTime times speed. Example: speed 5 with a fixed step of 0.02 covers 10%
        // of the remaining gap per call, so the target is approached but never exactly reached.
        myTransform.position = Vector3.Lerp(myTransform.position, moveToPos, Time.fixedDeltaTime * moveSpeedDynamic);
        if (OnMovedDelta != null) {
            // The value is the previous position minus the new one, which is opposite in sign to
            // the movement.
            OnMovedDelta(originalPos - myTransform.position); //moveSum is a difference
        }
        if (OnMovedToPos != null) {
            OnMovedToPos(myTransform.position); //where we are at in this moment
        }
        
        Vector2 diff = (Vector2)myTransform.position - (Vector2)moveToPos;
        // Compares only x and y. Fires on every call while the object is within range, not just
        // once.
        if (diff.magnitude < closeEnough && OnDestinationKindOfReached != null) {
            OnDestinationKindOfReached();
        }
    }

    /// <summary>
    /// The ratio comes from the object's current y, not the touch. At the top it gives
    /// onHoldOffsetMax, at the bottom onHoldOffsetMin, and halfway their average. That value is
    /// then scaled by dpiOffset times orthographicSize over 2.
    /// </summary>
    public float GetScreenAndHeightRelativeOffset() {
        float verticalScreenDist = screenTop - screenBottom;

        float placeOnScreen = screenTop - myTransform.position.y;

        float onScreenRatio = placeOnScreen / verticalScreenDist; //0 at top, 1 at bottom
        
        float screenAndPosScale = Mathf.Lerp( onHoldOffsetMax, onHoldOffsetMin, onScreenRatio );
        
        return screenAndPosScale * (dpiOffset * Camera.main.orthographicSize) / 2f;

    }

    public void SetMinX(float x) {
        minX = x;
    }

    public void SetMaxX(float x) {
        maxX = x;
    }

    public void SetMaxY(float y) {
        maxY = y;
    }

    public void SetMinY(float y) {
        minY = y;
    }
    
}
