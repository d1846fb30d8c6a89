/*
 * Serializable game configuration; CurrencyController matches purchases against productConfigs to
 * grant hints.
 */
using System;

[Serializable]
public class GameConfigJSON
{
	public ProdConfigJSON[] productConfigs;
	public PaintBallJSON[] paintBalls;
	public LevelJSON[] levels;
	public AdConfigJSON adConfig;
	public BalancingJSON balancingSettings;
	public string sharingURL;	
}
