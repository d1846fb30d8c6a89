/*
 * Serializable in-progress state: current ID, particle seed, letter data, click points, used
 * balls, and guess, hint and play counts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class InProgressJSON
{
	public string packName;
	public string currentSilhouwhatId;
	public uint particleSeed;
	public LetterViewData letterData;
	public List<ClickPointJSON> clickPoints;
	public List<string> usedBalls;
	public int guessCount;
	public int hintCount;
	public int playCount;
}
