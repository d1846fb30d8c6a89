/*
 * Defines the shared base for board pieces and the letter tile itself. SetTileData gives a tile
 * its letter, its hint flag and the view's slot lists. The tile then parents itself under its own
 * letter space or a saved answer space and swaps its background and pressed sprites to match. A
 * press only raises OnButtonPressed, and the owning view decides where the tile moves.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public abstract class AbstractKeyboardObject : MonoBehaviour, IKeyboardObject
{
	/// <summary>
	/// Type tag the view checks to tell pieces apart, since it keeps them all in one dictionary
	/// keyed by GameObject.
	/// </summary>
	public enum keyObj { LetterTile, LetterSpace, AnswerSpace, AnswerLine };

	public abstract keyObj objType { get; }
	public abstract RectTransform rectTransform { get; }

	public abstract void Init();
	public abstract void SetNewParent( GameObject newParent );
}

public class LetterTile : AbstractKeyboardObject
{
	public delegate void ButtonAction( GameObject go );
	public event ButtonAction OnButtonPressed;

	protected Dictionary<string, Sprite> _sprites;

	protected RectTransform _rectTransform;
	protected Button _button;
	protected Text _text;
	public Sprite BGinLetterArea, BGinLetterArea_Pressed, BGinAnswerArea, BGinAnswerArea_Pressed, BGinAnswerAreaHint;
	protected SpriteState _LAreaState, _AAreaState;

	protected int _letterSpaceIndex = 0;
	protected int _answerSpaceIndex = -1;
	protected List<AnswerSpace> _answerSpaces;
	protected List<LetterSpace> _letterSpaces;
	protected bool _isHint = false;

	public override keyObj objType { get{ return keyObj.LetterTile; } }
	public override RectTransform rectTransform { get{ return _rectTransform; } }
	public Button TileButton { get { return _button; } }
	public int OriginalLetterspaceIndex { get{ return _letterSpaceIndex; } }
	public int AnswerSpaceIndex { get { return _answerSpaceIndex; } set{ _answerSpaceIndex = value; } }
	public bool IsHint { get { return _isHint; } set { _isHint = value; } }
	public Dictionary<string, Sprite> sprites { set { _sprites = value; } }
	public bool isInAnswerSpace
	{
		get
		{ 
			// An answer space renames itself after its single child, so a parent with this tile's
			// name means the tile sits in an answer space. Reading this while the tile is
			// elsewhere also resets AnswerSpaceIndex to -1.
			if( transform.parent.name == name )
			{
				return true;
			}
			_answerSpaceIndex = -1;
			return false;
		}
	}

	public override void Init()
	{
		_button = gameObject.GetComponent<Button>();
		_rectTransform = gameObject.GetComponent<RectTransform>();
		// Init must run before SetTileData or SetNewParent, which both use _button and _text.
		_text = gameObject.transform.GetChild(0).gameObject.GetComponent<Text>(); // letter will be first child

		_LAreaState.pressedSprite = BGinLetterArea_Pressed;
		_AAreaState.pressedSprite = BGinAnswerArea_Pressed;
	}

	public void SetSprites( Dictionary<string, Sprite> sprites )
	{
		_sprites = sprites;
	}

	public override void SetNewParent( GameObject newParent )
	{
		transform.SetParent( newParent.transform as Transform, false );

		UpdateBGsprites();
		// Hint tiles are locked in place by disabling their button.
		_button.interactable = !_isHint;

		return;
	}

	protected void UpdateBGsprites()
	{
		if(isInAnswerSpace)
		{
			if( _isHint )
				_button.image.sprite = BGinAnswerAreaHint;
			else
				_button.image.sprite = BGinAnswerArea;

			_button.spriteState = _AAreaState;
		}
		else
		{
			_button.image.sprite = BGinLetterArea;
			_button.spriteState = _LAreaState;
		}
	}

	public void SetTileData( LetterTileData tileDat, List<AnswerSpace> answerSpaces, List<LetterSpace> letterSpaces, int letterSpaceIndex )
	{
		name = tileDat.letterCharacter;
		_text.text = tileDat.letterCharacter;
		_isHint = tileDat.isHint;
		_button.interactable = !_isHint;

		_answerSpaces = answerSpaces;
		_letterSpaces = letterSpaces;

		_letterSpaceIndex = letterSpaceIndex;

		_answerSpaceIndex = tileDat.answerIndex;

		// An answer index of -1 marks a tile still in the letter area. Any other value restores
		// the tile to that saved answer slot, so both slot lists must already be filled.
		if( tileDat.answerIndex == -1)
		{
			SetNewParent( _letterSpaces[ _letterSpaceIndex ].gameObject );
		}
		else
		{
			SetNewParent( _answerSpaces[ tileDat.answerIndex ].gameObject );
		}

		return;
	}

	public void OnPressed()
	{
		if(OnButtonPressed != null)
		{
			OnButtonPressed( gameObject );
		}
	}
}
