/*
 * Fills one row of the achievements list from an Achievement and handles that row's reward button.
 * Setup chooses one of three looks: in progress, completed but unclaimed, or completed and
 * claimed. It toggles groups of child objects and writes the labels for that look.
 * RewardButtonClicked pays out the stored achievement and rebuilds the manager's available list.
 * It then looks for the next tier of the same group and, if found, runs Setup again so the same
 * row moves to that tier.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
#pragma warning disable 11001

public class AchievementListItem : MonoBehaviour
{
    public UILabel nameLabel;

    public UILabel coinLabel;

    public UILabel mutagenLabel;

    public UILabel descriptionLabel;

    public GameObject checkmarkImage;

    public GameObject coinImage;

    public UISprite fill;

    public UILabel countLabelTop;

    public UILabel countLabelBototm;

    public GameObject rewardGroup;

    public GameObject progressBarGroup;

    public GameObject rewardButtonGroup;

    public GameObject completeStamp;

    public GameObject coinGlow;

    public GameObject mutagenGlow;

    public GameObject achievementHighlight;

    /// <summary>
    /// Set only by Setup, and read by RewardButtonClicked and HandleParticles, so Setup must run
    /// before either of them.
    /// </summary>
    private Achievement achievement;

    public GameObject[] trophyIcons;

    public GameObject[] trophyIconShadows;

    public virtual void Setup(Achievement a)
    {
        achievement = a;
        nameLabel.text = LORNETIALocalization.Get(a.Title);
        // A null description leaves the label's existing text in place.
        if (a.Description != null) descriptionLabel.text = LORNETIALocalization.Get(a.Description);
        // Tier n above 1 lights trophyIcons[n - 2], only when that index is inside the array; for
        // example, Tier 3 lights element 1.
        if ((a.Tier > 1) && (a.Tier - 2 < trophyIcons.Length)) trophyIcons[a.Tier - 2].SetActive(true);
        // Claimed look: the stamp is shown, and the progress, reward button and reward amounts are
        // hidden.
        if (a.Completed && a.Rewarded)
        {
            completeStamp.SetActive(true);
            progressBarGroup.SetActive(false);
            rewardButtonGroup.SetActive(false);
            if (achievementHighlight != null)
            {
                achievementHighlight.SetActive(true);
                UIButtonHighlight component = (UIButtonHighlight)achievementHighlight.GetComponent(typeof(UIButtonHighlight));
                if (component != null) component.Highlighted = true;
            }
            rewardGroup.SetActive(false);
            // For a claimed achievement, element Tier - 1 is lit as well, so Tier 3 also lights
            // element 2; this index has no bounds check.
            trophyIcons[achievement.Tier - 1].SetActive(true);
        }
        // A non-empty group with a recorded top tier lights the shadow for that tier, if it fits
        // the array; for example, top tier 2 lights trophyIconShadows[1]. Every other case lights
        // the first shadow.
        if ((a.GroupID != null) && ((a.GroupID != string.Empty) && !RuntimeServices.EqualityOperator(AchievementManager.Instance().TopGroupTiers[a.GroupID], null)))
        {
            if (AchievementManager.Instance().TopGroupTiers[a.GroupID] <= trophyIconShadows.Length) trophyIconShadows[AchievementManager.Instance().TopGroupTiers[a.GroupID] - 1].SetActive(true);
        }
        else
        {
            trophyIconShadows[0].SetActive(true);
        }
        if (!a.Completed)
        {
            rewardGroup.SetActive(true);
            progressBarGroup.SetActive(true);
            if (achievementHighlight != null)
            {
                achievementHighlight.SetActive(true);
                UIButtonHighlight component2 = (UIButtonHighlight)achievementHighlight.GetComponent(typeof(UIButtonHighlight));
                if (component2 != null) component2.Highlighted = true;
            }
            float currentProgress = a.CurrentProgress;
            float countNeeded = a.CountNeeded;
            // Single-run achievements put the best single-run result and the target into the {0}
            // and {1} slots of the localized template. All others show cumulative "current /
            // needed".
            if (a.SingleRun)
            {
                countLabelTop.text = LORNETIALocalization.Get("!!BEST_{0}_/_{1}").Replace("{0}", a.BestProgress.ToString()).Replace("{1}", a.CountNeeded.ToString());
                countLabelBototm.text = LORNETIALocalization.Get("!!BEST_{0}_/_{1}").Replace("{0}", a.BestProgress.ToString()).Replace("{1}", a.CountNeeded.ToString());
            }
            else
            {
                countLabelTop.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(a.CurrentProgress, " / "), a.CountNeeded);
                countLabelBototm.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(a.CurrentProgress, " / "), a.CountNeeded);
            }
            // The bar's fill is progress over target, so 30 of 50 gives 0.6.
            fill.fillAmount = currentProgress / countNeeded;
            coinLabel.text = a.CoinReward.ToString();
            mutagenLabel.text = a.MutagenReward.ToString();
        }
        else if (a.Completed && (!a.Rewarded))
        {
            progressBarGroup.SetActive(false);
            rewardButtonGroup.SetActive(true);
            if (achievementHighlight != null) achievementHighlight.SetActive(false);
            rewardGroup.SetActive(true);
            coinLabel.text = a.CoinReward.ToString();
            mutagenLabel.text = a.MutagenReward.ToString();
        }
        else
        {
            // Only reached when the achievement is completed and rewarded, so the claimed look
            // above has already been applied; this branch just re-enables the highlight.
            if (achievementHighlight != null)
            {
                achievementHighlight.SetActive(true);
                UIButtonHighlight component3 = (UIButtonHighlight)achievementHighlight.GetComponent(typeof(UIButtonHighlight));
                if (component3 != null) component3.Highlighted = true;
            }
        }
    }

    public virtual Achievement GetAchievement()
    {
        return achievement;
    }

    public virtual void RewardButtonClicked()
    {
        achievement.Payout();
        // AchievementsUI has a handler with this name that turns off list scrolling for 1.5
        // seconds while the row changes.
        transform.SendMessageUpwards("AchievementCompleateLockScroller");
        progressBarGroup.SetActive(false);
        rewardButtonGroup.SetActive(false);
        if (achievementHighlight != null) achievementHighlight.SetActive(true);
        rewardGroup.SetActive(false);
        // The list is rebuilt after the payout so the search below sees the state that follows the
        // payout.
        AchievementManager.Instance().BuildAvailableList();
        bool flag = false;

        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(AchievementManager.Instance().AvailableAchievementsList);
        while (enumerator.MoveNext())
        {
            object current = enumerator.Current;
            if (!(current is Achievement)) current = RuntimeServices.Coerce(current, typeof(Achievement));
            Achievement nextAchievement = (Achievement)current;
            // The next tier is an entry with the same GroupID and a Tier one higher. Setup
            // replaces the stored achievement, so later entries in this loop are compared against
            // the new tier.
            if ((nextAchievement.GroupID == this.achievement.GroupID) && (nextAchievement.Tier == (this.achievement.Tier + 1)))
            {
                Setup(nextAchievement);
                UnityRuntimeServices.Update(enumerator, nextAchievement);
                StartCoroutine("HandleParticles");
                flag = true;
            }
        }
        // No next tier was found, so the row keeps the paid achievement and is marked complete
        // with its trophy.
        if (!flag)
        {
            completeStamp.SetActive(true);
            trophyIcons[achievement.Tier - 1].SetActive(true);
        }
        if (achievementHighlight != null)
        {
            UIButtonHighlight component = (UIButtonHighlight)achievementHighlight.GetComponent(typeof(UIButtonHighlight));
            if (component != null) component.Highlighted = true;
        }
    }

    public virtual void HandleParticles()
    {
        // Each glow appears only when its reward kind is greater than zero.
        if (achievement.CoinReward > 0) coinGlow.SetActive(true);
        if (achievement.MutagenReward > 0) mutagenGlow.SetActive(true);
    }

    public virtual void Main()
    {
    }
}
