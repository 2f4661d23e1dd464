using UnityEngine;

public enum EWheelFlareState
{
	idle = 0,
	spin,
	win
}

/// <summary>
/// coins is zero and is therefore the default prize.
/// </summary>
public enum EWheelPrize
{
	coins = 0,
	gems
}
