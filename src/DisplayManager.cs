/*
 * Runs screen and music effects: glitch, HUD hit and aberration coroutines, timed seek feedback
 * and a temporary camera speed. Start caches effect components from the cameras and must run
 * before Update and the coroutines. The coroutines raise _isShowingGlitch so that Update stops
 * resetting grain and aberration. Seek arms a countdown that Update spends, changing music pitch
 * and grain, and currentNodeMaxRadians, currentNodeMaxMagnitude and isSeeking read the same
 * countdown.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DisplayManager : Manager
{
	public Camera mainCamera;
	
	public Camera hudCamera;

	public float hudHitTime = 0.2f;             // how long will the hud vignette animation play
	public float hudHitIntensity = -15;         // how much will the hud vignette chromatic abberation

	public float rewindPitch = -0.84f;
	
	public float forwardPitch = 1.5f;
	
	public float seekTime = 0.4f;
	
	public float seekIntensity = 1.43f;
	
	public float seekResetAccel = 0.05f;

	public float nodeMaxRadians = 0.1f;
	
	public float nodeMaxMagnitude = 0.8f;

	public float nodeSpeedFactor = 3;
	
	private NoiseEffect _noiseEffect;
	
	private Vignetting _vignette;

	private FitTreeOnScreenCamera _cameraMovement;

	private DepthOfField _dofEffect;
	
	private SlideManager _slideManager;
	
	private Vignetting _hudVignette;

	private float _aberrationStart;

	private float _movementSmoothingStart;

	private bool _isShowingGlitch;

	private float _seekTime;

	private bool _seekForward;

	public float frameRate = 30;


	public override void Start()
	{
		_noiseEffect = mainCamera.GetComponent<NoiseEffect>();
		_vignette = mainCamera.GetComponent<Vignetting>();
		_cameraMovement = mainCamera.GetComponent<FitTreeOnScreenCamera>();
		_hudVignette = hudCamera.GetComponent<Vignetting>();
		_hudVignette.enabled = false;

		GameObject dofCamera = GameObject.Find("DOF Camera");
		if(dofCamera)
			_dofEffect = dofCamera.GetComponent<DepthOfField>();

		// These baselines are what glitches and camera-speed changes restore.
		_aberrationStart = _vignette.chromaticAberrationIntensity;
		_movementSmoothingStart = _cameraMovement.movementSmoothing;

		_slideManager = Splice.Slides;

		UpdateFrameRate();
	}
	
	public override void Update()
	{
		// On each frame without an active glitch, grain and main aberration go back to their rest
		// values, undoing any effect that has ended.
		if(!_isShowingGlitch)
		{
			_noiseEffect.grainIntensityMax = 0.2f;
			_vignette.chromaticAberrationIntensity = _aberrationStart;
			_isShowingGlitch = false;
		}

		Bgm bgm = Splice.Music.GetBgm();
		AudioSource source = null;
		if(bgm != null)
			source = bgm.source;


		// Once the countdown runs out, pitch eases back to 1 by seekResetAccel per frame: from
		// -0.84 at 0.05 it takes 37 frames.
		if(_seekTime < 0)
		{
			if(source)
				source.pitch = Mathf.MoveTowards(source.pitch, 1, seekResetAccel);
			_noiseEffect.grainIntensityMin = 0.1f;
		}
		else
		{
			// While seeking, grain and pitch are held each frame until the countdown, 0.4 seconds
			// by default, runs out.
			_seekTime -= Time.deltaTime;
			_noiseEffect.grainIntensityMin = seekIntensity;

			if(source)
				source.pitch = _seekForward ? forwardPitch : rewindPitch;
		}
	}
	
	public override  IEnumerator GlitchScreen(float glitchTime)
	{
		float t = 0;
		
		while(t < glitchTime)
		{
			_isShowingGlitch = true;
			
			// Halfway through, grain max is 1.85 and aberration has moved halfway from 40 to its
			// baseline.
			_noiseEffect.grainIntensityMax = Mathf.Lerp(3.5f, 0.2f, t/glitchTime);
			_vignette.chromaticAberrationIntensity = Mathf.Lerp(40, _aberrationStart, t/glitchTime);
			
			t += Time.deltaTime;
			
			yield return null;
		}
		_vignette.chromaticAberrationIntensity = _aberrationStart;
		_isShowingGlitch = false;
	}

	public override void HitHud()
	{
		// Restarting by name cuts off a running animation, so each hit starts again at full
		// strength.
		StopCoroutine("HitHudAnimation");
		StartCoroutine("HitHudAnimation");
	}

	public override void Seek(bool forward)
	{
		_seekTime = seekTime;
		_seekForward = forward;
	}

	public override void UpdateFrameRate()
	{
		Application.targetFrameRate = (int)frameRate;
	}

	public override IEnumerator HitHudAnimation()
	{
		_hudVignette.enabled = true;
		
		float t = 0;
		
		_hudVignette.chromaticAberrationIntensity = hudHitIntensity;
		
		while(t < hudHitTime)
		{
			// Each frame moves a fraction t/hudHitTime of the remaining distance, so the decay
			// toward 0 is faster than linear.
			_hudVignette.chromaticAberrationIntensity = Mathf.Lerp(_hudVignette.chromaticAberrationIntensity, 0, t/hudHitTime);
			
			t += Time.deltaTime;
			
			yield return null;
		}
		
		_hudVignette.enabled = false;
	}

	public override IEnumerator Aberrate(float aberrationTime)
	{
		_hudVignette.enabled = true;
		
		// Keeps Update from resetting the main camera's effects for the duration.
		_isShowingGlitch = true;
		
		_hudVignette.chromaticAberrationIntensity = 5;
		
		float t = 0;
		
		while(t < aberrationTime)
		{
			yield return null;
			t += Time.deltaTime;
		}

		_hudVignette.enabled = false;
		_isShowingGlitch = false;
	}

	public override IEnumerator SetCameraSpeed(float speed, float duration)
	{
		// Waits one frame before setting the speed; afterwards the smoothing returns to the value
		// cached in Start.
		yield return null;
		_cameraMovement.movementSmoothing = speed;
		yield return new WaitForSeconds(duration);
		_cameraMovement.movementSmoothing = _movementSmoothingStart;
	}

	public override float currentNodeMaxRadians
	{
		get
		{
			// While seeking, the limits are scaled by nodeSpeedFactor: 0.1 becomes 0.3 radians and
			// 0.8 becomes 2.4.
			return _seekTime < 0 ? nodeMaxRadians : nodeMaxRadians * nodeSpeedFactor;
		}
	}

	public override float currentNodeMaxMagnitude
	{
		get
		{
			return _seekTime < 0 ? nodeMaxMagnitude : nodeMaxMagnitude * nodeSpeedFactor;
		}
	}

	public override bool isSeeking
	{
		get
		{
			return _seekTime > 0;
		}
	}
}
