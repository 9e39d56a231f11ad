/*
 * Sound playback. SfxManager looks up named SfxData entries, creates a GameObject with an Sfx
 * component for each sound, parents it under itself and, in PlaySound, starts it. Sfx assigns
 * clip, loop and volume, plays, and destroys its object after one clip length when autoDestroy is
 * set. ISfxEffect classes adjust an Sfx's AudioSource and return the same Sfx. The manager also
 * handles volume and mute keys, and holds a flag that suppresses PlaySound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class RandomPitchEffect : ISfxEffect {
    float min, max;

    public RandomPitchEffect(float min, float max) {
        this.min = min;
        this.max = max;
    }

    public virtual Sfx ApplyEffect(Sfx sfx) {
        // The float Random.Range includes both ends, so min equal to max gives exactly that pitch.
        sfx.audio.pitch = Random.Range(min, max);
        return sfx;
    }
}

[System.Serializable]
public class ReverseEffect : ISfxEffect {
    public virtual Sfx ApplyEffect(Sfx sfx) {
        // Negation is its own inverse: applying this effect twice restores the original pitch.
        sfx.audio.pitch = -sfx.audio.pitch;

        // when given a negative pitch; toggle the playhead to the end of the clip
        if (sfx.audio.pitch < 0) {
            // A negative pitch plays backwards, so starting from the end of the clip lets the
            // whole clip be heard.
            sfx.audio.time = sfx.audio.clip.length;
        }

        return sfx;
    }
}

[System.Serializable]
[RequireComponent(typeof(AudioSource))]
public class Sfx : MonoBehaviour {
    public bool loop           = false;
    public AudioClip sound;
    public bool autoDestroy    = true;
    public float volume        = 1.0f;

    /// <summary>
    /// delta is passed straight to AudioSource.Play as its delay.
    /// </summary>
    public virtual IEnumerator PlaySound(int delta) {
        // With no clip, the coroutine ends without playing and without destroying the object.
        if (sound == null) {
            yield break;
        }

        audio.clip         = sound;
        audio.loop         = loop;
        audio.volume       = volume;
        audio.Play((ulong)delta);

        float length = sound.length;

        // Waits exactly one clip length. A looping sound with autoDestroy set therefore stops when
        // its object is destroyed.
        yield return new WaitForSeconds(length);

        if (autoDestroy) {
            Destroy(gameObject);
        }
    }

    public virtual IEnumerator PlaySound() {
        // Starts the real playback on this component, then returns an empty enumerator that
        // finishes as soon as it is run.
        StartCoroutine(PlaySound(0));

        return new object[0].GetEnumerator();
    }

    public virtual Sfx ApplyEffect(ISfxEffect effect) {
        return effect.ApplyEffect(this);
    }
}

[System.Serializable]
public class SfxManager : Manager {
    public List<SfxData> sounds = new List<SfxData>();

    AudioListener listener;
    bool ignoreSounds = false;

    public override void Start() {
        listener = Camera.main.GetComponent(typeof(AudioListener)) as AudioListener;
    }

    public override void Update() {
        // Volume Up;
        if (Input.GetButtonDown("VolumeUp") && AudioListener.volume < 1f) {
            // Volume moves in steps of 0.1. The mute key pauses all audio instead of changing the
            // volume.
            AudioListener.volume += 0.1f;
            print("up");
        }
        if (Input.GetButtonDown("VolumeDown") && AudioListener.volume > 0f) {
            AudioListener.volume -= 0.1f;
            print("down");
        }

        // Toggle Mute Audio State
        if (Input.GetButtonDown("Mute")) {
            AudioListener.pause = !AudioListener.pause;
        }
    }

    /// <summary>
    /// Linear search: the first entry with a matching name wins, and the result is null when none
    /// matches.
    /// </summary>
    public virtual SfxData GetSoundData(string name) {
        foreach (SfxData sound in sounds) {
            if (sound.name == name) {
                return sound;
            }
        }

        return null;
    }

    public virtual Sfx CreateSound(string name) {
        return CreateSound(GetSoundData(name));
    }

    public virtual Sfx CreateSound(AudioClip clip) {
        if (clip == null) {
            return null;
        }

        SfxData sfx = new SfxData();
        sfx.audio   = clip;
        sfx.name    = clip.name;

        return CreateSound(sfx);
    }

    public virtual Sfx CreateSound(SfxData data) {
        if (data == null) {
            return null;
        }

        GameObject go  = new GameObject("SFX " + data.name);
        DontDestroyOnLoad(go);

        Sfx sfx        = go.AddComponent(typeof(Sfx)) as Sfx;
        sfx.sound      = data.audio;
        // Sounds made here are neither played nor destroyed automatically; the caller starts them
        // and owns their lifetime.
        sfx.autoDestroy = false;
        sfx.volume     = data.volume;
        sfx.audio.minDistance = data.falloff;

        sfx.transform.parent = transform;

        return sfx;
    }

    public virtual Sfx PlaySound(string name) {
        return PlaySound(name, Vector3.zero);
    }

    public virtual Sfx PlaySound(string name, Vector3 position) {
        // While sounds are ignored, no object is created and the caller gets null.
        if (ignoreSounds) {
            return null;
        }

        SfxData data = GetSoundData(name);

        if (data != null) {
            GameObject go  = new GameObject("SFX " + name);
            go.transform.position = position;

            DontDestroyOnLoad(go);

            // autoDestroy keeps its default of true, so this object removes itself after the clip
            // length.
            Sfx sfx        = go.AddComponent(typeof(Sfx)) as Sfx;
            sfx.sound      = data.audio;
            sfx.volume     = data.volume;
            sfx.audio.minDistance = data.falloff;
            sfx.StartCoroutine(sfx.PlaySound());

            sfx.transform.parent = transform;

            return sfx;
        } else {
            return null;
        }
    }

    public virtual void IgnoreSounds() {
        ignoreSounds = true;
    }

    public virtual void AcceptSounds() {
        ignoreSounds = false;
    }
}

[System.Serializable]
public class SfxData {
    public AudioClip audio;
    public string name;
    public float volume;
    public float falloff;

    /// <summary>
    /// Defaults are full volume and a falloff of 1; the falloff is used as the AudioSource
    /// minDistance.
    /// </summary>
    public SfxData() {
        name    = string.Empty;
        volume  = 1f;
        falloff = 1f;
    }
}
