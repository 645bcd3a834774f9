/*
 * Plays one-shot sound effects through a single shared instance set in Awake. The enum value
 * indexes _Clips directly, so clip order must match SoundName, and None (-1) plays nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundEffectManager : MonoBehaviour {

    public List<AudioClip> _Clips;
    public AudioSource _AudioSource;
    static SoundEffectManager instance;

    public static SoundEffectManager GetInstance() {
        return instance;
    }

    void Awake()
    {
        instance = this;
    }

    public void PlaySoundEffect(SoundName soundName) {
        if (soundName == SoundName.None)
            return;
        _AudioSource.PlayOneShot(_Clips[(int)soundName]);
    }
}
public enum SoundName {
    None = -1,
    Explosion,
    Lift,
    LockTarget,
    ConsoleShow,
    UnLockConsole
}
