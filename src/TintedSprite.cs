/*
 * Writes tintAmount, from 0 to 1, into the sprite material's _Amount every frame, so animating the
 * field animates the tint.
 */
using UnityEngine;

public class TintedSprite : AbstractAnimatedView
{
	[Range(0f, 1f)]
	public float tintAmount;

	protected SpriteRenderer _renderer;

	void Start()
	{
		_renderer = GetComponent<SpriteRenderer>();
	}

	void Update()
	{
		_renderer.material.SetFloat("_Amount", tintAmount);
	}

	public override void HandleAnimationEvent(string value)
	{
		
	}
}
