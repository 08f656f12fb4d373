/*
 * Shows a popup listing the active challenges over the character select screen, one ChallengeBar
 * per challenge. Setup plays the intro, scales the character select out and fills the bars. Back,
 * whether clicked or from the device back button polled in Update, runs DelayedClose. DelayedClose
 * plays the outro, stops particles, scales character select back in, and deactivates the popup
 * once the outro has played.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

[System.Serializable]
public class ChallengesUI : MonoBehaviour
{
	public Animation popupAnimation;
	public GameObject fxToKillRoot;
	public CharacterSelectUI characterSelectUI;
	public GameObject backBtn;
	public List<ChallengeBar> challengeBars = new List<ChallengeBar>();
	
	void Start()
	{
		NGUITools.SetActive(gameObject, false);
	}
	
	public virtual void BackClicked()
	{
		StartCoroutine(DelayedClose());
	}
	
	public virtual void Setup( object characterSelectUI )
	{
		// Setup does nothing unless this GameObject is already active, so the caller must activate
		// it before calling.
		if( gameObject.active )
		{
			this.characterSelectUI = (CharacterSelectUI)characterSelectUI;
			StartCoroutine(inAnimation());
			this.characterSelectUI.ScaleOut();
			((Animation)backBtn.GetComponentInChildren(typeof(Animation))).Play("store_back_button");
			// Every bar is hidden first so bars shown by an earlier Setup don't stay visible when
			// fewer challenges are active now.
			foreach( ChallengeBar bar in challengeBars )
			{
				if( bar.gameObject.active )
				{
					bar.gameObject.SetActive(false);
				}
			}
			List<Challenge> challengeList = ChallengeManager.Instance().ActiveChallenges.Values.ToList();
			// Bar i shows challenge i, in the order the ActiveChallenges dictionary yields its
			// values.
			for( int i = 0; i < challengeList.Count; i ++ )
			{
				challengeBars[i].gameObject.SetActive(true);
				challengeBars[i].SetChallenge( challengeList[i], false );
			}
		}
	}
	
	public virtual IEnumerator inAnimation()
	{
		popupAnimation.Play();
		yield return new WaitForSeconds(popupAnimation.clip.length);
	}
	
	public virtual IEnumerator DelayedClose()
	{
		popupAnimation.Play("settings_menu_outro");
		if( fxToKillRoot != null )
		{
			foreach( ParticleSystem system in fxToKillRoot.GetComponentsInChildren<ParticleSystem>() )
			{
				system.Clear();
				system.Stop();
			}
		}
		characterSelectUI.ScaleIn();
		((Animation)backBtn.GetComponentInChildren(typeof(Animation))).Play("store_back_button_out");
		
		// Close is delayed by the outro clip's length so the animation finishes before the object
		// is hidden.
		yield return new WaitForSeconds(popupAnimation.GetClip("settings_menu_outro").length);
		Close();
	}
	
	public virtual void Close()
	{
		NGUITools.SetActive( gameObject, false);
	}
	
	public virtual void Update()
	{
		if (enabled == true && gameObject.activeInHierarchy)
		{
			if (TSGame.HandleBackButton())
			{
				BackClicked();
			}
	   }
	}
}
