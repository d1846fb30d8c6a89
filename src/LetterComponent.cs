using System.Collections.Generic;

/// <summary>
/// Builds the letter tiles for an answer and checks guesses against it.
/// </summary>
public class LetterComponent
{
    public int totalLetters;

    protected string _answer;
    protected List<char> _letters;
    protected string _guess;

    /// <summary>
    /// The answer's letters without spaces, filled up to totalLetters with random letters,
    /// shuffled and in upper case.
    /// </summary>
    public void setAnswer(string answer)
    {
        _answer = answer;
        List<char> letters = new List<char>(answer.Replace(" ", string.Empty).ToUpper());
        while (letters.Count < totalLetters)
        {
            letters.Add((char)('A' + UnityEngine.Random.Range(0, 26)));
        }
        _letters = Util.ShuffleList(letters);
    }

    public LetterViewData getLetterViewData()
    {
        LetterViewData data = new LetterViewData();
        data._answer = _answer;
        data.tileData = new LetterTileData[_letters.Count];
        for (int i = 0; i < _letters.Count; i++)
        {
            data.tileData[i] = new LetterTileData { letterCharacter = _letters[i].ToString(), answerIndex = -1, isHint = false };
        }
        return data;
    }

    public void submitGuess(string guess)
    {
        _guess = guess;
    }

    public bool validateGuess()
    {
        return _guess == _answer.ToUpper();
    }
}
