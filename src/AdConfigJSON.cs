/*
 * Serializable data holding three integer ad settings: interval, reward multiplier and shop
 * reward.
 */
using System;

[Serializable]
public class AdConfigJSON {
    public int rewardedAdInterval;
    public int adRewardMultiplier;
    public int adRewardFromShop;
}
