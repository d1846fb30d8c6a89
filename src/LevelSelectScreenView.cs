/*
 * Scrolling list of level cards. AddView parents each LevelView into the scroll content and gives
 * it a background and its list index. It then relays the card's level, sticker and unlock events
 * through this view's own events, which hide the base class ones.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelSelectScreenView : ScrollingContentView
{
	public new delegate void LevelAction( string packName, int buttonIndex, LevelJSON levelData );
	public new delegate void StickerAction( LevelJSON levelData );
	public new event LevelAction ChildButtonPressed;
	public new event StickerAction StickerButtonPressed;
	public new event IntegerAction UnlockPressed;

	[Header("List of Level Container Graphics (Ordered)")]
	public List<Sprite> levelGraphics;

	protected List<LevelView> _views;

	public List<LevelView> GetViews()
	{
		return _views;
	}

	void Awake()
	{
		_views = new List<LevelView>();
	}
	
	public void AddView(IView childView)
	{
		LevelView view = childView as LevelView;
		// Cycles through every graphic except the last: with 4 sprites, cards get indices 0, 1, 2,
		// 0, 1 and so on.
		int levelGraphicIndex = _views.Count % (levelGraphics.Count - 1);
		view.backgroundImage.sprite = levelGraphics[levelGraphicIndex];

		_views.Add (view);
		// The card's index is its position in the list, counted from 0.
		view.levelIndex = _views.Count - 1;

		view.gameObject.transform.SetParent(contentContainer.content.transform);
		view.LevelButtonPressed += OnButtonPressed;
		view.StickersButtonPressed += OnStickerButtonPressed;
		view.UnlockPressed += OnUnlockPressed;
	}

	protected void OnButtonPressed(string buttonName, int buttonIndex, LevelJSON levelData)
	{
		if(ChildButtonPressed != null)
		{
			ChildButtonPressed (buttonName, buttonIndex, levelData);
		}
	}

	protected void OnStickerButtonPressed(LevelJSON levelData)
	{		
		if(StickerButtonPressed != null)
		{
			StickerButtonPressed(levelData);
		}
	}

	protected void OnUnlockPressed(int index)
	{
		if(UnlockPressed != null)
		{
			UnlockPressed(index);
		}
	}
}
