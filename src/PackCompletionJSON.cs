/*
 * Serializable per-pack progress: current index, per-item progress, completion flag and a
 * randomized order list.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PackCompletionJSON
{
	public string packName;
	public int currentSilhouwhatIndex;
    public List<SilhouwhatProgressJSON> silhouwhatProgress;
	public bool packAlreadyCompleted;
	public List<int> randomizedOrder;
}
