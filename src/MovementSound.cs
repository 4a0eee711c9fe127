/*
 * Loops a movement sound whose volume and pitch follow horizontal motion. On each MoveSound call,
 * volume and pitch step toward targets derived from the movement size, by at most soundChangeSpeed
 * times the frame time, then are clamped to the configured ranges.
 */
using UnityEngine;

public class MovementSound : LightComponentBase {
    private Vector2 volumeRange;
    private Vector2 pitchRange;
    private AudioSource moveAudioSource;
    private float targetVolume;
    private float targetPitch;
    private float soundChangeSpeed = 1f;
    private float volumeMultiplier = 1f;
    private float pitchMultiplier = 1f;
    private float moveMultiplier = 1f;

    public MovementSound( Transform myTransform, float soundChangeSpeed, float volumeMultiplier, Vector2 volumeRange, Vector2 pitchRange, float moveMultiplier, AudioSource moveAudioSource ) : base(myTransform) {
        this.soundChangeSpeed = soundChangeSpeed;
        this.volumeMultiplier = volumeMultiplier;
        this.volumeRange = volumeRange;
        this.pitchRange = pitchRange;
        this.moveMultiplier = moveMultiplier;
        this.moveAudioSource = moveAudioSource;
        if (moveAudioSource != null) {
            moveAudioSource.Play();
            moveAudioSource.loop = true;
        }
    }

    public void MoveSound(Vector3 moveDiff) {
        if (moveAudioSource != null) {
        
            // Only the size of the x movement counts. Example: x of -0.1 with moveMultiplier 10
            // gives 1, so with volumeMultiplier 0.5 the target volume is 0.5. pitchMultiplier
            // stays 1, so the pitch target is 1.
            float dynamicMove = Mathf.Abs(moveDiff.x) * moveMultiplier;
            targetVolume = dynamicMove * volumeMultiplier;
            targetPitch = dynamicMove * pitchMultiplier;
            
            if (targetPitch < moveAudioSource.pitch) {
                // The step is capped so it never passes the target. Example: pitch 0.2 rising
                // toward 1 at speed 1 with a 0.02 s frame becomes 0.22.
                moveAudioSource.pitch = Mathf.Max( targetPitch, moveAudioSource.pitch - (soundChangeSpeed * Time.deltaTime));
            } else {
                moveAudioSource.pitch = Mathf.Min( targetPitch, moveAudioSource.pitch + (soundChangeSpeed * Time.deltaTime));
            }
            
            if (targetVolume < moveAudioSource.volume) {
                moveAudioSource.volume = Mathf.Max( targetVolume, moveAudioSource.volume - (soundChangeSpeed * Time.deltaTime));
            } else {
                moveAudioSource.volume = Mathf.Min( targetVolume, moveAudioSource.volume + (soundChangeSpeed * Time.deltaTime));
            }

            // Clamping comes after stepping, so range.x acts as a floor that holds even when
            // nothing is moving.
            moveAudioSource.volume = Mathf.Clamp(moveAudioSource.volume, volumeRange.x, volumeRange.y);
            moveAudioSource.pitch = Mathf.Clamp(moveAudioSource.pitch, pitchRange.x, pitchRange.y);
        }
    }
}
