/*
 * Draws an animated rectangular frame from eight quads: four edges and four pieces at the ends of
 * the top and bottom. DrawBorder recomputes every quad's position, size, color and UV tiling from
 * width, height, thickness, offset, center and color. It runs on Start, every Update, each fade
 * step and each property set. The top and bottom textures scroll in opposite directions, and
 * palette changes reach the frame through the color registry between Start and OnDestroy.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class WinBorder : MonoBehaviour, IColorizable
{
	public Quad top;
	public Quad bottom;
	public Quad left;
	public Quad right;
	
	public Quad topLeft;
	public Quad topRight;
	public Quad bottomLeft;
	public Quad bottomRight;
		
	/// <summary>
	/// Sizes are in the object's local space, because DrawBorder places quads with TransformPoint.
	/// </summary>
	[SerializeField] private float _width = 1;
	[SerializeField] private float _height = 1;
	[SerializeField] private float _thickness = 0.125f;
	/// <summary>
	/// A fraction of thickness: with the defaults, 0.01 * 0.125 gives an extra 0.00125 units.
	/// </summary>
	[SerializeField] private float _offset = 0.01f;
	/// <summary>
	/// The share of the top and bottom span covered by the top and bottom quads; each of the two
	/// end pieces gets half of the rest.
	/// </summary>
	[SerializeField] private float _center = 0.5f;
	[SerializeField] private Color _color = Color.white;
	public float scrollSpeed = 0.2f;
	
	// Use this for initialization
	public virtual void Start ()
	{
		DrawBorder();
		Splice.Colors.Register(this);
	}
	
	public virtual void OnPaletteChanged(Palette palette)
	{
		// Assigned through the color setter, so the border redraws at once.
		color = palette.uiPrimary;
	}
	
	// Make sure to detach the win border when being destroyed
	public virtual void OnDestroy ()
	{
		Splice.Colors.Unregister(this);
	}
	
	// Update is called once per frame
	public virtual void Update () {
		Vector2 topOffset = top.uvOffset;
		// Top moves +x and bottom moves -x, each by scrollSpeed * deltaTime.
		topOffset.x += scrollSpeed * Time.deltaTime;
		top.uvOffset = topOffset;
		Vector2 bottomOffset = bottom.uvOffset;
		bottomOffset.x -= scrollSpeed * Time.deltaTime;
		bottom.uvOffset = bottomOffset;
		
		topOffset = top.uvOffset;
		// C# % keeps the dividend's sign, so 1.05 becomes 0.05 and -1.05 becomes -0.05, which
		// keeps both offsets within (-1, 1).
		topOffset.x = topOffset.x % 1;
		top.uvOffset = topOffset;
		bottomOffset = bottom.uvOffset;
		bottomOffset.x = bottomOffset.x % 1;
		bottom.uvOffset = bottomOffset;
		
		DrawBorder();
	}
	
	// Moves the quads' transforms, sizes, colors and uv tiling to the correct position
	void DrawBorder()
	{
		// With the defaults (width 1, height 1, thickness 0.125, offset 0.01), the top centre is
		// at y = 0.5 - 0.0625 + 0.00125 = 0.43875.
		float widthOffsetWorldSpace = offset * thickness;
		top.transform.position = transform.TransformPoint(Vector3.up * (height / 2 - thickness / 2 + widthOffsetWorldSpace));
		bottom.transform.position = transform.TransformPoint(Vector3.up * (-height / 2 + thickness / 2 - widthOffsetWorldSpace));
		left.transform.position = transform.TransformPoint( Vector3.right * -width / 2 );
		right.transform.position = transform.TransformPoint( Vector3.right * width / 2);
		left.size = new Vector2(thickness, height + widthOffsetWorldSpace);
		right.size = new Vector2(thickness, height + widthOffsetWorldSpace);
		
		// With the defaults, totalWidth = 1 - 0.125 + 0.0025 = 0.8775. At center 0.5 the top is
		// 0.43875 long and each end piece is 0.219375.
		float totalWidth = width - thickness + 2 * widthOffsetWorldSpace;
		top.size = new Vector2(totalWidth * center, thickness);
		bottom.size = new Vector2(totalWidth * center, thickness);
		topLeft.size = new Vector2(thickness, totalWidth  *(1 - center) / 2);
		topRight.size = new Vector2(thickness, totalWidth * (1 - center) / 2);
		bottomLeft.size = new Vector2(thickness, totalWidth * (1 - center) / 2);
		bottomRight.size = new Vector2(thickness, totalWidth * (1 - center) / 2);
		top.color = bottom.color = left.color = right.color
				  = topLeft.color = bottomLeft.color
				  = bottomRight.color = topRight.color 
				  = color;

		// Placed in the top and bottom quads' local space, so this must come after those quads are
		// moved. Their x of plus or minus half the width is then scaled by the top and bottom
		// transforms.
		topLeft.transform.position = top.transform.TransformPoint(Vector3.right * -width / 2 );
		topRight.transform.position = top.transform.TransformPoint(Vector3.right * width / 2);
		bottomLeft.transform.position = bottom.transform.TransformPoint(Vector3.right * -width / 2 ) ;
		bottomRight.transform.position = bottom.transform.TransformPoint(Vector3.right * width / 2);
		
		// UV Tiling
		Vector2 topTiling = top.uvTiling;
		// 1.5 repeats per unit of length, so a top of 0.43875 tiles 0.658 times.
		topTiling.x = top.size.x * 1.5f;
		top.uvTiling = topTiling;
		Vector2 bottomTiling = bottom.uvTiling;
		bottomTiling.x = bottom.size.x * 1.5f;
		bottom.uvTiling = bottomTiling;
	}
	
	public virtual IEnumerator FadeBorder(float alpha, float time)
	{
		float t = 0;
		while(t <= time)
		{
			// Each step lerps from the alpha already reached, not from the starting alpha, so the
			// fade eases in. With time 0, the loop runs once and sets alpha directly.
			_color.a = (time != 0) ? Mathf.Lerp(_color.a, alpha, t / time) : alpha;
			t += Time.deltaTime;
			// _color is written directly rather than through the setter, so the redraw is called
			// here.
			DrawBorder();
			yield return null;
		}
	}

	/// <summary>
	/// Each setter redraws at once, so setting several properties in a row redraws once for each.
	/// </summary>
	public virtual float width
	{
		get
		{
			return _width;
		}
		set
		{
			_width = value;
			DrawBorder();
		}
	}

	public virtual float height
	{
		get
		{
			return _height;
		}
		set
		{
			_height = value;
			DrawBorder();
		}
	}

	public virtual float thickness
	{
		get
		{
			return _thickness;
		}
		set
		{
			_thickness = value;
			DrawBorder();
		}
	}

	public virtual float offset
	{
		get
		{
			return _offset;
		}
		set
		{
			_offset = value;
			DrawBorder();
		}
	}

	public virtual float center
	{
		get
		{
			return _center;
		}
		set
		{
			_center = value;
			DrawBorder();
		}
	}

	public virtual Color color
	{
		get
		{
			return _color;
		}
		set
		{
			_color = value;
			DrawBorder();
		}
	}
}
