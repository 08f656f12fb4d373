/*
 * Moves directional-pad focus across registered UIButtonHighlight buttons while RezPicker reports
 * Fire TV mode, and tries to leave at most one of them highlighted. Buttons join and leave through
 * AddButton and RemoveButton, which keep the list sorted by index and make Update redo its first
 * highlight pass. Each frame Update applies a one-shot index override if one is requested, then
 * picks the active group and reads the raw Horizontal and Vertical axes with a debounce for each
 * direction. It then moves the highlight around the group or steps the page, and finally repairs
 * the set of highlighted buttons. Other code reads the focused button through GetHighlightIndex
 * and steers focus through CurrentPage and the public override fields.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FireTVControllerSupport : MonoBehaviour
{
    /// <summary>
    /// Stays false until Update finds an eligible button on the current page; AddButton and
    /// RemoveButton clear it so the first highlight pass runs again.
    /// </summary>
    private bool initialized = false;
    private int currentPage = -1;
    /// <summary>
    /// Sorted by ascending index, with index -1 buttons appended in arrival order; left and right
    /// navigation walk this order.
    /// </summary>
    private List<UIButtonHighlight> buttons = new List<UIButtonHighlight>();

    /// <summary>
    /// Held flags for debouncing: a flag is set when its direction fires and cleared once the axis
    /// leaves that direction, so one push moves focus once.
    /// </summary>
    private bool leftPressed = false;
    private bool rightPressed = false;
    private bool upPressed = false;
    private bool downPressed = false;

    /// <summary>
    /// Group used for navigation; -1 lets Update pick the largest groupIndex among eligible buttons
    /// on the current page.
    /// </summary>
    public int OverrideGroupIndex = -1;
    /// <summary>
    /// One-shot request: the next Fire TV Update clears every highlight and focuses the button
    /// whose index is IndexOverride, or OldIndexOverride when IndexOverride is -2.
    /// </summary>
    public bool OverrideIndexHighlighted = false;
    public int OldPageBeforeOverride = -1;
    public int IndexOverride = -1;
    public int OldIndexOverride = -1;

    void Awake()
    {
        // Instance points at the component that most recently ran Awake.
        _instance = this;
    }

    void OnDestroy()
    {
        _instance = null;
    }

    private static FireTVControllerSupport _instance = null;
    public static FireTVControllerSupport Instance { get { return _instance; } }

    public int CurrentPage
    {
        get
        {
            return this.currentPage;
        }
        set
        {
            // Setting the page does not reset initialized; the repair pass at the end of Update
            // moves the highlight onto the new page.
            this.currentPage = value;
        }
    }

    public void AddButton(UIButtonHighlight highlight)
    {
        // A button that is already registered is ignored, so it never appears twice.
        if(this.buttons.Contains(highlight) == false)
        {
            // Insert buttons sorted by their index instead of simply appending them
            if(this.buttons.Count == 0 || highlight.index == -1)
                this.buttons.Add(highlight);
            else
            {
                bool found = false;
                // Example: with indices [1,3,5], adding 4 stops at 5 and gives [1,3,4,5]. Adding 9
                // finds nothing greater and is appended. An equal index goes after the existing
                // ones, because only a strictly greater index stops the scan.
                for(int i=0;i<this.buttons.Count;i++)
                {
                    if(this.buttons[i].index > highlight.index)
                    {
                        this.buttons.Insert(i, highlight);
                        found = true;
                        break;
                    }
                }

                if(found == false)
                    this.buttons.Add(highlight);
            }

            // Forces Update to redo the first highlight pass with the changed list.
            if(this.initialized == true)
                this.initialized = false;
        }
    }

    public void RemoveButton(UIButtonHighlight highlight)
    {
        if(this.buttons.Contains(highlight) == true)
        {
            this.buttons.Remove(highlight);

            if(this.initialized == true)
                this.initialized = false;
        }
    }

    void Update()
    {
        // A button is eligible when it is non-null, active in the hierarchy, has input enabled and
        // sits on the current page. initialized becomes true only if one exists, so this pass
        // repeats every frame until one does.
        if(this.initialized == false && this.buttons.Count > 0)
        {
            foreach(UIButtonHighlight highlight in this.buttons)
            {
                if(highlight != null && highlight.gameObject != null &&
                highlight.gameObject.activeInHierarchy &&
                highlight.inputEnabled && highlight.pageIndex == this.currentPage)
                {
                    // Dehighlight all buttons and enable highlight later when in Fire TV mode
                    highlight.Highlighted = false;
                    this.initialized = true;
                }
                else
                    highlight.Highlighted = false;
            }

            // In Fire TV mode the first eligible button in list order gets focus; otherwise every
            // button stays cleared.
            if(RezPicker.Instance.UsingFireTV == true)
            {
                foreach(UIButtonHighlight highlight in this.buttons)
                {
                    if(highlight != null && highlight.gameObject != null &&
                    highlight.gameObject.activeInHierarchy && highlight.inputEnabled
                    && highlight.pageIndex == this.currentPage)
                    {
                        highlight.Highlighted = true;
                        break;
                    }
                }
            }
        }

        // Outside Fire TV mode none of the override, navigation or repair steps run.
        if(RezPicker.Instance.UsingFireTV == false)
            return;

        if(this.OverrideIndexHighlighted == true)
        {
            this.OverrideIndexHighlighted = false;

            // IndexOverride -2 means the previous override has already been used, so
            // OldIndexOverride is applied instead; either way IndexOverride ends at -2.
            int indexToSet = IndexOverride;

            if(indexToSet == -2)
            {
                indexToSet = OldIndexOverride;
                IndexOverride = -1;
            }
                
            IndexOverride = -2;

            foreach(UIButtonHighlight highlight in this.buttons)
            {
                if(highlight != null)
                    highlight.Highlighted = false;
            }

            // This match ignores groupIndex, so the repair pass below may still clear the button
            // if its group is below currentGroup.
            if(indexToSet != -1)
            {
                foreach(UIButtonHighlight highlight in this.buttons)
                {
                    if(highlight != null && highlight.gameObject != null &&
                    highlight.gameObject.activeInHierarchy && highlight.inputEnabled 
                    && highlight.pageIndex == this.currentPage
                    && highlight.index == indexToSet)
                    {
                        highlight.Highlighted = true;
                        break;
                    }
                }
            }
        }

        // If no eligible button is found on the current page, currentGroup stays -1.
        int currentGroup = this.OverrideGroupIndex;

        // if there is no valid group index, i.e. -1 (retrieve biggest group index)
        if(currentGroup == -1)
        {
            // get biggest group number for current page to place correct first highlight in case
            // it is needed (e.g. pause menu)
            foreach(UIButtonHighlight highlight in this.buttons)
            {
                if(highlight != null && highlight.gameObject != null &&
                highlight.gameObject.activeInHierarchy
                && highlight.inputEnabled
                 && highlight.pageIndex == this.currentPage
                 && highlight.groupIndex > currentGroup)
                {
                    currentGroup = highlight.groupIndex;
                }
            }
        }

        // Raw axes are used, so only the sign of each value matters below.
        Vector2 input = new Vector2(Input.GetAxisRaw("Horizontal"),
                                   Input.GetAxisRaw("Vertical"));

        bool left = false;
        bool right = false;
        bool up = false;
        bool down = false;

        if(input.x > 0)
            right = true;
        else if(input.x < 0)
            left = true;

        if(input.y > 0)
            up = true;

        else if(input.y < 0)
            down = true;

        // Debounce input to avoid press-flood (fast repeated input of gamepad)
        if(this.leftPressed == true)
        {
            // Trace: frame 1 with x=-1 fires left and sets leftPressed; frame 2, still -1, is
            // suppressed; frame 3 with x=0 clears the flag; frame 4 with x=-1 fires again.
            if(left == true)
                left = false;
            else
                this.leftPressed = false;
        }
        if(this.rightPressed == true)
        {
            if(right == true)
                right = false;
            else
                this.rightPressed = false;
        }
        if(this.upPressed == true)
        {
            if(up == true)
                up = false;
            else
                this.upPressed = false;
        }
        if(this.downPressed == true)
        {
            if(down == true)
                down = false;
            else
                this.downPressed = false;
        }

        if(left == true)
            this.leftPressed = true;
        if(right == true)
            this.rightPressed = true;
        if(down == true)
            this.downPressed = true;
        if(up == true)
            this.upPressed = true;

        // Because of the else-if chain, horizontal input wins over vertical, so a diagonal push
        // only moves left or right.
        if(left == true)
        {
            // Only the first highlighted button in list order is moved.
            for(int i=0;i<this.buttons.Count;i++)
            {
                UIButtonHighlight highlight = this.buttons[i];
                if(highlight.Highlighted == true)
                {
                    int nextIndex = i - 1;

                    if(nextIndex < 0)
                        nextIndex = this.buttons.Count - 1;

                    // Walks backwards at most Count steps, wrapping past zero. Example: with 4
                    // buttons and focus at 0 it checks 3, 2, 1, then 0 again, which leaves focus
                    // unchanged. If nothing in currentGroup on this page qualifies, focus stays
                    // where it was.
                    for(int j=0;j<this.buttons.Count;j++)
                    {
                        UIButtonHighlight nextHighlight = this.buttons[nextIndex];
                        if(nextHighlight != null && nextHighlight.gameObject != null &&
                        nextHighlight.gameObject.activeInHierarchy && nextHighlight.inputEnabled 
                        && nextHighlight.groupIndex == currentGroup && nextHighlight.pageIndex == this.currentPage)
                        {
                            highlight.Highlighted = false;
                            nextHighlight.Highlighted = true;
                            break;
                        }

                        nextIndex--;

                        if(nextIndex < 0)
                            nextIndex = this.buttons.Count - 1;

                    }

                    break;
                }
            }
        }

        else if(right == true)
        {
            // Mirror of the left case, stepping forward and wrapping from the last position back
            // to 0.
            for(int i=0;i<this.buttons.Count;i++)
            {
                UIButtonHighlight highlight = this.buttons[i];
                if(highlight.Highlighted == true)
                {
                    int nextIndex = i + 1;

                    if(nextIndex > this.buttons.Count - 1)
                        nextIndex = 0;

                    for(int j=0;j<this.buttons.Count;j++)
                    {
                        UIButtonHighlight nextHighlight = this.buttons[nextIndex];
                        if(nextHighlight != null && nextHighlight.gameObject != null &&
                        nextHighlight.gameObject.activeInHierarchy && nextHighlight.inputEnabled
                         && nextHighlight.groupIndex == currentGroup && nextHighlight.pageIndex == this.currentPage)
                        {
                            highlight.Highlighted = false;
                            nextHighlight.Highlighted = true;
                            break;
                        }

                        nextIndex++;

                        if(nextIndex > this.buttons.Count -1)
                            nextIndex = 0;
                    }

                    break;
                }
            }
        }

        else if(up == true)
        {
            // Goes back only one page, and only if some eligible button of currentGroup sits on a
            // lower page. The highlight itself is moved later by the repair pass.
            foreach(UIButtonHighlight highlight in this.buttons)
            {
                if(highlight != null && highlight.gameObject != null &&
                highlight.gameObject.activeInHierarchy
                && highlight.inputEnabled
                 && highlight.groupIndex == currentGroup && highlight.pageIndex < this.currentPage)
                {
                    this.currentPage--;
                    break;
                }
            }
        }

        else if(down == true)
        {
            // Goes forward only one page, and only if some eligible button of currentGroup sits on
            // a higher page.
            foreach(UIButtonHighlight highlight in this.buttons)
            {
                if(highlight != null && highlight.gameObject != null &&
                highlight.gameObject.activeInHierarchy
                && highlight.inputEnabled
                 && highlight.groupIndex == currentGroup && highlight.pageIndex > this.currentPage)
                {
                    this.currentPage++;
                    break;
                }
            }
        }

        // keep at most one highlighted button on the current page and clear highlights elsewhere
        int checkCount = 0;
        // Clears the highlight on ineligible buttons and on buttons of other pages. On the current
        // page it clears groups below currentGroup and every highlighted button after the first
        // one kept.
        foreach(UIButtonHighlight highlight in this.buttons)
        {
            if(highlight != null && highlight.gameObject != null &&
            highlight.gameObject.activeInHierarchy
            && highlight.inputEnabled
             && highlight.pageIndex == this.currentPage)
             {
                if(highlight.Highlighted == true)
                {
                    if(highlight.groupIndex < currentGroup)
                        highlight.Highlighted = false;
                    else
                    {
                        checkCount ++;

                        if(checkCount > 1)
                            highlight.Highlighted = false;
                    }
                }
             }
             else
                 highlight.Highlighted = false;
        }

        // Fallback: focuses the first eligible button of currentGroup in list order, which is the
        // lowest index. If currentGroup is -1 with no match, nothing is highlighted.
        if(checkCount == 0)
        {
            foreach(UIButtonHighlight highlight in this.buttons)
            {
                if(highlight != null && highlight.gameObject != null &&
                highlight.gameObject.activeInHierarchy
                && highlight.inputEnabled
                 && highlight.groupIndex == currentGroup
                && highlight.pageIndex == this.currentPage)
                {
                    highlight.Highlighted = true;
                    break;
                }
            }
        }


    }

    public int GetHighlightIndex()
    {
        // Returns the index of the first highlighted button in list order. The result is -1 both
        // when nothing is highlighted and when the highlighted button's own index is -1.
        foreach(UIButtonHighlight highlight in this.buttons)
        {
            if(highlight != null && highlight.Highlighted == true)
                return highlight.index;
        }

        return -1;
    }
}
