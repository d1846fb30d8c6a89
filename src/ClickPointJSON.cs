/*
 * Serializable x and y coordinates of one click point.
 */
using System;

[Serializable]
public class ClickPointJSON {
	public float x;
	public float y;
}
