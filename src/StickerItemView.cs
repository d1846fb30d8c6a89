/*
 * One sticker in the book grid. It reports presses with itself as the argument, shows up to three
 * stars plus a background star set whenever any star is earned, and plays its entry animation.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class StickerItemView : AbstractView
{
	public string id;
	public Image spriteImage;
	public GameObject star1;
	public GameObject star2;
	public GameObject star3;
	public GameObject BGStars;

	public delegate void StickerAction(StickerItemView stickerView);

	public event StickerAction OnStickerPressed;
	
	protected System.Collections.Generic.List<GameObject> _stars;

	void Awake()
	{

	}
	
	public void Pressed()
	{
		if (OnStickerPressed != null) OnStickerPressed(this);
	}

	public void SetStars(int numStars)
	{
		_stars = new System.Collections.Generic.List<GameObject>{star1, star2, star3};

		for (int i = 0; i < _stars.Count; i ++)
		{
			if (i < numStars)
			{
				_stars[i].GetComponent<Image>().enabled = true;
			}
			else
			{
				_stars[i].GetComponent<Image>().enabled = false;
			}
		}

		// Background stars show only when there is at least one star.
		bool bShowStars = numStars > 0;
		BGStars.SetActive(bShowStars);
	}

	public void PlayAnimation(string animName)
	{
		// Always sets the "in" trigger, whatever name is passed; this object needs an Animator.
		GetComponent<Animator>().SetTrigger("in");
	}
}
