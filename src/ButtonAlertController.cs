/*
 * Pulses the object's scale and, while pulsing, spins an optional target. StartPulsing and
 * EndPulsing only flip a flag that Update reads each frame. When pulsing stops, the scale phase
 * runs back down to zero rather than snapping, so the object eases back to its rest size.
 */
using UnityEngine;
using System;

[Serializable]
public class ButtonAlertController : MonoBehaviour
{
	public float pulseSpeed = 3.0f;
	public float pulseMagnitude = 0.15f;
	public float spinSpeed = 3.0f;
	
	public float spinPulseSpeed = 5.0f;
	public float spinPulseMagnitude = 6.0f;
	public GameObject spinTarget;
	
	private bool isPulsing = false;
	private float pulseTime = 0.0f;
	private float spinPulseTime = 0.0f;
	private Vector3 originalScale;
	
	public virtual void Start()
	{
		this.originalScale = this.transform.localScale;
	}
	
	public virtual void Update()
	{
		if (this.isPulsing)
		{
			// Both phases wrap at 2π. The spin step is spinSpeed ± spinPulseMagnitude degrees per
			// frame, which is 3 ± 6 with the defaults, so the target briefly turns backwards.
			this.pulseTime = (this.pulseTime + Time.deltaTime * this.pulseSpeed) % (2 * Mathf.PI);
			this.spinPulseTime = (this.spinPulseTime + Time.deltaTime * this.spinPulseSpeed) % (2 * Mathf.PI);
			
			// spin around
			if (this.spinTarget != null)
				this.spinTarget.transform.Rotate(0, 0, this.spinSpeed + Mathf.Sin(this.spinPulseTime) * this.spinPulseMagnitude);
		}
		else
		{
			if (this.pulseTime <= 0)
				this.pulseTime = 0;
			else
				this.pulseTime -= Time.deltaTime * this.pulseSpeed;
		}
		
		// do the scaling
		this.transform.localScale = originalScale * (((1.0f + Mathf.Sin(this.pulseTime)) / 2.0f) * this.pulseMagnitude + 1.0f);
	}
	
	public virtual void StartPulsing()
	{
		this.isPulsing = true;
	}
	
	public virtual void EndPulsing()
	{
		this.isPulsing = false;
		this.spinPulseTime = 0;
	}
}
