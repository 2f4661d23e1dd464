/*
 * Holds reel-anticipation tuning read from an optional JSON object, where each key that is present
 * overrides its field default and each absent key leaves it. Timing values arrive as whole
 * thousandths and are scaled by 0.001, so an addTimeRotation of 1500 becomes 1.5.
 */
using UnityEngine;

public class SpinAnticipation 
{
	public float reelSpeed = 16;
	public float addTimeRotation = 2;
	public float bounceDuration = 0.2f;
	public float bounceImpositionPxl = 20;
	public int[] anticipationSymbols = new int[0];
	
	public int symbolsCount = 2; //кол-во символов для приближения к выигрышу
	public bool activateSymbols = true;
	public int[] anticipationReels = new int[0];
	
	/// <summary>
	/// Keeps every default, with both id arrays empty.
	/// </summary>
	public SpinAnticipation()
	{
		
	}
	
	public SpinAnticipation(JSON json)
	{
		if (json.fields.ContainsKey("reelSpeed"))
			reelSpeed = json.ToFloat("reelSpeed");
		
		if (json.fields.ContainsKey("addTimeRotation"))
			addTimeRotation = json.ToInt("addTimeRotation") * 0.001f;
		
		if (json.fields.ContainsKey("bounceDuration"))
			bounceDuration = json.ToInt("bounceDuration") * 0.001f;
		
		if (json.fields.ContainsKey("bounceImpositionPxl"))
			bounceImpositionPxl = json.ToFloat("bounceImpositionPxl");
		
		if (json.fields.ContainsKey("anticipationSymbols"))
			anticipationSymbols = json.ToArray<int>("anticipationSymbols");

		if (json.fields.ContainsKey("symbolsCount"))
			symbolsCount = json.ToInt("symbolsCount");

		if (json.fields.ContainsKey("activateSymbols"))
			activateSymbols = json.ToBoolean("activateSymbols");

		if (json.fields.ContainsKey("anticipationReels"))
			anticipationReels = json.ToArray<int>("anticipationReels");
	}
}
