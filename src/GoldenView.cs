using System;
using UnityEngine;
using UnityEngine.UI;

public class GoldenView : MonoBehaviour
{
	[Range(0f, 1f)]
	public float	goldAmount;
	protected Image	_image;

	// Use this for initialization
	void Start()
	{
		_image = GetComponent<Image>();
	}

	// Update is called once per frame
	void Update()
	{
		// Reapplied every frame so runtime changes to goldAmount show immediately.
		_image.material.SetFloat("_GoldAmount", goldAmount);
	}
}
