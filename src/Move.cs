/*
 * Moves a transform either to a list of plain waypoints, one axis at a time (DoMove), or along a
 * chain of PathPoint objects (DoPathMove). Both are coroutines that advance one step per frame.
 * Both fire direction delegates for animation and Moving with the position on every step.
 * DoPathMove captures pathMovingStamp when it starts, and StopMoving or a newer DoPathMove bumps
 * that stamp, which ends the older run. DoMove instead watches the isMoving, isMovingX, isMovingY,
 * isResettingY and stopIterating flags that StopMoving clears. curDestinations, curDestIndex and
 * curSpeedMultiplier stay behind after DoPathMove, so GetTimeLeftOnPath can estimate the remaining
 * time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Move : LightComponentBase {
    public delegate void ReachDelegate();
    public delegate void MoveDelegate(float speedMultiplier);
    public delegate void MoveWithVectorDelegate(Vector3 position);
    public delegate void OnSubGoalReachedDelegate(Vector2 position);

    /// <summary>
    /// Base speed per axis in world units per second. The speed actually applied is the base speed
    /// times the axis multiplier times curSpeedMultiplier.
    /// </summary>
    private float moveSpeedX = 1f;
    private float moveSpeedY = 1f;
    private float moveSpeedMultiplierX = 1f;
    private float moveSpeedMultiplierY = 1f;
    public bool fixedY; // fix to a vertical pos first
    public float fixedYValue; // which Y-pos
    public bool shouldSendReachedMessage;

    public ReachDelegate ReachedDestination;
    public ReachDelegate ReachedFinalPathPoint;
    public ReachDelegate PantingDelegate;
    public MoveDelegate MovingRight;
    public MoveDelegate MovingLeft;
    public MoveDelegate MovingUp;
    public MoveDelegate MovingDown;
    public MoveDelegate ChangeSpeedMultiplierDelegate;
    public MoveWithVectorDelegate Moving;
    public OnSubGoalReachedDelegate OnSubGoalReached;
    
    public string[] messagesForStopMoving;
    public string moveToTranMessage;
    public string messageForDisable;

    private bool isMoving;
    private bool isResettingY; // for those who has fixedY
    private bool isMovingX;
    private bool isMovingY;

    /// <summary>
    /// DoPathMove increments this when it starts, and so does StopMoving. A running DoPathMove
    /// compares its own captured copy every frame and quits as soon as the two differ.
    /// </summary>
    private int pathMovingStamp;

    private float moveToX;
    private float moveToY;

    /// <summary>
    /// StopMoving sets this and DoMove clears it when it starts. DoMove checks it after each
    /// waypoint to break out of the waypoint loop.
    /// </summary>
    private bool stopIterating;

    private bool reachedY;
    private bool reachedX;
    private float pantingChance;
    /// <summary>
    /// Direction delegate fired last in path mode, so a run of segments in the same direction fires
    /// it only once. Setting it to null makes the next segment fire again.
    /// </summary>
    private MoveDelegate saveMoveDelegate;
    /// <summary>
    /// Axis multiplier of the current leg. It feeds the per-frame progress in DoPathMove and the
    /// value that OverrideSpeedMultiplier passes to its delegate.
    /// </summary>
    private float dirMultiplier;
    private PathPoint[] curDestinations;
    private float curSpeedMultiplier;
    private int curDestIndex;
    /// <summary>
    /// Time.time when DoPathMove passed its last point. After that, GetTimeLeftOnPath returns minus
    /// the seconds elapsed since then.
    /// </summary>
    private float leftRoomTimeStamp;
    private bool panting;
    private bool isPathMoving;


    /// <summary>
    /// Only this constructor sets pantingChance. With the other constructor it stays 0, and since
    /// Random.value &lt; 0 is never true, panting never starts.
    /// </summary>
    public Move( Transform transform, float speedX, float speedY, float speedXMultiplier, float speedYMultiplier, float fixedYPos, float pantingChance) : base( transform) {
        SetSpeeds( speedX, speedY, speedXMultiplier, speedYMultiplier);
        fixedY = true;
        fixedYValue = fixedYPos;
        this.pantingChance = pantingChance;
    }

    public Move( Transform transform, float speedX, float speedY,  float speedXMultiplier, float speedYMultiplier ) : base( transform) {
        SetSpeeds( speedX, speedY, speedXMultiplier, speedYMultiplier);
        fixedY = false;
    }

    private void SetSpeeds(float speedX, float speedY, float speedMultiplierX, float speedMultiplierY) {
        this.moveSpeedX = speedX;
        this.moveSpeedY = speedY;
        this.moveSpeedMultiplierX = speedMultiplierX;
        this.moveSpeedMultiplierY = speedMultiplierY;
    }

    public void SetFixedY(float fixedYPos) {
        fixedYValue = fixedYPos;
    }

    public void SetMoveSpeedX(float moveSpeedX) {
        this.moveSpeedX = moveSpeedX;
    }

    /// <summary>
    /// Fires only for exactly 1 or -1, the values GetDirection returns. Any other value fires
    /// nothing.
    /// </summary>
    private void DelegateHorizontalDirection(float direction, float speedMultiplier) {
        if (direction == 1f && MovingRight != null) {
            MovingRight(speedMultiplier);
        } else if (direction == -1f && MovingLeft != null) {
            MovingLeft(speedMultiplier);
        }
    }

    private void DelegateVerticalDirection(float direction, float speedMultiplier) {
        if (direction == 1f && MovingUp != null) {
            MovingUp(speedMultiplier);
        } else if (direction == -1f && MovingDown != null) {
            MovingDown(speedMultiplier);
        }
    }

    /// <summary>
    /// A unit direction counts as vertical only when its y part is above 0.9 in size, roughly
    /// within 26 degrees of straight up or down. Diagonals therefore count as horizontal.
    /// </summary>
    private bool IsVertical(Vector2 dir) {
        //lock us down mainly (not walk but lock it).
        if (Mathf.Abs(dir.y) > 0.9f) {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Returns true for vertical directions so the caller switches to the Y speed and multiplier.
    /// The delegate fires only when it differs from saveMoveDelegate. A zero vector fires nothing
    /// and returns false.
    /// </summary>
    private bool DelegatePathDirection(Vector2 dir, float speedMultiplier) {
        bool isY = IsVertical(dir);
        if (isY) {
            if (dir.y < 0f) {

                if (MovingDown != null && saveMoveDelegate != MovingDown) {
                    MovingDown(speedMultiplier * moveSpeedMultiplierY);
                    saveMoveDelegate = MovingDown;
                }
                
            }
            else if (dir.y > 0f) {

                if (MovingUp != null && saveMoveDelegate != MovingUp) {
                    MovingUp(speedMultiplier * moveSpeedMultiplierY);
                    saveMoveDelegate = MovingUp;
                }
                
            } 
            return true;
        }
            if (dir.x < 0f) {

                if (MovingLeft != null && saveMoveDelegate != MovingLeft) {
                    MovingLeft(speedMultiplier * moveSpeedMultiplierX);
                    saveMoveDelegate = MovingLeft;
                }
                
            }
            else if (dir.x > 0f) {

                if (MovingRight != null && saveMoveDelegate != MovingRight) {
                    MovingRight(speedMultiplier * moveSpeedMultiplierX);
                    saveMoveDelegate = MovingRight;
                }
                
            }
        return false;
    }

    /// <summary>
    /// Clearing the flags ends DoMove's inner loops after their current frame, and stopIterating
    /// stops its later waypoints. Bumping the stamp ends any DoPathMove, including its endless walk
    /// after the last point.
    /// </summary>
    public void StopMoving() {
        isMoving = false;
        isResettingY = false;
        isMovingX = false;
        isMovingY = false;
        pathMovingStamp++;
        stopIterating = true;
        isPathMoving = false;
    }

    /// <summary>
    /// Seconds to cover a segment at the current and axis multipliers. Example: 4 units at speed 2
    /// with multipliers 1 gives 2 seconds. A zero speed or multiplier divides by zero.
    /// </summary>
    private float TimeDist(Vector2 startPos, Vector2 endPos) {
        Vector2 myVel = (endPos - startPos).normalized;
        
        float moveSpeed = this.moveSpeedX * moveSpeedMultiplierX;
        
        if (IsVertical(myVel)) {
            moveSpeed = moveSpeedY * moveSpeedMultiplierY;
        }
        
        float dist = (startPos - endPos).magnitude;

        return dist / (moveSpeed*curSpeedMultiplier);
    }

     /// <summary>
     /// Needs curDestinations from a DoPathMove. It adds the time from the current position to the
     /// current target, then each remaining segment. Example: at index 1 of points 0-2, it adds
     /// position-to-p1 plus p1-to-p2. Panting stops are not counted.
     /// </summary>
     public float GetTimeLeftOnPath() {
        if (curDestIndex == curDestinations.Length) {
            return leftRoomTimeStamp - Time.time;
        }
        
        float timeLeft = TimeDist(myTransform.position, curDestinations[curDestIndex].myTransform.position);

        for (int i = curDestIndex; i < curDestinations.Length; i++) {
            int next = i + 1;
            if (next < curDestinations.Length) {
                timeLeft += TimeDist(curDestinations[i].myTransform.position, curDestinations[next].myTransform.position);
            }
        }

        return timeLeft;

    }

    /// <summary>
    /// Places the transform as if the path had started timeBase seconds ago and returns the index
    /// of the next target. A negative time needs at least two points and returns 0, so point 0
    /// becomes the first target.
    /// </summary>
    private int SetPathIndexAndStartPos(float timeBase) {
        if (timeBase < 0f) {
            Vector2 startPos = curDestinations[0].myTransform.position;
            Vector2 endPos = curDestinations[1].myTransform.position;
            Vector2 myVel = (endPos - startPos).normalized;
            float moveSpeed = moveSpeedX * moveSpeedMultiplierX;
            
            if (IsVertical(myVel)) {
                moveSpeed = moveSpeedY * moveSpeedMultiplierY;
                
            }
            
            // Backs off along the first segment by the elapsed distance, e.g. timeBase -1.5 at
            // speed 2 with multipliers 1 starts 3 units before point 0.
            myTransform.position = startPos - myVel*moveSpeed*curSpeedMultiplier*Mathf.Abs(timeBase);
            return 0;
        }

        // Subtracts whole segment durations. Example: segments of 2 and 3 seconds with timeBase
        // 3.5 leaves 1.5, giving lerp 0.5 on the second segment and a return of 2.
        if (timeBase > 0f && curDestinations.Length > 1) {
            for (int i = 0; i < curDestinations.Length; i++) {
                int next = i + 1;
                
                float timeDist = 0f;
                
                if (next < curDestinations.Length) {
                    timeDist = TimeDist(curDestinations[i].myTransform.position, curDestinations[next].myTransform.position);
                } else {
                    // i am the last,
                    int lastIndex = curDestinations.Length - 1;
                    Vector2 startPos = curDestinations[lastIndex-1].myTransform.position;
                    Vector2 endPos = curDestinations[lastIndex].myTransform.position;
                    // A time beyond the whole path places it 90% along the final segment, still
                    // heading for the last point.
                    myTransform.position = Vector2.Lerp(startPos,endPos,.9f);
                    return lastIndex;
                }
                

                // Uses strict >, so a time exactly at a segment's end stays on that segment with
                // lerp 1.
                if (timeBase > timeDist) {
                    timeBase -= timeDist;
                } else {
                    // remove overshoot
                    float lerpVal = timeBase/timeDist;
                    Vector2 startPos = curDestinations[i].myTransform.position;
                    Vector2 endPos = curDestinations[next].myTransform.position;
                    myTransform.position = Vector2.Lerp(startPos,endPos,lerpVal);
                    return next;
                }

            }
            myTransform.position = curDestinations[0].myTransform.position;
            return 1;

        }

        // Zero time starts at point 0 and heads for point 1; a single point starts there at any
        // later time.
        myTransform.position = curDestinations[0].myTransform.position;
        return 1;
    }

    /// <summary>
    /// Running loops read curSpeedMultiplier every frame, so this changes speed mid-move. The
    /// delegate gets the value times the current leg's axis multiplier, which is 0 before any leg
    /// has set it.
    /// </summary>
    public void OverrideSpeedMultiplier(float speedMultiplier){
        curSpeedMultiplier = speedMultiplier;
        if (ChangeSpeedMultiplierDelegate != null) {
            ChangeSpeedMultiplierDelegate( speedMultiplier * dirMultiplier);
        }
    }

    /// <summary>
    /// Must run as a coroutine and needs at least one point. After the last point it fires
    /// ReachedFinalPathPoint and keeps walking in the last direction until StopMoving or a newer
    /// path.
    /// </summary>
    public IEnumerator DoPathMove(float timeBase, PathPoint[] destinations, float speedMultiplier = 1f){
        pathMovingStamp++;
        int myPathMovingStamp = pathMovingStamp;
        isPathMoving = true;
        saveMoveDelegate = null;

        Vector3 direction = Vector3.zero;
        float moveSpeed = 0f;

        
        curDestinations = destinations;
        
        OverrideSpeedMultiplier(speedMultiplier);
        
        curDestIndex = SetPathIndexAndStartPos(timeBase);
        
        while (curDestIndex < curDestinations.Length ) {
            Vector2 startPos = myTransform.position;

            // A null point ends the walk early. The code after the loop still runs, so
            // ReachedFinalPathPoint can fire.
            if (curDestinations[curDestIndex] == null) {
                break;
            }

            Vector2 endPos = curDestinations[curDestIndex].myTransform.position;
            

            direction = (endPos - startPos).normalized;
            
            // Horizontal values are the default. DelegatePathDirection returns true for a vertical
            // segment, which switches both the speed and the multiplier to Y.
            moveSpeed = moveSpeedX;
            dirMultiplier = moveSpeedMultiplierX;
            if (DelegatePathDirection(direction,curSpeedMultiplier)) {
                moveSpeed = moveSpeedY;
                dirMultiplier = moveSpeedMultiplierY;
            }
            
           
            
            float currentLerpValue = 0f;
            float dist = (endPos - startPos).magnitude;

            // lerpTime is the fraction of the segment covered per second at base speed. Example: 4
            // units at speed 2 gives 0.5, about 120 frames at 60 fps with multipliers of 1.
            float moveTime = dist / moveSpeed;
            float lerpTime = 1f / moveTime;
 
            while ( pathMovingStamp == myPathMovingStamp && currentLerpValue < 1f) {
             
                // The multipliers are applied per frame instead of being folded into lerpTime, so
                // OverrideSpeedMultiplier takes effect partway through a segment.
                currentLerpValue = Mathf.Min(1f, currentLerpValue + lerpTime * Time.deltaTime * curSpeedMultiplier*dirMultiplier);
                myTransform.position = Vector3.Lerp(startPos, endPos, currentLerpValue);
                SendIsMovingDelegate();
                yield return null;
            }

            if (pathMovingStamp != myPathMovingStamp) {
                break;
            }


            // Panting is skipped on low-memory devices. Once started it waits until
            // SetPanting(false) or a stop or new path, and the saved direction is cleared so
            // movement delegates fire again afterwards.
            if (!RoomsHandler.isLowMemoryDevice && curDestinations[curDestIndex].pantingPoint
                && Random.value < this.pantingChance) {
                //stop here
                panting = true;
                // Cleared so the next segment re-fires its direction delegate even if the
                // direction is unchanged.
                saveMoveDelegate = null;
                if (PantingDelegate != null) {
                    PantingDelegate();
                }
                while (panting && pathMovingStamp == myPathMovingStamp) {
                    yield return null;
                }
                if (pathMovingStamp != myPathMovingStamp) {
                    break;
                }
            }
            
            
            curDestIndex++;
        }
        
        // Recorded even when the loop broke early on a null point.
        leftRoomTimeStamp = Time.time;
        

        // Skipped when cancelled, because a newer path or StopMoving has taken over.
        if (pathMovingStamp == myPathMovingStamp &&  ReachedFinalPathPoint != null) {
            ReachedFinalPathPoint();
        }

        //keep walking in the last direction until stopped
        
        while (pathMovingStamp == myPathMovingStamp) {
            // Picks the multiplier by comparing moveSpeed with the base speeds, checking X first.
            // When the X and Y base speeds are equal, the X multiplier is used.
            if (moveSpeed == moveSpeedX) {
                myTransform.position += direction * moveSpeed * Time.deltaTime * curSpeedMultiplier * moveSpeedMultiplierX;
            } else if (moveSpeed == moveSpeedY) {
                myTransform.position += direction * moveSpeed * Time.deltaTime * curSpeedMultiplier * moveSpeedMultiplierY;
            }
            SendIsMovingDelegate();
            yield return null;
        }
    }

    /// <summary>
    /// Must run as a coroutine and needs a non-empty array. For each waypoint it optionally climbs
    /// first to fixedYValue, then moves along X, then along Y, tracing an L-shaped route.
    /// </summary>
    public IEnumerator DoMove(Vector2[] destinations, float speedMultiplier = 1f) {
        stopIterating = false;
        // Local to this call, so the fixed-Y climb happens at most once per call, before the first
        // X leg.
        bool reachedDefaultY = false;
        OverrideSpeedMultiplier (speedMultiplier);

        if (destinations[destinations.Length - 1] != (Vector2) myTransform.position) {

            foreach (Vector2 destination in destinations) {
                reachedY = false;
                reachedX = false;

                moveToX = destination.x;
                moveToY = destination.y;
                isMoving = true;
                while (isMoving) {

                    float direction;
                    if (fixedY && !reachedDefaultY) {
                        // The climb is skipped if the object is already at fixedYValue, already
                        // roughly at the target Y, or already at the target X.
                        if (myTransform.position.y != fixedYValue) {

                            if (!Mathf.Approximately(myTransform.position.y, moveToY)) {
                                
                                if (myTransform.position.x != moveToX) {
                                    direction = GetDirection(fixedYValue, myTransform.position.y);

                                    isResettingY = true;

                                    //Set the animation direction e.g up or down
                                    dirMultiplier = moveSpeedMultiplierY;
                                    DelegateVerticalDirection(direction, curSpeedMultiplier * moveSpeedMultiplierY);
                                    /* Move to the fixed Y position */
                                    while (isResettingY) {
                                        myTransform.position += Vector3.up * direction * moveSpeedY * Time.deltaTime * curSpeedMultiplier * moveSpeedMultiplierY;
                                        SendIsMovingDelegate();
                                        if (HasPassedDestination(direction, fixedYValue, myTransform.position.y)) {
                                            myTransform.position = new Vector3(myTransform.position.x, fixedYValue, myTransform.position.z);
                                            isResettingY = false;
                                            reachedDefaultY = true;
                                        }
                                        yield return null;
                                    }
                                    // Goes back to the isMoving check. If StopMoving cut the climb
                                    // short, isMoving is false and this waypoint ends with neither
                                    // axis reached.
                                    continue;
                                }
                            }
                        }
                    }
                    

                    // Any pass that reaches this line marks the climb as done, so later waypoints
                    // skip it.
                    reachedDefaultY = true;

                    if (!isMoving) {
                        break;
                    }

                    /* Move to the X position */
                    if (!Mathf.Approximately(myTransform.position.x, moveToX)) {
                        direction = GetDirection(moveToX, myTransform.position.x);
                        //Set the animation direction e.g left or right
                        dirMultiplier = moveSpeedMultiplierX;

                        DelegateHorizontalDirection(direction, curSpeedMultiplier * moveSpeedMultiplierX);
                        isMovingX = true;
                        while (isMovingX) {
                            myTransform.position += Vector3.right * direction * moveSpeedX * Time.deltaTime * curSpeedMultiplier * moveSpeedMultiplierX;
                            SendIsMovingDelegate();
                            // HasPassedDestination uses strict comparisons, so landing exactly on
                            // the target takes one more frame. Any overshoot is snapped back to
                            // the exact target.
                            if (HasPassedDestination(direction, moveToX, myTransform.position.x)) {
                                myTransform.position = new Vector3(moveToX, myTransform.position.y, myTransform.position.z);
                                isMovingX = false;
                                reachedX = true;
                            }
                            yield return null;
                        }
                    } else {
                        reachedX = true;
                    }

                    if (!isMoving) {
                        break;
                    }

                    /* Move to the Y position */
                    if (!Mathf.Approximately(myTransform.position.y, moveToY)) {
                        direction = GetDirection(moveToY, myTransform.position.y);
                        isMovingY = true;
                        //Set the animation direction e.g up or down
                        dirMultiplier = moveSpeedMultiplierY;
                        DelegateVerticalDirection(direction, curSpeedMultiplier * moveSpeedMultiplierY);
                        while (isMovingY) {
                            myTransform.position += Vector3.up * direction * moveSpeedY * Time.deltaTime * curSpeedMultiplier * moveSpeedMultiplierY;
                            SendIsMovingDelegate();
                            if (HasPassedDestination(direction, moveToY, myTransform.position.y)) {
                                myTransform.position = new Vector3(myTransform.position.x, moveToY, myTransform.position.z);
                                isMovingY = false;
                                reachedY = true;
                            }
                            yield return null;
                        }
                    } else {
                        reachedY = true;
                    }


                    // One pass through the X and Y legs completes a waypoint, which ends the while
                    // loop.
                    isMoving = false;
                }

                // Only fires when both legs finished. A leg cut short by StopMoving leaves its
                // flag false.
                if (reachedY && reachedX) {
                    if (OnSubGoalReached != null) {
                        OnSubGoalReached(destination);
                    }
                }

                if (stopIterating) {
                    break;
                }
            }
        } else {
            reachedX = true;
            reachedY = true;

            if (OnSubGoalReached != null) {
                foreach (Vector2 destination in destinations) {
                    OnSubGoalReached(destination);
                }
            }
        }
        
        // Uses the flags from the last waypoint processed. The Messenger broadcast carries the
        // final waypoint.
        if (reachedX && reachedY) {
            if (shouldSendReachedMessage) {
                Messenger.Broadcast<Vector2>("Reached", destinations[destinations.Length - 1]);
            }

            if (ReachedDestination != null) {
                ReachedDestination();
            }
        }
        
    }

    private void SendIsMovingDelegate() {
        if (Moving != null) {
            Moving(myTransform.position);
        }
    }

    /// <summary>
    /// Strict comparison: returns false while the value sits exactly on the destination.
    /// </summary>
    private bool HasPassedDestination(float direction, float destination, float alignment) {
        return ( direction == 1f && alignment > destination ) || ( direction == -1f && alignment < destination);

    }

    /// <summary>
    /// Equal values give -1. Callers only call it after an approximate-equality check fails.
    /// </summary>
    private float GetDirection(float moveTo, float alignment) {
        if (moveTo > alignment) {
            return 1f;
        }

        return -1f;
    }

    private void SetFixedYValue( float y) {
        fixedYValue = y;
    }

    /// <summary>
    /// isPathMoving is cleared only by StopMoving, so a finished path that is still doing its
    /// trailing walk counts as moving.
    /// </summary>
    public bool IsMoving() {
        return isMoving || isPathMoving;
    }

    /// <summary>
    /// Passing false releases a DoPathMove that is waiting at a panting point.
    /// </summary>
    public void SetPanting(bool panting) {
        this.panting = panting;
    }

}
