/*
 * Draws one challenge row: a title, a description, two progress bars and a complete stamp. The
 * inactive bar serves single-run challenges and shows the best attempt; the active bar shows
 * cumulative progress. SetChallenge fills the row either from raw values or from a Challenge, and
 * keeps that Challenge for UpdateChallenge, which redraws it without animation. AnimateChallenge
 * counts the bar up and then sets isDoneAnimating for callers that poll it. SlideIn, SlideOut and
 * Complete are coroutines that wait out their clips.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ChallengeBar : MonoBehaviour
{
	public UILabel titleLabel;
	public UILabel descriptionLabel;
	public ChallengeProgressBar activeProgressBar;
	public ChallengeProgressBar inactiveProgressBar;
	
	public GameObject completeStamp;
	
	public AnimationClip inAnimation;
	public AnimationClip outAnimation;
	
	public AudioClip inSound;
	public AudioClip completeSound;
	
	private Challenge challenge;
	
	public bool isDoneAnimating = false;
	public ParticleSystem experianceParticle;
	
	// Animate in the challenge item
	public virtual IEnumerator SlideIn()
	{
		if(inAnimation)
		{
			GetComponent<Animation>().Play(inAnimation.name);
			
			if(inSound != null)
			{
				// When a sound is set, it starts 0.25 s in, and the later wait subtracts that;
				// without a sound the coroutine ends 0.25 s before the clip does.
				yield return new WaitForSeconds(0.25f);
				
				TSGame.GetInstance().PlayOneShot(inSound, 1f, 1f);
			}
			
			yield return new WaitForSeconds(inAnimation.length - 0.25f);
		}
	}
	
	public virtual IEnumerator SlideOut()
	{
		if(outAnimation)
		{
			GetComponent<Animation>().Play(outAnimation.name);
			yield return new WaitForSeconds(outAnimation.length);
		}
	}
	
	public virtual void SetChallenge(string title, string description, float prevAttempt, float currentProgress, float maxCount, bool single)
	{
		titleLabel.text = title;
		descriptionLabel.text = description;
	
		// Only the bar for the chosen mode is switched on; the other is left as it was.
		if(single)
			inactiveProgressBar.gameObject.SetActive(true);
		else
			activeProgressBar.gameObject.SetActive(true);
		
		// A maxCount below 1 leaves the bar's labels and fill untouched.
		if(maxCount >= 1)
		{
			if(single)
				inactiveProgressBar.SetProgress(prevAttempt, maxCount, true);
			else
				activeProgressBar.SetProgress(prevAttempt, maxCount, false);

		}
		
		if(completeStamp != null)
			completeStamp.SetActive(false);
	}
	
	public virtual void SetChallenge(Challenge activeChallenge, bool allowComplete)
	{
		challenge = activeChallenge;
		
		titleLabel.text = LORNETIALocalization.Get(challenge.Title);
		descriptionLabel.text = challenge.Description;
		
		// The else below belongs to the outer if. Without allowComplete, the stamp is forced off at
		// the end.
		if(allowComplete)
			if(challenge.Completed)
			{
				if(completeStamp != null)
					completeStamp.SetActive(challenge.Completed);
				
				inactiveProgressBar.gameObject.SetActive(!challenge.Completed);
				activeProgressBar.gameObject.SetActive(!challenge.Completed);
			}
			else
			{
				if(completeStamp != null)
					completeStamp.SetActive(false);
				
				inactiveProgressBar.gameObject.SetActive(challenge.SingleRun);
				activeProgressBar.gameObject.SetActive(!challenge.SingleRun);
			}
		else
			DisableProgressBar();
		
		if(challenge.MaxCount >= 1)
		{
			// Single-run challenges show the best attempt rather than the current progress.
			if(challenge.SingleRun)
				inactiveProgressBar.SetProgress(challenge.BestAttempt, challenge.MaxCount, true);
			else
				activeProgressBar.SetProgress(challenge.CurrentProgress, challenge.MaxCount, false);
		}
		
		if(completeStamp != null && allowComplete == false)
			completeStamp.SetActive(false);
	}
	
	// Updates the challenge progress. Always sets the value as non-animated
	public virtual void UpdateChallenge()
	{
		if(challenge.Completed)
		{
			if(completeStamp != null)
				completeStamp.SetActive(true);
			
			inactiveProgressBar.gameObject.SetActive(false);
			activeProgressBar.gameObject.SetActive(false);
		}
		else
		{
			if(completeStamp != null)
				completeStamp.SetActive(false);
			
			inactiveProgressBar.gameObject.SetActive(challenge.SingleRun);
			activeProgressBar.gameObject.SetActive(!challenge.SingleRun);
		}

		
		if(challenge.MaxCount >= 1 && !challenge.Completed)
		{
			if(challenge.SingleRun)
			{
				// Shows the larger of best and current, e.g. best 40 and current 55 gives 55.
				float currentAttempt = (challenge.BestAttempt >= challenge.CurrentProgress) ? challenge.BestAttempt : challenge.CurrentProgress;
				inactiveProgressBar.SetProgress(currentAttempt, challenge.MaxCount, true);
			}
			else
				activeProgressBar.SetProgress(challenge.CurrentProgress, challenge.MaxCount, false);
			
		}
	}
	
	public virtual IEnumerator AnimateChallenge(Challenge activeChallenge)
	{
		challenge = activeChallenge;
		titleLabel.text = LORNETIALocalization.Get(challenge.Title);
		descriptionLabel.text = challenge.Description;
		DisableProgressBar();
		
		if(challenge.MaxCount >= 1)
		{
			Debug.Log("Challenge "+challenge.id+" Prev Progress "+challenge.PreviousProgress+" Current Progress "+challenge.CurrentProgress);
			
			if(challenge.SingleRun)
			{
				// Counts up from the best attempt. If the current run does not beat it, start
				// equals target, and AnimateProgress just writes the final values.
				float currentAttempt = (challenge.CurrentProgress >= challenge.BestAttempt) ? challenge.CurrentProgress : challenge.BestAttempt;
				yield return StartCoroutine(inactiveProgressBar.AnimateProgress(challenge.BestAttempt, currentAttempt, challenge.MaxCount, true));
			}
			else
				yield return StartCoroutine(activeProgressBar.AnimateProgress(challenge.PreviousProgress, challenge.CurrentProgress, challenge.MaxCount, false));
		}
		
		
		// Set only after any progress animation has finished.
		isDoneAnimating = true;
	}
	
	public virtual IEnumerator Complete()
	{
		inactiveProgressBar.gameObject.SetActive(false);
		activeProgressBar.gameObject.SetActive(false);
		
		// Needs completeStamp with an Animation that has a clip, because the wait reads that
		// clip's length.
		completeStamp.SetActive(true);
		completeStamp.GetComponent<Animation>().Play();
		
		if(completeSound != null)
			TSGame.GetInstance().PlayOneShot(completeSound, 1f, 1f);
		
		yield return new WaitForSeconds(completeStamp.GetComponent<Animation>().clip.length);
	}
	
	private void DisableProgressBar()
	{
		// Shows the bar that matches SingleRun and hides the other; challenge must already be set.
		inactiveProgressBar.gameObject.SetActive(challenge.SingleRun);
		activeProgressBar.gameObject.SetActive(!challenge.SingleRun);
	}
}
