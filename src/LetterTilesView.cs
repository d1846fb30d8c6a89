/*
 * Builds and runs the word-puzzle board. DisplayNewBoard clears the old pieces, then creates
 * answer lines and spaces, then letter spaces, and last the tiles, which need both slot lists
 * already filled. Every piece is kept in _keyboardObjects, keyed by GameObject, so a pressed tile
 * and its parent can be looked up. A press moves a tile between its letter space and the first
 * free answer space, raises LetterTouched and TriggerGameSave, and submits the joined slot names
 * once no free slot is left. Each UseHint call places one correct letter, and GetCurrentGameData
 * writes tile positions back for saving.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LetterTilesView : SimpleInputView
{
	public event InputAction GuessSubmitted;
	public event InputAction TriggerGameSave;
	public event AbstractView.IntegerAction LetterTouched;

	protected string _answer;

	protected LetterTileData[] _letterTileData;
	protected Dictionary<string, Sprite> _letterSprites;

	protected GameObject _pool;
	/// <summary>
	/// Most answer-space columns on one line before the answer wraps to a second line.
	/// </summary>
	protected int _answerLineCols = 11;
	protected int _answerAreaRows = 2; // max lines possible
	protected int _maxTilesLetterArea = 18;

	public bool isInteractable = false;

	protected List<LetterSpace> _activeLetterSpaces = new List<LetterSpace>();
	protected List<AnswerSpace> _activeAnswerSpaces = new List<AnswerSpace>();
	protected List<LetterTile> _activeLetterTiles = new List<LetterTile>();
	protected Dictionary<GameObject, AbstractKeyboardObject> _keyboardObjects = new Dictionary<GameObject, AbstractKeyboardObject>();

	public GameObject _letterArea;
	public GameObject _answerArea;

	public AnswerLine _answerLinePrefab;
	public AnswerSpace _answerSpacePrefab;
	public LetterSpace _letterSpacePrefab;
	public LetterTile _letterTilePrefab;

	public void SetLetterSprites( Dictionary<string, Sprite> letterSprites )
	{
		_letterSprites = letterSprites;
	}
		
	public void SetData( LetterViewData letterData )
	{
		ClearAllBoardObjs();
		_answer = letterData._answer;
		_letterTileData = letterData.tileData;

		// Half the tile count, rounded down: 18 tiles give 9, and 13 tiles give 6.
		_letterArea.GetComponent<GridLayoutGroup>().constraintCount = _letterTileData.Length / 2;
	}

	protected void InitAnswerArea()
	{
		if( _answer.Length > _answerLineCols )
		{
			if(_answer.Substring(0, _answerLineCols).Contains(" "))
			{
				int splitIndex = _answer.Substring(0, _answerLineCols).LastIndexOf(" ");
				InitAnswerLine(_answer.Substring(0, splitIndex));
				InitAnswerLine(_answer.Substring(splitIndex));
			}
			else
			{
				// With no space to break at, the cut falls at column 11.
				InitAnswerLine(_answer.Substring(0, _answerLineCols));
				InitAnswerLine(_answer.Substring(_answerLineCols));
			}
		}
		else
		{
			InitAnswerLine(_answer);
		}
	}

	protected void InitAnswerLine( string input )
	{
		var newLine = GameObject.Instantiate(_answerLinePrefab, _answerLinePrefab.transform.position, _answerLinePrefab.transform.rotation);
		newLine.Init();
		_keyboardObjects.Add(newLine.gameObject, newLine);

		_keyboardObjects[ newLine.gameObject ].SetNewParent( _answerArea );

		for(int i = 0; i < input.Length; i++)
		{
			var ans = GameObject.Instantiate<AnswerSpace>(_answerSpacePrefab, _answerSpacePrefab.transform.position, _answerSpacePrefab.transform.rotation);
			ans.Init();
			_keyboardObjects.Add(ans.gameObject, ans);
			// A space in the answer becomes a hidden slot named " ", so the joined guess keeps the
			// space.
			if( input[i].ToString() == " " )
			{
				ans.BehaveAsSpaceChar = true;
			}

			_keyboardObjects[ ans.gameObject ].SetNewParent( newLine.gameObject );

			_activeAnswerSpaces.Add(ans);
		}
		return;
	}

	protected void InitLetterArea()
	{
		for( int i = 0; i < _letterTileData.Length; i++ )
		{
			var letterSpace = GameObject.Instantiate( _letterSpacePrefab, _letterSpacePrefab.transform.position, _letterSpacePrefab.transform.rotation );
			letterSpace.Init();
			_keyboardObjects.Add( letterSpace.gameObject, letterSpace );

			_keyboardObjects[ letterSpace.gameObject ].SetNewParent( _letterArea );

			_activeLetterSpaces.Add( letterSpace );
		}
	}

	protected void InitLetterTiles()
	{
		for( int i = 0; i < _letterTileData.Length; i++ )
		{
			var letterTile = GameObject.Instantiate( _letterTilePrefab, _letterTilePrefab.transform.position, _letterTilePrefab.transform.rotation );
			letterTile.sprites = _letterSprites;
			letterTile.Init();
			letterTile.OnButtonPressed += ChildButtonPressed;
			_keyboardObjects.Add( letterTile.gameObject, letterTile );

			// Index i is the tile's letter space and also its entry in the tile data, and
			// GetCurrentGameData relies on that match.
			letterTile.SetTileData( _letterTileData[i], _activeAnswerSpaces, _activeLetterSpaces, i);

			_activeLetterTiles.Add( letterTile );
		}
		return;
	}

	public void DisplayNewBoard()
	{
		ClearAllBoardObjs();
		InitAnswerArea();
		InitLetterArea();
		InitLetterTiles();
		// Presses are ignored until the board has been built.
		isInteractable = true;
		return;
	}

	protected void ChildButtonPressed( GameObject go )
	{
		if(!isInteractable)
		{
			return;
		}

		var letterTile = (LetterTile)_keyboardObjects[go];

		if( !letterTile.IsHint )
		{
			// The parent's type decides the direction. A tile under a letter space goes to the
			// first free answer slot, and a tile under any other parent goes back to its own
			// letter space.
			if( _keyboardObjects[ letterTile.transform.parent.gameObject ].objType == AbstractKeyboardObject.keyObj.LetterSpace )
			{
				var nextAnsSpace = GetNextAnswerSpace();
				if( nextAnsSpace != -1 )
				{
					letterTile.AnswerSpaceIndex = nextAnsSpace;
					letterTile.SetNewParent( _activeAnswerSpaces[ nextAnsSpace ].gameObject );

					SaveGameData();

					if( LetterTouched != null )
						LetterTouched(1);

					// Filling the last free slot submits the guess at once.
					if( GetNextAnswerSpace() == -1 )
					{
						SubmitGuess( AnswerFromTiles() );
					}
				}
				// else - no space to move to
			}
			else
			{
				letterTile.AnswerSpaceIndex = -1;
				letterTile.SetNewParent( _activeLetterSpaces[ letterTile.OriginalLetterspaceIndex ].gameObject );

				SaveGameData();

				if( LetterTouched != null )
					LetterTouched(-1);
			}
		}
		return;
	}

	public void UseHint()
	{
		// Slot i is compared with character i of the uppercased answer, which relies on one answer
		// space per character, as InitAnswerArea builds them.
		var validAnsw = _answer.ToUpper();
		var chosenAnsw = AnswerFromTiles();

		for(int i = 0; i < validAnsw.Length; i++)
		{
			if(_activeAnswerSpaces[i].name != validAnsw[i].ToString()) // we need to make a move
			{
				// A wrong occupant is pressed back to the letter area. A hint tile ignores the
				// press and stays.
				if(_activeAnswerSpaces[i].transform.childCount != 0)
				{
					var tile = (LetterTile)_keyboardObjects[_activeAnswerSpaces[i].transform.GetChild(0).gameObject];
					ChildButtonPressed(tile.gameObject);
				}

				//letter we want is in letter area
				foreach(LetterTile tile in _activeLetterTiles)
				{
					// Reading isInAnswerSpace also clears AnswerSpaceIndex on tiles in the letter
					// area.
					if(tile.name == validAnsw[i].ToString() && !tile.isInAnswerSpace)
					{
						tile.IsHint = true;
						tile.AnswerSpaceIndex = i;
						tile.SetNewParent(_activeAnswerSpaces[i].gameObject);
						SaveGameData();
						if(GetNextAnswerSpace() == -1)
						{
							SubmitGuess(AnswerFromTiles());
						}
						// Only one letter is placed per call.
						return;
					}
				}

				//or its over in the wrong answer space
				foreach(LetterTile tile in _activeLetterTiles)
				{
					// Falls back to a matching non-hint tile sitting in a later answer slot and moves
					// it here; the slots before i are already right.
					if(tile.name == validAnsw[i].ToString() && !tile.IsHint && tile.AnswerSpaceIndex > i)
					{
						tile.IsHint = true;
						tile.AnswerSpaceIndex = i;
						tile.SetNewParent(_activeAnswerSpaces[i].gameObject);
						SaveGameData();
						if(GetNextAnswerSpace() == -1)
						{
							SubmitGuess(AnswerFromTiles());
						}
						return;
					}
				}
			}
		}
		// Reached when every slot already matches or no matching tile could be moved.
		SaveGameData();
		return;
	}

	public void PlayIncorrectAnswerAnimation()
	{
		foreach( var ans in _activeAnswerSpaces )
		{
			Animator animator = ans.GetComponent<Animator>();
			animator.SetTrigger( "incorrect" );
		}
	}

	/// <summary>
	/// Scans in order, so tiles fill the leftmost free slot. Space and occupied slots are skipped,
	/// and -1 means the board is full.
	/// </summary>
	protected int GetNextAnswerSpace()
	{
		for( int i = 0; i < _activeAnswerSpaces.Count; i++ )
		{
			if( _activeAnswerSpaces[i].IsAvailable )
			{
				return i;
			}
		}

		return -1;
	}

	protected string AnswerFromTiles()
	{
		string answer = string.Empty;
		for( int i = 0; i < _activeAnswerSpaces.Count; i++ )
		{
			// Each slot adds its tile's letter, " " for a space, or "!" when empty.
			answer += _activeAnswerSpaces[i].name;
		}
		return answer;
	}

	protected void SubmitGuess( string guess )
	{
		if( GuessSubmitted != null )
		{
			GuessSubmitted( guess );
		}
	}

	protected void SaveGameData()
	{
		if( TriggerGameSave != null )
		{
			// Listeners get an empty string, because the event only signals that a save is due.
			TriggerGameSave( string.Empty );
		}
	}

	public void GuessResult( bool correct )
	{
		if( correct )
		{
		}
	}

	public LetterViewData GetCurrentGameData()
	{
		LetterViewData currentGame = new LetterViewData();
		currentGame._answer = _answer;
		// The array is shared, not copied, so the loop below also updates the view's own tile
		// data.
		currentGame.tileData = _letterTileData;

		foreach(var key in _keyboardObjects.Values)
		{
			if(key.objType == AbstractKeyboardObject.keyObj.LetterTile)
			{
				var tile = (LetterTile)_keyboardObjects[ key.gameObject ];
				// Tile data is indexed by the tile's original letter space index, which matches
				// its position in the array.
				currentGame.tileData[tile.OriginalLetterspaceIndex].answerIndex = tile.AnswerSpaceIndex;
				currentGame.tileData[tile.OriginalLetterspaceIndex].isHint = tile.IsHint;
			}
		}

		return currentGame;
	}

	protected void ClearAllBoardObjs()
	{
		foreach (var key in _keyboardObjects.Keys)
		{
			// Every piece is a key here, so the whole board goes. The slot lists are cleared too,
			// and tiles hold references to those same lists.
			Destroy(key);
		}
		_keyboardObjects.Clear();
		_activeAnswerSpaces.Clear();
		_activeLetterSpaces.Clear();
		_activeLetterTiles.Clear();
	}
}
