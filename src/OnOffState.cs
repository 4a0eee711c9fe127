/*
 * Holds an on/off flag that starts off. SwitchState toggles it and returns the new value, and
 * SetTurnedOn sets it directly.
 */
using UnityEngine;

public class OnOffState : LightComponentBase {
    public delegate void StateChangedDelegate();

    public StateChangedDelegate OnTurnedOn;
    public StateChangedDelegate OnTurnedOff;
    private bool turnedOn;
    
    public OnOffState() {
        
    }

    public bool SwitchState() {
        turnedOn = !turnedOn;
        return turnedOn;
    }

    public bool IsTurnedOn() {
        return turnedOn;
    }

    public void SetTurnedOn(bool state) {
        turnedOn = state;
    }

}
