/*
 * Builds an end credits list and scrolls it past a HUD camera. Start reads creditText as lines of
 * comma-separated entries, and ScrollCredits turns them into TextMesh rows under textLines placed
 * at the bottom of the view. It also starts a coroutine that keeps the backing screen aligned,
 * while Update moves the block upward.
 */
using UnityEngine;
using UnityScript.Lang;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class CreditRoll : MonoBehaviour {
	public Camera hudCamera;
	public TextAsset creditText;
	public Transform alphaScreen;
	public Transform fadeOutScreen;
	public TextMesh textPrefab;
	public GameObject textLines;
	public Material primaryMat;
	public Material secondaryMat;
	public float scrollSpeed;

	private Array _creditArray;
	private Array _textMeshArray;

	public CreditRoll() {
		_creditArray = new Array();
		_textMeshArray = new Array();
	}

	public void Start() {
		// Setting this here to avoid source control saving it as a different texture.
		Texture2D alphaSrceen = new Texture2D(1, 1);
		alphaSrceen.SetPixel(0, 0, new Color(1, 1, 1, 1));
		alphaSrceen.Apply();
		alphaScreen.renderer.material.mainTexture = alphaSrceen;

		// Setting this here to avoid serialization problems. Expensive but works.
		_creditArray = new Array();
		// Each text line becomes one group: its first comma field is the heading and the remaining
		// fields are entries.
		foreach (string credit in creditText.text.Split("\n"[0]))
			_creditArray.Push(new Array(credit.Split(","[0])));
	}

	public void FadeOut() {
		// First we scale it down so that it fits within the calculated vertical range.
		fadeOutScreen.position = hudCamera.ViewportToWorldPoint(new Vector3(0, 1, hudCamera.farClipPlane));
		// The scale is twice the x and y of the view's top-left corner at the far plane.
		fadeOutScreen.localScale = new Vector3(Mathf.Abs(fadeOutScreen.position.x)*2, fadeOutScreen.position.y*2, 1);

		// Then we set it to the center of the screen.
		fadeOutScreen.position = hudCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, hudCamera.farClipPlane));

		//Move logo
		if (Splice.Slides.currentSlide.GetType() == typeof(GameOverSlide))
		{
			// The type check is exact, so a subclass of GameOverSlide does not match; the logo is
			// unparented so it moves in world space.
			GameOverSlide gameOverS = (GameOverSlide) Splice.Slides.currentSlide;
			gameOverS.logo.parent = null;
			StartCoroutine(MoveLogo(gameOverS.logo));
		}
	}

	public IEnumerator MoveLogo(Transform logo)
	{
		float t = 0;
		while(t < 2.5f)
		{
			// The logo steps up to 0.5 units per frame toward the main camera, not scaled by frame
			// time, for 2.5 seconds and is then destroyed.
			logo.position = Vector3.MoveTowards(logo.position, Camera.main.transform.position, 0.5f);
			logo.LookAt(Camera.main.transform);
			t += Time.deltaTime;
			yield return null;
		}
		Destroy(logo.gameObject);
	}
	/// <summary>
	/// The block travels 105 units in swoopLength seconds: a swoopLength of 30 gives 3.5 units per
	/// second.
	/// </summary>
	public void SetScrollSpeed(float swoopLength) => scrollSpeed = 105 / swoopLength;
	
	public void Update() => textLines.transform.Translate(0, scrollSpeed * Time.deltaTime, 0);

	public IEnumerator UpdateCreditsPositions() {
		while (true) {
			// This loop runs until the coroutine is stopped. Every 2 seconds it re-fits the
			// backing screen (15 wide, twice its top edge's height) and places the text column
			// 2.75 units to its right.
			alphaScreen.position = hudCamera.ViewportToWorldPoint(new Vector3(0.0f, 1.0f, hudCamera.farClipPlane));
			alphaScreen.localScale = new Vector3(15, alphaScreen.position.y *2, 1);
			Vector3 linesPosition = textLines.transform.localPosition;
			linesPosition.x = alphaScreen.localPosition.x + 2.75f;
			textLines.transform.localPosition = linesPosition;
			yield return new WaitForSeconds(2);
		}
	}

	public void ScrollCredits() {
		TextMesh currentMesh = null;
		float yPosition = 0;

		// Rows go down one unit each, and two blank units separate groups.
		foreach(Array array in _creditArray) {
			// The first value of each line in the array is the heading
			yPosition--;
			currentMesh = (TextMesh) Instantiate(textPrefab, transform.position, Quaternion.identity);
			currentMesh.transform.parent = textLines.transform;
			currentMesh.transform.localPosition = new Vector3(0, yPosition, 0);
			currentMesh.text = (string) array[0];
			currentMesh.renderer.material = secondaryMat;
			_textMeshArray.push(currentMesh);

			// The remainder of the entries are normal text
			for (int i = 1; i < array.length; ++i) {
				yPosition--;
				currentMesh = (TextMesh) Instantiate(textPrefab, transform.position, Quaternion.identity);
				currentMesh.transform.parent = textLines.transform;
				currentMesh.transform.localPosition = new Vector3(0, yPosition, 0);
				currentMesh.text = (string) array[i];
				_textMeshArray.push(currentMesh);
			}
			
			yPosition -= 2f;
		}
		Vector3 startPosition = textLines.transform.localPosition;
		startPosition.y = hudCamera.ViewportToWorldPoint(new Vector3(0f, 0f, hudCamera.farClipPlane)).y;
		textLines.transform.localPosition = startPosition;

		// Started by name, so it can be stopped by name.
		StartCoroutine("UpdateCreditsPositions");
	}
}
