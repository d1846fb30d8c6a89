/*
 * Serializable tuning values: float scales and distortion, plus integer limits, counts, durations
 * and thresholds for balancing.
 */
using System;

[Serializable]
public class BalancingJSON
{
    public float silScale;
    public float silRotation;
    public float splatScale;
    public float shaderDistortion;

    public int packSilhouwhatLimit;
    public int wordPoolTileCount;
    public int nbOfferDuration;
    public int nbOfferHintThreshold;
    public int rateGameStickerThreshold;
}
