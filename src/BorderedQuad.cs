/// <summary>
/// A GeometricPrimitive with no members of its own; it inherits the colour that tints the renderer.
/// </summary>
[System.Serializable]
public class BorderedQuad : GeometricPrimitive
{
}
