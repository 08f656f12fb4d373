/*
 * Runs the achievements screen. Opening it builds a vertical list of AchievementListItem rows, and
 * closing it plays an outro and destroys those rows. Setup resets scroll position, clip and the
 * top offset, then clears the old rows. It creates one row for each available achievement that has
 * a description, placing each one by index and giving the highlightable buttons page numbers in
 * order. OnEnable resizes the clip area one frame later from two anchors. The back key, polled in
 * Update, or the back button starts DelayedClose, which waits out the outro before calling Close.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
#pragma warning disable 219, 168, 414, 109

public class AchievementsUI : MonoBehaviour
{
    public AchievementListItem listItemPrefab;

    public GameObject scrollingArea;

    /// <summary>
    /// Y of the first row. Setup lowers it for long titles, so it is restored from
    /// original_listItemTopY each time Setup runs.
    /// </summary>
    public float listItemTopY = 160f;

    /// <summary>
    /// Negative, so rows run downward; with the defaults, the row at index 2 sits at 160 + 2 × -90
    /// = -20.
    /// </summary>
    public float listItemYInc = -90f;

    public GameObject fxToKillRoot;

    public GameObject gameCenterButton;

    public GameObject gameCircleButton;

    public CharacterSelectUI characterSelectUI;

    public Animation animContainer;

    public GameObject backBtn;

    /// <summary>
    /// Rows made by the last Setup; ClearList destroys them and empties the list.
    /// </summary>
    private List<AchievementListItem> itemList;

    private UIPanel scrollingAreaPanel;

    private UIDraggablePanel scrollingAreaDraggablePanel;

    /// <summary>
    /// Copied once in Start, before any Setup can lower listItemTopY.
    /// </summary>
    private float original_listItemTopY;

    public Transform scrollerTopAnchor;

    public Transform scrollerBottomAnchor;

    public BoxCollider scrollerCollider;

    /// <summary>
    /// Turned off by PauseScrolling and turned back on by OnEnable.
    /// </summary>
    public UIDraggablePanel scrollingScript;

    /// <summary>
    /// Holds whichever instance ran Awake last.
    /// </summary>
    [NonSerialized]
    public static AchievementsUI Instance;

    /// <summary>
    /// ResizePanel declares locals with this name and ySize, so it never writes these fields.
    /// </summary>
    public Vector4 oldClipRange;

    public float ySize;

    public AchievementsUI()
    {
        itemList = new List<AchievementListItem>();
    }

    public virtual void Awake()
    {
        Instance = this;
    }

    public virtual void Start()
    {
        FindObjects();
        // While playing, the screen hides itself once started and is shown again through Setup.
        if (Application.isPlaying)
        {
            // The GameCircle button shows only on an Amazon device whose service is ready; Setup
            // repeats this check each time the screen opens.
            if (RezPicker.Instance.UsingAmazonDevice && AGSClient.IsServiceReady())
            {
                if (gameCircleButton != null) gameCircleButton.SetActive(true);
            }
            else if (gameCircleButton != null)
            {
                gameCircleButton.SetActive(false);
            }
            NGUITools.SetActive(gameObject, false);
        }
        scrollingAreaDraggablePanel = scrollingArea.GetComponent<UIDraggablePanel>();
        original_listItemTopY = listItemTopY;
    }

    public virtual void FindObjects()
    {
        if (scrollingArea != null)
        {
            scrollingAreaPanel = (UIPanel)scrollingArea.gameObject.GetComponent(typeof(UIPanel));
            scrollingAreaDraggablePanel = (UIDraggablePanel)scrollingArea.gameObject.GetComponent(typeof(UIDraggablePanel));
        }
    }

    public virtual void BackClicked()
    {
        StartCoroutine("DelayedClose");
    }

    /// <summary>
    /// Called by a row through SendMessageUpwards after a payout. Stopping a running pause first
    /// means a second claim restarts the full 1.5 second window.
    /// </summary>
    public virtual void AchievementCompleateLockScroller()
    {
        StopCoroutine("PauseScrolling");
        StartCoroutine("PauseScrolling");
    }

    public virtual IEnumerator PauseScrolling()
    {
        scrollingScript.enabled = false;
        yield return new WaitForSeconds(1.5f);
        scrollingScript.enabled = true;
    }

    public virtual IEnumerator DelayedClose()
    {
        // Outro, particles under fxToKillRoot cleared and stopped, back button animation and
        // character select scaling all start together. Close waits for the outro clip's length.
        animContainer.Play("settings_menu_outro");
        if (fxToKillRoot != null)
        {
            ParticleSystem[] children = fxToKillRoot.GetComponentsInChildren<ParticleSystem>();
            for (int index = 0; index < children.Length; index++)
            {
                children[index].Clear();
                children[index].Stop();
            }
        }
        ((Animation)backBtn.GetComponentInChildren(typeof(Animation))).Play("store_back_button_out");
        characterSelectUI.ScaleIn();
        yield return new WaitForSeconds(animContainer.GetClip("settings_menu_outro").length);
        Close();
    }

    public virtual void Close()
    {
        ClearList();
        ((Animation)backBtn.GetComponentInChildren(typeof(Animation))).Play("store_back_button_out");
        NGUITools.SetActive(gameObject, false);
    }

    public virtual void ClearList()
    {
        // Only non-null rows are destroyed, but the list is emptied in every case.
        int num = 0;
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(itemList);
        while (enumerator.MoveNext())
        {
            {
                object current = enumerator.Current;
                if (!(current is AchievementListItem)) current = RuntimeServices.Coerce(current, typeof(AchievementListItem));
                AchievementListItem achievementListItem = (AchievementListItem)current;
                if (achievementListItem != null)
                {
                    UnityEngine.Object.Destroy(achievementListItem.gameObject);
                    UnityRuntimeServices.Update(enumerator, achievementListItem);
                    ++num;
                }
            }
        }
        itemList.Clear();
    }

    public virtual void Setup()
    {
        if (RezPicker.Instance.UsingAmazonDevice && AGSClient.IsServiceReady())
        {
            if (gameCircleButton != null) gameCircleButton.SetActive(true);
        }
        else if (gameCircleButton != null)
        {
            gameCircleButton.SetActive(false);
        }
        NewNotificationsManager.Instance.UnsetGeneralNotification(NewNotificationsManager.MainNotificationArea.ACHIEVEMENTS);
        scrollingAreaDraggablePanel.ResetPosition();
        animContainer.Play("settings_menu_intro");
        characterSelectUI.ScaleOut();
        ((Animation)backBtn.GetComponentInChildren(typeof(Animation))).Play("store_back_button");
        FindObjects();
        // Restored before any placement, because long titles lower the start point for every row
        // after them.
        listItemTopY = original_listItemTopY;
        ClearList();
        // With no prefab or area, the old rows are still cleared but no new ones are built.
        if ((listItemPrefab == null) || (scrollingArea == null)) return;
        // The area's x position and the clip's x are set back to zero so a new list opens
        // unscrolled.
        Vector3 areaPosition = scrollingArea.transform.localPosition;
        areaPosition.x = 0;
        scrollingArea.transform.localPosition = areaPosition;
        if (scrollingAreaPanel != null)
        {
            Vector4 areaClipRange = scrollingAreaPanel.clipRange;
            areaClipRange.x = 0;
            scrollingAreaPanel.clipRange = areaClipRange;
        }
        if (scrollingAreaDraggablePanel != null) scrollingAreaDraggablePanel.currentMomentum = new Vector3(0, 0, 0);
        AchievementListItem achievementListItem = null;
        int num = 0;
        AchievementManager.Instance().BuildAvailableList();
        int num2 = 0;
        UIButtonHighlight component3 = null;
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(AchievementManager.Instance().AvailableAchievementsList);
        while (enumerator.MoveNext())
        {
            {
                object current = enumerator.Current;
                if (!(current is Achievement)) current = RuntimeServices.Coerce(current, typeof(Achievement));
                Achievement achievement = (Achievement)current;
                // An achievement with a null or empty description gets no row and uses no index.
                if ((achievement.Description != null) && (achievement.Description != string.Empty))
                {
                    GameObject gameObject = (GameObject)NGUITools.AddChild(scrollingArea.gameObject, listItemPrefab.gameObject);
                    if (gameObject != null)
                    {
                        gameObject.transform.localScale = new Vector3(1, 1, 1);
                        AchievementListItem component = (AchievementListItem)gameObject.GetComponent(typeof(AchievementListItem));
                        if (component != null)
                        {
                            component.Setup(achievement);
                            UnityRuntimeServices.Update(enumerator, achievement);
                            // When this title or the previous one is longer than 40 characters,
                            // the start point drops 30 and stays lower for all later rows. For
                            // example, a long title at index 1 gives 130 + 1 × -90 = 40.
                            if ((component.nameLabel.text.Length > 40) || ((achievementListItem != null) && (achievementListItem.nameLabel.text.Length > 40))) listItemTopY -= 30f;
                            float y = listItemTopY + (num * listItemYInc);
                            Vector3 localPosition = component.transform.localPosition;
                            localPosition.y = y;
                            component.transform.localPosition = localPosition;
                            int num3 = -1;
                            Vector3 localPosition2 = component.transform.localPosition;
                            localPosition2.z = num3;
                            component.transform.localPosition = localPosition2;
                            // num2 gives page numbers to highlightable buttons in row order, and
                            // both buttons in a row share the same number. component3 keeps its
                            // value from an earlier row when this row has no highlight, and that
                            // also advances the count.
                            UIButtonHighlight component2 = (UIButtonHighlight)component.rewardButtonGroup.GetComponent(typeof(UIButtonHighlight));
                            if (component2 != null)
                            {
                                component2.pageIndex = num2;
                                component2.overrideEnable = true;
                            }
                            if (component.achievementHighlight != null)
                            {
                                component3 = (UIButtonHighlight)component.achievementHighlight.GetComponent(typeof(UIButtonHighlight));
                                if (component3 != null)
                                {
                                    component3.pageIndex = num2;
                                    component3.overrideEnable = true;
                                }
                            }
                            if ((component2 != null) || (component3 != null)) ++num2;
                            itemList.Add(component);
                            ++num;
                            achievementListItem = component;
                            // A finished row skips the Destroy below; only an object without an
                            // AchievementListItem is removed.
                            continue;
                        }
                        UnityEngine.Object.Destroy(gameObject);
                    }
                }
            }
        }
    }

    public virtual void OnEnable()
    {
        if (scrollingScript != null) scrollingScript.enabled = true;
        StartCoroutine(ResizePanel());
    }

    public virtual IEnumerator ResizePanel()
    {
        // Waits one frame before measuring the anchors.
        yield return null;
        UIPanel scrollingAreaPanel = this.scrollingArea.GetComponent<UIPanel>();
        Vector4 oldClipRange = scrollingAreaPanel.clipRange;
        // The clip height becomes the distance between the anchors. The centre moves down by half
        // the growth, so the top edge stays put: old height 400 and new 500 moves y down by 50.
        float ySize = scrollerTopAnchor.localPosition.y - scrollerBottomAnchor.localPosition.y;
        scrollingArea.transform.localPosition = new Vector3(20, scrollingArea.transform.localPosition.y, scrollingArea.transform.localPosition.z);
        Vector4 clipRange = scrollingAreaPanel.clipRange;
        clipRange.w = ySize;
        scrollingAreaPanel.clipRange = clipRange;
        Vector4 clipRange2 = scrollingAreaPanel.clipRange;
        clipRange2.y = scrollingAreaPanel.clipRange.y - (ySize - oldClipRange.w) / 2f;
        scrollingAreaPanel.clipRange = clipRange2;
        scrollingAreaPanel.Refresh();
        scrollingAreaDraggablePanel.ResetPosition();
    }

    public virtual void Update()
    {
        // The back key closes the screen only while it is enabled and active in the hierarchy.
        if (enabled && gameObject.activeInHierarchy && TSGame.HandleBackButton()) BackClicked();
    }

    public virtual void Main()
    {
    }
}
