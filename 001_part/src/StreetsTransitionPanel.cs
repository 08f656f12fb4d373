/*
 * Sets up the streets transition panel's title sprite for the current language and shows either
 * the bike or the van logo.
 */
using System;
using UnityEngine;

[Serializable]
public class StreetsTransitionPanel : MonoBehaviour
{
    [SerializeField]
    private UISprite streetsLogo;

    [SerializeField]
    private UISprite bikeLogo;

    [SerializeField]
    private UISprite vanLogo;

    public virtual void Init(UIAtlas atlas)
    {
        string value = LORNETIALocalization.ReturnStringLang().ToUpper();
        // English uses the fixed title sprite; other languages use their code plus "_Streets",
        // e.g. "FR_Streets".
        String spriteName = (!(value == "EN")) ? value + "_Streets" : "turtletime_streetstitle";
        streetsLogo.atlas = atlas;
        streetsLogo.spriteName = spriteName;
        // Bike logo only when the challenging character is Casey; otherwise the van logo.
        bool flag = ChallengeManager.Instance().ChallengingCharacter == SOLRALIOUpgradeStoreCharacterMask.Casey;
        bikeLogo.gameObject.SetActive(flag);
        vanLogo.gameObject.SetActive(!flag);
    }

    public virtual void Main()
    {
    }
}
