/*
 * Handles the screen shown around the Baxter boss fight. The intro state shows the character, and
 * the out state shows the coins earned and a rating word group. Awake stores the single static
 * Instance and hides the panel. Init then sets the localized logo sprite from the given atlas.
 */
using System;
using UnityEngine;

[Serializable]
	public class BaxterTransitionPanel : MonoBehaviour
{
	[SerializeField]
	private GameObject resultsPiecesRoot;
	
	[SerializeField]
	private UILabel coinLabel;
	
	[SerializeField]
	private GameObject[] wordGroups;
	
	[SerializeField]
	private UISprite baxterLogo;
	
	[SerializeField]
	private GameObject baxter;
	
	[NonSerialized]
	public static BaxterTransitionPanel Instance;
	
	public virtual void Awake()
	{
		Instance = this;
		gameObject.SetActive(false);
	}
	
	public virtual void Init(UIAtlas atlas)
	{
		var currentLanguage = LORNETIALocalization.ReturnStringLang().ToUpper();
		// English uses a fixed sprite name, while other languages prefix their code, so "FR" gives
		// "FR_BaxterAttack".
		var num = currentLanguage == "EN" ? "turtletime_bosstitle_baxter" : currentLanguage + "_BaxterAttack";
		baxterLogo.atlas = atlas;
		baxterLogo.spriteName = num;
	}
	
	public virtual void setToIntroScreenState()
	{
		baxter.SetActive(true);
		resultsPiecesRoot.SetActive(false);
	}
	
	public virtual void setToOutScreenState(float healthFracRemaining, int coinsGiven)
	{
		resultsPiecesRoot.SetActive(true);
		baxter.SetActive(false);
		coinLabel.text = string.Empty + coinsGiven;
		GameObject ui;
		var i = 0;
		var array = wordGroups;
		// Every word group is hidden first, so only the chosen rating is shown afterwards.
		for (var length = array.Length; i < length; i++)
		{
			ui = array[i];
			ui.SetActive(false);
		}
		// Thresholds are checked from highest to lowest, and health strictly above a threshold
		// picks its group. This needs at least four wordGroups.
		if (!(healthFracRemaining <= GameDataManager.Instance().floatConstants["PERFECT_HEALTH_POINT"]))
		{
			AchievementManager.Instance().Notify(AchievementTypes.Rating, "perfectBaxter");
			wordGroups[3].SetActive(true);
		}
		else if (!(healthFracRemaining <= GameDataManager.Instance().floatConstants["GREAT_HEALTH_POINT"]))
		{
			AchievementManager.Instance().Notify(AchievementTypes.Rating, "greatBaxter");
			wordGroups[2].SetActive(true);
		}
		else if (!(healthFracRemaining <= GameDataManager.Instance().floatConstants["GOOD_HEALTH_POINT"]))
		{
			AchievementManager.Instance().Notify(AchievementTypes.Rating, "goodBaxter");
			wordGroups[1].SetActive(true);
		}
		else
		{
			// Health at or below the good threshold shows the lowest group and sends no
			// achievement notice.
			wordGroups[0].SetActive(true);
		}
	}
	
	public virtual void Main()
	{
	}
}
