/*
 * Serializable paint ball entry: ID, hex color code and splat scale.
 */
using System;

[Serializable]
public class PaintBallJSON
{
	public string id;
	public string hexCode;
	public float splatScale;
}
