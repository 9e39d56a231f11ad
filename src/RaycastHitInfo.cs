/*
 * Pairs a raycast hit with the camera it came from; the parameterless constructor means no hit.
 */
using System;
[Serializable]
public class RaycastHitInfo
{
	[Serializable]
	public enum CameraType
	{
		Hud,
		World
	}

	public UnityEngine.RaycastHit hit;

	public bool hasHit;

	public CameraType camType;

	public RaycastHitInfo()
	{
		hasHit = false;
	}

	public RaycastHitInfo(UnityEngine.RaycastHit hit, CameraType cam)
	{
		hasHit = true;
		this.hit = hit;
		camType = cam;
	}
}
