using System;
using System.Collections.Generic;

/// <summary>
/// Json serializable class to store user data (like push info, device info and some statistics)
/// </summary>
[Serializable]
public class UserDataJSON
{
    /// <summary>
    /// Fields stay public because Unity's JsonUtility serializes only public fields; renaming one
    /// changes its JSON key and stops saved data loading into it.
    /// </summary>
    public string language;
    public string country;
    // device identification:
    public string adID;
    public string deviceID;
    public string deviceModel;
    public string deviceOS;
    public string currentBuildVersion;
    // the initial build with which the user started the game
    public string initialInstallVersion;
    /// <summary>
    /// Install time is kept both as a number and as a string, so update them together.
    /// </summary>
    public int initialInstallTimestamp;
    public string initialInstallTimeString;
    // PushNotifications:
    public string pushID;
    public string pushToken;
    public List<string> pushTokens;
    // Stats
    public int shareCount;
    public int startedRewardedCount;
    public int completedRewardedCount;
    public int totalUsedHints;
    public int totalReplays;
}
