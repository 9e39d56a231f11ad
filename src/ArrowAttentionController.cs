/*
 * Waits a random time between the minimum and maximum, then turns on particle emission for one
 * second, but only if the parent's renderer is enabled at that moment. It repeats forever.
 */
using System;
using System.Collections;
using UnityEngine;
[RequireComponent(typeof(ParticleEmitter))]
[Serializable]
public class ArrowAttentionController : MonoBehaviour
{
	public float minimumWaitTimeBetweenAttentions = 3;

	public float maximumWaitTimeBetweenAttentions = 20;

	public virtual IEnumerator Start()
	{
		while (true)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(minimumWaitTimeBetweenAttentions, maximumWaitTimeBetweenAttentions));
			if (transform.parent.GetComponent<Renderer>().enabled)
			{
				particleEmitter.emit = true;
			}
			yield return new WaitForSeconds(1);
			particleEmitter.emit = false;
		}
	}
}
