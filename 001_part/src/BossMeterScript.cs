using UnityEngine;

// This script will process the boss health meter
[System.Serializable]
public class BossMeterScript : MonoBehaviour
{
	// Meter Objects References
	public UISprite				boss_bar_bg; //background
	public UISprite				boss_bar_meter; //fill
	public BarBlinkScript		boss_blink_script;
	
	public GameObject			boss_bar_object; //background cover
	
	public float				meterLevel = 0.0f;
	public GameObject			glow;
	
	private float				maxMeter;
	private float 				minMeter;
	
	private float				original_scale;
	
	private Vector3				startPoint;
	private Vector3				endPoint;
	
	public Bounds				lifeBarBounds;
	
	public void 
	Start()
	{
		// Restrict the minimum and maximum value
		maxMeter = GameDataManager.Instance().floatConstants["BOSS_HEALTH"];
		minMeter = 0;
		
		// By default the meter is full
		meterLevel = maxMeter;
		
		// Get the original scale
		original_scale = boss_bar_object.transform.localScale.x;
		
		// Reset to default values
		Display(false);
		
		// Get the main origin point
		lifeBarBounds = NGUIMath.CalculateRelativeWidgetBounds(this.boss_bar_meter.transform);
		
		// The glow starts at the right edge of the fill: its x plus half of the bounds width times
		// the scale.
		startPoint = new Vector3(
			(this.boss_bar_meter.transform.localPosition.x + (lifeBarBounds.size.x * (this.boss_bar_meter.transform.localScale.x/2))), 
			glow.transform.localPosition.y,
			glow.transform.localPosition.z);
			
		this.glow.transform.localPosition = startPoint;

		// The empty end is one full scaled width to the left of the start.
		endPoint = new Vector3(
			(startPoint.x - (lifeBarBounds.size.x * this.boss_bar_meter.transform.localScale.x)), 
			startPoint.y,
			startPoint.z);
	}
	
	public void 
	Update()
	{
		// Make sure the current value isn't nonsense
		float remainder = meterLevel / maxMeter;
		
		// Make sure it's within range
		if(remainder > 1.0f)
			remainder = 1.0f;
			
		// Handle changing the level of speed
		this.boss_bar_meter.fillAmount = remainder;
			
		// A remainder of 1 puts the glow at the full end and 0 puts it at the empty end.
		this.glow.transform.localPosition = Vector3.Lerp(endPoint,startPoint,remainder);
	}
	
	public void 
	Reset()
	{
		// Udpate the scale of the cover
		this.boss_bar_object.transform.localScale = new Vector3(original_scale, boss_bar_object.transform.localScale.y, boss_bar_object.transform.localScale.z);
		
		// Reset the value of the regeneration
		this.meterLevel = maxMeter;
	}
	
	public void 
	AdjustMeter(float targetMeter)
	{
		// The argument is subtracted, so a positive value drains the meter.
		this.meterLevel -= targetMeter;
		
		// Make sure it's within range
		if(this.meterLevel < minMeter)
			this.meterLevel = minMeter;
		if(this.meterLevel > maxMeter)
			this.meterLevel = maxMeter;
	}
	
	// Turn off displaying all the parts of the meter
	public void 
	Display(bool activate)
	{
		this.boss_bar_bg.enabled = activate;
		this.boss_bar_meter.enabled = activate;
		this.glow.SetActive(activate);
	}
	
	public bool 
	MeterLevel(float check)
	{
		// This is an exact float comparison, so it only matches a level set exactly, such as min
		// or max after clamping.
		if(this.meterLevel == check)
			return true;
		else
			return false;
	}
	
	//The health of the boss can change, depending on the game's scale, so update the boss healthbar
	public void 
	setMeterMax(float newMax)
	{
		this.maxMeter = newMax;
	}
	
	public void 
	DoEffect()
	{
	}
}
