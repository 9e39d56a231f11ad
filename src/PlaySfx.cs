/*
 * On Start, plays a named sound once at the object's position with a random pitch between minPitch
 * and maxPitch; the defaults of 1 give normal pitch.
 */
using UnityEngine;

[System.Serializable]
public class PlaySfx : MonoBehaviour {
    public string sfx_name;
    public float minPitch = 1f;
    public float maxPitch = 1f;
    public virtual void Start ()
    {
        var sfx = Splice.Sfx.PlaySound(sfx_name, transform.position);

        // The result is null when the name is unknown or sounds are being ignored.
        if (sfx) {
            sfx.ApplyEffect(new RandomPitchEffect(minPitch, maxPitch));
        }
    }

    public virtual void Update ()
    {
    
    }
}
