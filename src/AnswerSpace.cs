/*
 * One answer slot that holds at most one letter tile and takes that tile's name, so the view can
 * read the guess by joining slot names. Slots flagged as spaces are hidden, are named " " and
 * never accept a tile.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnswerSpace : AbstractKeyboardObject
{
	protected RectTransform _rectTransform;
	protected Image _image;
	protected bool _behaveAsSpaceChar;

	Color _originalGrey = Color.white;
	string _originalName = "!";

	public override keyObj objType { get{ return keyObj.AnswerSpace; } }
	public override RectTransform rectTransform { get{ return _rectTransform; } }
	public bool BehaveAsSpaceChar { set { _behaveAsSpaceChar = value;
										  if( _behaveAsSpaceChar )
										  {
										  	_image.color = Color.clear;
										  	name = " ";
										  } } }

	public bool IsAvailable
	{
		get
		{
			// A slot is free only when it is not a space character and has no child tile.
			if( _behaveAsSpaceChar || transform.childCount != 0 )
			{
				return false;
			}
			return true;
		}
	}
	public LetterTile ChildTile
	{
		get
		{
			// Assumes a tile is present and reads child 0, so check IsAvailable or childCount
			// first.
			return transform.GetChild(0).gameObject.GetComponent<LetterTile>();
		}
	}

	public override void Init()
	{
		_rectTransform = gameObject.GetComponent<RectTransform>();
		_image = gameObject.GetComponent<Image>();
	}

	public override void SetNewParent( GameObject newParent )
	{
		gameObject.transform.SetParent( newParent.transform as Transform, false );

		return;
	}

	//instead of using SetParent in the LetterTile,
	//we instigate the event here
	protected void OnTransformChildrenChanged()
	{
		// With one child, the slot takes the tile's letter as its name; otherwise it goes back to
		// "!".
		if( transform.childCount == 1 )
		{
			name = transform.GetChild(0).name;
		}
		else
		{
			name = _originalName;
		}
	}
}
