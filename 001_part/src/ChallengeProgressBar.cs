/*
 * Draws "count / max" on every label and fills a sprite by the same fraction. SetProgress sets the
 * values at once; the AnimateProgress coroutine counts up frame by frame and then writes the exact
 * final values.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ChallengeProgressBar : MonoBehaviour
{
	public System.Collections.Generic.List<UILabel> labels;
	public UISprite fillSprite;
	
	public ChallengeProgressBar()
	{
		// Starts with an empty list, so the label loops have something to walk when no labels are
		// assigned.
		labels = new System.Collections.Generic.List<UILabel>();
	}
	
	public virtual void SetProgress(float count, float max, bool single)
	{
		NGUITools.SetActive(this.gameObject,true);
		
		// Clamps overflow: a count of 12 with a max of 10 shows "10 / 10" and a full sprite.
		count = Mathf.Min(count, max);
		
		foreach(UILabel label in labels)
		{
			// Single-run bars use a localized template with its {0} and {1} replaced; otherwise
			// the text is "3 / 5" for count 3 and max 5.
			label.text = !single ? (count + " / " + max) : LORNETIALocalization.Get("!!BEST_{0}_/_{1}").Replace("{0}",count.ToString()).Replace("{1}",max.ToString());
		}
		
		if(fillSprite != null)
			fillSprite.fillAmount = count/max;
	}
	
	public virtual IEnumerator AnimateProgress(float prevProgress, float targetProgress, float maxProgress, bool single)
	{
		NGUITools.SetActive(this.gameObject,true);
		
		targetProgress = Mathf.Min(maxProgress, targetProgress);
		
		int maxProgressInt = (int)maxProgress;
		int targetProgressInt = (int)targetProgress;
		
		if(targetProgress > prevProgress)
		{
			float lerpProgress = prevProgress;
			float goal = targetProgress/maxProgress;
			// the speed is half the goal but we normalize it to be a minimum of 7
			float speed = 0.5f * targetProgress;
			if(speed < 7)
				speed = 7;
            // The loop stops when the fill reaches the target fraction. The cast to int below
            // truncates the progress, so the labels count up in whole units.
            while(fillSprite.fillAmount < goal)
			{
				lerpProgress += (Time.deltaTime * speed);
				
				int progress = (int)lerpProgress;
				
				foreach(UILabel lab in labels)
				{
					lab.text = !single ? (progress.ToString() + " / " + maxProgressInt.ToString()) : LORNETIALocalization.Get("!!BEST_{0}_/_{1}").Replace("{0}",progress.ToString()).Replace("{1}",maxProgressInt.ToString());
				}
				
				fillSprite.fillAmount = lerpProgress/maxProgress;
				
				yield return null;
			}
		}
		
		foreach(UILabel lab in labels)
		{
			lab.text = !single ? (targetProgressInt.ToString() + " / " + maxProgressInt.ToString()) : LORNETIALocalization.Get("!!BEST_{0}_/_{1}").Replace("{0}",targetProgressInt.ToString()).Replace("{1}",maxProgressInt.ToString());
		}
		
		// Overwrites any overshoot from the last frame with the exact target fraction.
		fillSprite.fillAmount = targetProgress/maxProgress;
	}
}
