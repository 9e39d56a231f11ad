/*
 * Plays a sprite sheet on a Quad by setting the UV tiling to one frame's size and moving the UV
 * offset to the current frame's cell. Update advances the frame and UpdateFrame draws it, and an
 * optional texture replaces the sheet on the last frame.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent (typeof (Quad))]
public class BasicAnimation : MonoBehaviour {
	public float frameWidth;
	public float frameHeight;
	public int numFrames;
	public int frameDelay;
	public Texture finalFrameOverride;

	private Quad _quad;
	private Texture _sheet;
	private bool _isPlaying;
	
	[SerializeField]
	private int _currentFrame;

	public BasicAnimation(){
		_isPlaying = true;
	}
	
	public void Start () {
		_quad = GetComponent<Quad>();
		_sheet = renderer.sharedMaterial.mainTexture;
		_quad.uvTiling = new Vector2(frameWidth,frameHeight);
		UpdateFrame();
	}
	
	public void Update () {
		if(_isPlaying){
			// While frameDelay is above zero the frame stays at 1; after that it steps once per
			// Update and stops at the last frame.
			_currentFrame = frameDelay <= 0 ? Mathf.Clamp(_currentFrame + 1, 0, numFrames - 1) : 1;
			UpdateFrame();
			frameDelay--;
		}
	}
	
	public void Play() => _isPlaying = true;
	
	public void Stop(){
		_isPlaying = false;
		_currentFrame = 0;
		UpdateFrame();
	}
	public void UpdateFrame(){
		// On the last frame the whole texture is swapped for the override, and the sheet and its
		// tiling are restored on the next UpdateFrame.
		if(finalFrameOverride && _currentFrame == numFrames - 1){
			if(_quad){
				_quad.uvOffset = Vector2.zero;
				_quad.uvTiling = Vector2.one;
				renderer.material.mainTexture = finalFrameOverride;
			}
			return;
		}
	
		// frameWidth and frameHeight are fractions of the texture. With 0.25 each, frame 5 is
		// column 1 and row 2 from the top, which gives offset (0.25, 0.5).
		int tilesWide = (int) (1 / frameWidth);
		
		int indexX = _currentFrame % tilesWide;
		int indexY = (_currentFrame / tilesWide) + 1;
		if(_quad){
			_quad.uvTiling = new Vector2(frameWidth,frameHeight);
			if(finalFrameOverride)
				renderer.material.mainTexture = _sheet;
			_quad.uvOffset = new Vector2(indexX * frameWidth, 1 - indexY * frameHeight);
		}
	}
}
