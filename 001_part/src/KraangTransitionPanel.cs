/*
 * Boss transition panel with one static instance, hidden in Awake. Init picks the title sprite by
 * language. The intro state shows the ship, and the out state shows the coin count and one of four
 * rating word groups chosen by remaining health.
 */
using UnityEngine;

[System.Serializable]
public class KraangTransitionPanel : MonoBehaviour {
	
	[SerializeField] GameObject resultsPiecesRoot;
	[SerializeField] UILabel coinLabel;
	[SerializeField] GameObject[] wordGroups;
	[SerializeField] UISprite kraangAttackLogo;
	
	[SerializeField] GameObject kraangShip;
	
	
	[System.NonSerialized] public static KraangTransitionPanel Instance; 
	
	public void Awake() {
		Instance = this;
		this.gameObject.SetActive(false);
	}
	
	public void Init(UIAtlas atlas) {
		string currentLang = LORNETIALocalization.ReturnStringLang().ToUpper();
		string bossTitleString;
		
		if (currentLang == "EN"){
			bossTitleString = "turtletime_bosstitle";
		}
		else {
			// For example, a language of "FR" gives the sprite name "FR_KrangAttack", while "EN"
			// uses the fixed name above.
			bossTitleString = currentLang + "_KrangAttack";
		}
		
		kraangAttackLogo.atlas = atlas;
		kraangAttackLogo.spriteName = bossTitleString;
	}
	
	public void setToIntroScreenState() {
		kraangShip.SetActive(true);
		
		resultsPiecesRoot.SetActive(false);
	}
	
	public void setToOutScreenState(float healthFracRemaining, int coinsGiven) {
		kraangShip.SetActive(false);
		
		resultsPiecesRoot.SetActive(true);
		
		coinLabel.text = string.Empty + coinsGiven;
		
		// All groups are hidden first, so exactly one rating shows. wordGroups must hold at least
		// four entries.
		foreach(GameObject currentWordGrouping in wordGroups) {
			currentWordGrouping.SetActive(false);
		}
		
		// The thresholds are tested from highest to lowest and compared strictly. If the perfect
		// point were 0.9, a fraction of exactly 0.9 would fall through to the next tier.
		if(healthFracRemaining > GameDataManager.Instance().floatConstants["PERFECT_HEALTH_POINT"]) {
			AchievementManager.Instance().Notify(AchievementTypes.Rating,"perfectKraang");
			wordGroups[3].SetActive(true);
		}
		else if(healthFracRemaining > GameDataManager.Instance().floatConstants["GREAT_HEALTH_POINT"]) {
			AchievementManager.Instance().Notify(AchievementTypes.Rating,"greatKraang");
			wordGroups[2].SetActive(true);
		}
		else if(healthFracRemaining > GameDataManager.Instance().floatConstants["GOOD_HEALTH_POINT"]) {
			AchievementManager.Instance().Notify(AchievementTypes.Rating,"goodKraang");
			wordGroups[1].SetActive(true);
		}
		else {
			wordGroups[0].SetActive(true);
		}
	}
	
    public void Main() {}
}
