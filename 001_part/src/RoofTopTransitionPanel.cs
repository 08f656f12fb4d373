using UnityEngine;

[System.Serializable]
public class RoofTopTransitionPanel : MonoBehaviour
{	
	[SerializeField]
	private UISprite roofLogo;
	[SerializeField]
	private UISprite bikeLogo;
	//van logo
	[SerializeField]
	private UISprite vanLogo;
	
	/// <summary>
	/// Inits the ui.
	/// </summary>
	/// <param name="atlas">The new atlas.</param>
	public virtual void Init (UIAtlas atlas)
	{
		// English uses its own sprite name; other languages use the upper-case code plus
		// "_Rooftops", so each needs a matching sprite in the atlas.
		string language = LORNETIALocalization.ReturnStringLang().ToUpper();
		string spriteName;
		
		if(language == "EN")
			spriteName = "turtletime_rooftops";
		else
			spriteName = language+"_Rooftops";
		
		roofLogo.atlas = atlas;
		roofLogo.spriteName = spriteName;
		
		//if this is the biker chase, enable the biker logo
		//else enable the van
		bool isBiker = (int)ChallengeManager.Instance().ChallengingCharacter == 128;
		bikeLogo.gameObject.SetActive(isBiker);
		vanLogo.gameObject.SetActive(!isBiker);
	}
}
