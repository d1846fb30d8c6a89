/*
 * Serializable level entry naming its packs, required completion count and reward.
 */
using System;

[Serializable]
public class LevelJSON
{
	public string levelName;
	public uint requiredCompleteCount;
	public int completionReward;
	public string achievementCode;
	public string[] packs;
}
