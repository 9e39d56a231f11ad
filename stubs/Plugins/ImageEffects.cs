// Stand-in for the camera image-effect scripts (noise, vignetting, depth of field): they hold the
// values the game sets; nothing is drawn.
using UnityEngine;

public class NoiseEffect : MonoBehaviour
{
	public float grainIntensityMin = 0.1f;
	public float grainIntensityMax = 0.2f;
}

public class Vignetting : MonoBehaviour
{
	public float chromaticAberrationIntensity = 0;
}

public class DepthOfField : MonoBehaviour
{
}
