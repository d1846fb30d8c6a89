/*
 * Serializable player profile. CurrencyController reads balance on load and writes it after every
 * change, and AudioController reads and writes the three volume fields as linear values that it
 * converts to decibels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PlayerProfileJSON
{
	public string playerID;
	public string cognitoIdentityId;
	public uint overallCompleteCount;
	public uint overallCompletedStickers;
	public bool hasSeenTutorial;
	public int balance;
	public string resTimestamp;
	/// <summary>
	/// These timestamps are ints, while resTimestamp and mostRecentSaveTString are strings.
	/// </summary>
	public int lastAdViewTS;
	public int NBInitialOfferTS;
	public int firstSuccessfulSaveTS;
	public int mostRecentSaveTS;
	public string mostRecentSaveTString;

	public float masterVolume;
	public float musicVolume;
	public float sfxVolume;

	public List<int> unlockedLevelIndexes;
	public List<PackCompletionJSON> packCompletion;
	public List<InProgressJSON> inProgress;
	public List<string> achievements;
	
	public PurchaseRecord purchases;
	public bool enableAds;
    public bool hasRatedGame;

	public string facebook_email;
	public FacebookJSON facebook;
    public UserDataJSON userData;
}
