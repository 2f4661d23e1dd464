/// <summary>
/// Per-reel stop settings: the constructor copies bounce, deceleration and stop-delay values from
/// SlotGame.CurrentSpinMode, taking spinStopDelay at index reel_id, so the spin mode must be set
/// first. Two bounce pairs are kept, one normal and one for the stop button; setting byStopButton
/// copies the matching pair into the public bounceDuration and bounceImpositionPxl.
/// SetBounceDuration and SetBounceImpositionPxl overwrite both pairs but not the public values,
/// which follow only at the next byStopButton assignment.
/// </summary>
public class ReelStopScenario
{
	// self paramters
	public float spinStopDelay;
	public float addTimeRotation;
	public float reelSpeed;

	private bool m_byStopButton;

	public bool anticipationActive;
	public bool stopReel = true;
	public float spinStopDeceleration = 0.1f;
	public float spinDecelerationRatio = 0.1f;
	public float bounceDuration = 0.2f;
	public float bounceImpositionPxl = 40f;

	private float bounceNormDuration = 0.2f;
	private float bounceNormImpositionPxl = 40f;

	private float bounceStopDuration = 0.2f;
	private float bounceStopImpositionPxl = 40f;

	public int[] activateSymbols = new int[0];

	public bool canUseStopSingleSound = true;

	public ReelStopScenario(int reel_id) 
	{
		bounceNormDuration = SlotGame.CurrentSpinMode.bounceDuration;
		bounceNormImpositionPxl = SlotGame.CurrentSpinMode.bounceImpositionPxl;
		bounceStopDuration = SlotGame.CurrentSpinMode.bounceStopDuration;
		bounceStopImpositionPxl = SlotGame.CurrentSpinMode.bounceStopImpositionPxl;
		spinStopDeceleration = SlotGame.CurrentSpinMode.spinStopDeceleration;
		spinDecelerationRatio = SlotGame.CurrentSpinMode.spinDecelerationRatio;
		spinStopDelay = SlotGame.CurrentSpinMode.spinStopDelay[reel_id];
	}

	public bool byStopButton
	{
		get{return m_byStopButton;}
		set
		{
			m_byStopButton = value;

			bounceDuration = value? bounceStopDuration : bounceNormDuration;
			bounceImpositionPxl = value? bounceStopImpositionPxl : bounceNormImpositionPxl;
		}
	}

	public void SetBounceDuration(float dur)
	{
		bounceStopDuration = bounceNormDuration = dur;
	}

	public void SetBounceImpositionPxl(float pxl)
	{
		bounceStopImpositionPxl = bounceNormImpositionPxl = pxl;
	}
}
