/*
 * Shows a character's level and XP fill, or a lock icon when the current TurtleChange character
 * info reports locked. AnimateXp is a coroutine that fills the bar from a previous XP to a target
 * at 90 XP per second, playing a looping fill sound that fades out as the bar nears the target.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CharacterBar : MonoBehaviour
{
	public UILabel levelLabel;
	public UISprite xpBar;
	public AudioClip barFillSound;
	public UISprite lockIcon;
	
	public virtual void SetLevel( SOLRALIOUpgradeStoreCharacterMask characterMask )
	{
		SOLRALIOCharacterInfo info = null;
		if( TurtleChange.Instance () != null )
			info = TurtleChange.Instance().GetCharacterInfo();
		if( info == null || !info.IsLocked() )
		{
			levelLabel.gameObject.SetActive(true);
			if( null != lockIcon )
				lockIcon.gameObject.SetActive(false);
			int level = AccountManager.Instance().GetCharacterLevel(characterMask);
			levelLabel.text = level.ToString();
			// Without an experience entry keyed by the mask's name, the fill is left at whatever
			// it showed before.
			if( AccountManager.Instance ().CharacterExperience.ContainsKey(characterMask.ToString()) )
				xpBar.fillAmount = AccountManager.Instance().GetCharacterLevelProgress(characterMask);
		}
		else
		{
			levelLabel.gameObject.SetActive(false);
			if( null != lockIcon )
				lockIcon.gameObject.SetActive(true);
		}
	}
	
	public virtual IEnumerator AnimateXp( float prevXp, float baseXp, float targetXp, float maxXp )
	{
		yield return new WaitForSeconds(1.0f);
		// Values are made relative to the level's base, e.g. prev 150, base 100, target 250, max
		// 300 fill the bar from 50/200 = 0.25 to 150/200 = 0.75.
		float lerpXp = prevXp - baseXp;
		targetXp -= baseXp;
		maxXp -= baseXp;

		var diff = targetXp - lerpXp;
		
		AudioSource fillSource = barFillSound != null ? TSGame.GetInstance().PlaySound(gameObject, barFillSound, false, true, true) : null;
		if (fillSource != null)
			fillSource.loop = true;

		while( lerpXp < targetXp )
		{
			lerpXp += Time.deltaTime * 90.0f;
			if (fillSource != null)
				fillSource.volume = (targetXp - lerpXp) / diff;
			xpBar.fillAmount = lerpXp / maxXp;
			yield return null;
		}
		// The bar snaps to the exact target ratio, and a target at or past max resets it to empty.
		xpBar.fillAmount = (targetXp / maxXp) < 1 ? (targetXp / maxXp) : 0;
	}
}
