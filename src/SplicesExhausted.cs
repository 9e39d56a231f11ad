/*
 * Shows a text banner whose visible characters and border width follow percent, and plays it in
 * and out through named animations. PlayIn and PlayOut check isShown, so a repeated call is
 * ignored. PlayOneShot plays the in clip and queues the out clip after it. Close is a coroutine
 * that ramps percent from 1 down to 0 over closeTime seconds.
 */
using UnityEngine;
using System.Collections;

public class SplicesExhausted : MonoBehaviour {
	public WinBorder border;
	public TextMesh textMesh;
	public string text;

	public float closeTime;

	public bool isShown;

	public bool shouldPlaySound;

	[SerializeField]
	private float _percent;

	public SplicesExhausted() {
		closeTime = .2f;
		shouldPlaySound = true;
	}

	public virtual void Start () {
	}

	public virtual void Update () {
	}

	public virtual void HitHud() {
		if(shouldPlaySound){
			Splice.Display.HitHud();
			Splice.Sfx.PlaySound("Heartbeat", transform.position );		
		}
	}

	public virtual void AnimationOver() {
		Off();
	}

	public virtual void Off(){
		gameObject.SetActiveRecursively(false);

	}

	public virtual void PlayOneShot() {
		animation.Rewind();
		gameObject.SetActiveRecursively(true);
		// Setting percent to 1 shows the full text and the widest border before the animation
		// starts.
		percent = 1f;
		animation.Play("SplicesExhaustedIn");
		animation.PlayQueued("SplicesExhaustedOut");
	}

	public virtual void PlayIn() {
		if (isShown) {
			return;
		}

		gameObject.SetActiveRecursively(true);
		percent = 1;
		animation.Stop();
		animation.Play( "SplicesExhaustedIn" );
		isShown = true;
	}

	public virtual void PlayOut() {
		if (!isShown) {
			return;
		}

		gameObject.SetActiveRecursively(true);
		percent = 1;
		animation.Stop();
		animation.Play( "SplicesExhaustedOut" );
		isShown = false;
	}

	public virtual IEnumerator Close() {
		float momentClose = closeTime;
		while( momentClose >= 0 ) {
			percent = momentClose / closeTime;
			// percent is computed before the subtraction, so the first frame shows 1, and the loop
			// ends once the remaining time drops below 0, after which percent is forced to 0.
			momentClose -= Time.deltaTime;
			yield return null;
		}
		percent = 0f;
	}

	public virtual float percent{
		get {
			return _percent;
		}
		set {
			_percent = Mathf.Clamp( value, 0f, 1f );
			// index is the number of characters to keep, and the integer division trims an equal
			// amount from each end. A 10-character text at 0.5 gives index 5 and 2 per side,
			// showing the middle 6. At 0, an odd-length text keeps only its middle character and
			// an even-length text shows nothing.
			int index = (int)( (_percent)  * text.Length );

			float spacePerSide = ( text.Length - index ) / 2;

			string newText = text.Substring( (int)( spacePerSide ), text.Length - 2 *  (int)( spacePerSide ) ); 
			textMesh.text = newText;
			// The border width goes linearly from 1 at percent 0 to 20 at percent 1.
			border.width = Mathf.Lerp( 1f, 20f, _percent );
		}
	}
}
