/*
 * Holds the per-mode reel timing and win-display settings, built from a JSON object where each key
 * that is present overrides a default and each absent key leaves it. Times arrive as whole
 * thousandths and are scaled by 0.001 into seconds; UIReel hands spinStartDelay straight to
 * WaitForSeconds. Per-reel arrays such as directions and spinStartDelay are indexed by reel id, so
 * they need one entry for every reel. The nested win object goes to WinParameters, which reads its
 * keys the same way.
 */
using UnityEngine;

public class SpinMode
{
	public bool useAnticipation;
	/// <summary>
	/// Indexed by reel id in UIReel.OnSpinModeChanged; the default covers reels 0 to 4.
	/// </summary>
	public int[] directions = new int[]{1, 1, 1, 1, 1};
	public float spinSpeed = 12;
	public float spinDuration = 2;
	public float[] spinStartDelay = new float[5];
	public float[] spinStopDelay = new float[5];
	
	/// <summary>
	/// UIReel hands spinStartAcceleration to TweenValue.Begin together with spinSpeed *
	/// spinAccelerationRatio and spinSpeed; with the defaults those are 12 * 0.1 = 1.2 and 12.
	/// </summary>
	public float spinStartAcceleration = 0.1f;
	public float spinAccelerationRatio = 0.1f;
	
	public float spinStopDeceleration = 0.1f;
	public float spinDecelerationRatio = 0.1f;
	
	public float bounceDuration = 0.2f;
	public float bounceImpositionPxl = 40;
	public float bounceStopDuration = 0.2f;
	public float bounceStopImpositionPxl = 40;
	
	public bool canSpin = true;
	public bool canStop = true;
	
	public bool useSingleStopSound = true;
	
	public WinParameters winParameters = new WinParameters();
	
	public SpinMode(JSON json)
	{
		if (json.fields.ContainsKey("directions"))
			directions = json.ToArray<int>("directions");
		
		if (json.fields.ContainsKey("spinSpeed"))
			spinSpeed = json.ToFloat("spinSpeed");
		
		if (json.fields.ContainsKey("spinDuration"))
			spinDuration = json.ToInt("spinDuration") * 0.001f;
		
		if (json.fields.ContainsKey("spinStartDelay"))
		{
			// The loaded array replaces the 5-entry default at its own length, e.g. [0, 150] gives
			// 0 and 0.15 s, leaving no entry for reel 2 or above.
			int[] startDelay = json.ToArray<int>("spinStartDelay");
			spinStartDelay = new float[startDelay.Length];
			
			for (int i = 0; i < startDelay.Length; i++)
				spinStartDelay[i] = startDelay[i] * 0.001f;
		}
		
		if (json.fields.ContainsKey("spinStartAcceleration"))
			spinStartAcceleration =  json.ToInt("spinStartAcceleration") * 0.001f;
		if (json.fields.ContainsKey("spinAccelerationRatio"))
			spinAccelerationRatio = json.ToFloat("spinAccelerationRatio");
		if (json.fields.ContainsKey("spinStopDeceleration"))
			spinStopDeceleration = json.ToInt("spinStopDeceleration") * 0.001f;
		if (json.fields.ContainsKey("spinDecelerationRatio"))
			spinDecelerationRatio = json.ToFloat("spinDecelerationRatio");
		
		if (json.fields.ContainsKey("spinStopDelay"))
		{
			int[] stopDelay = json.ToArray<int>("spinStopDelay");
			spinStopDelay = new float[stopDelay.Length];
			
			for (int i = 0; i < stopDelay.Length; i++)
				spinStopDelay[i] = stopDelay[i] * 0.001f;
		}
		
		if (json.fields.ContainsKey("bounceDuration"))
			bounceDuration = json.ToInt("bounceDuration") * 0.001f;
		
		if (json.fields.ContainsKey("bounceImpositionPxl"))
			bounceImpositionPxl = json.ToFloat("bounceImpositionPxl");
		
		if (json.fields.ContainsKey("bounceStopDuration"))
			bounceStopDuration = json.ToInt("bounceStopDuration") * 0.001f;
		
		if (json.fields.ContainsKey("bounceStopImpositionPxl"))
			bounceStopImpositionPxl = json.ToFloat("bounceStopImpositionPxl");
		
		if (json.fields.ContainsKey("canSpin"))
			canSpin = json.ToBoolean("canSpin");
		
		if (json.fields.ContainsKey("canStop"))
			canStop = json.ToBoolean("canStop");
		
		if (json.fields.ContainsKey("useSingleStopSound"))
			useSingleStopSound = json.ToBoolean("useSingleStopSound");
		
		if (json.fields.ContainsKey("useAnticipation"))
			useAnticipation = json.ToBoolean("useAnticipation");
	
		// The nested object builds a fresh WinParameters; without the key the default instance
		// stays.
		if (json.fields.ContainsKey("win"))
			winParameters = new WinParameters(json.ToJSON("win"));
	}
	
	/// <summary>
	/// Keeps every default, including useAnticipation as false.
	/// </summary>
	public SpinMode(){}
}

public class WinParameters
{
	public bool show_all_win_lines = true;
	public float time_all_win_lines = 2;
	public bool show_win_animations = true;
	public bool loop_single_win_lines;
	
	public WinParameters()
	{
		
	}
	
	public WinParameters(JSON json)
	{
		if (json.fields.ContainsKey("show_all_win_lines"))
			show_all_win_lines = json.ToBoolean("show_all_win_lines");
		if (json.fields.ContainsKey("time_all_win_lines"))
			time_all_win_lines = json.ToInt("time_all_win_lines") * 0.001f;
		if (json.fields.ContainsKey("show_win_animations"))
			show_win_animations = json.ToBoolean("show_win_animations");
		
		
		// Set to false whatever the JSON holds, since no key is read for it.
		loop_single_win_lines = false;
	}
	
}
