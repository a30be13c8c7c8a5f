/*
 * Plays a random clip from a list through the attached AudioSource with a random pitch, optionally
 * once at Start. Two helpers fire fixed FMOD events instead.
 */
using UnityEngine;

public class PlayRandomSoundFromList : MonoBehaviour {

    private AudioSource audioSrc;
    public AudioClip[] sounds;
    public bool playOnAwake;
    public float pitchShiftRange;

    private void Start() {
        audioSrc = GetComponent<AudioSource>();
        if (playOnAwake) {
            Play();
        }
    }

    public void Play() {
        if (audioSrc && sounds.Length > 0) {
            PitchShift();
            // The int overload of Random.Range excludes its maximum, so every index 0 to Length -
            // 1 can be chosen.
            audioSrc.PlayOneShot(sounds[Random.Range(0, sounds.Length)]);
        }
    }

    public void PitchShift() {
        if (audioSrc) {
            // The pitch is centred on 1. For example, a range of 0.2 gives a pitch between 0.9 and
            // 1.1.
            audioSrc.pitch = Random.Range(1 - pitchShiftRange / 2, 1 + pitchShiftRange / 2);
        }
    }

    public void PlayBearTrapImpact() {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Power Ups/Bear Trap Impact", Vector3.zero);
    }

    public void PlayPowerUpFired() {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Bow and Arrow/Arrow Fired/Mailbox", Vector3.zero);
    }
}
