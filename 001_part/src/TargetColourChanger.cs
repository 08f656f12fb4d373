/*
 * Swaps a reticule's material between its original and a disabled one, depending on whether the
 * van is in the reticule's lane. Start checks and caches the needed components. setOurLane assigns
 * the lane and sets the initial look, and Update switches the look only when the van enters or
 * leaves that lane. Each switch resets the AnimatedReticule.
 */
using System;
using UnityEngine;

[Serializable]
public class TargetColourChanger : MonoBehaviour
{
    public Material disabledMaterial;

    private AnimatedReticule ourRedicule;

    private Renderer ourRenderer;

    /// <summary>
    /// -1 or any negative value means no lane: the original material is kept and Update does
    /// nothing.
    /// </summary>
    private int ourLane = -1;

    private bool isActive;

    private Material originalMaterial;

    /// <summary>
    /// Each missing requirement logs an error and disables the component, which stops Update.
    /// setOurLane still relies on the cached renderer and reticule.
    /// </summary>
    public virtual void Start()
    {
        ourRedicule = GetComponent(typeof(AnimatedReticule)) as AnimatedReticule;
        if (ourRedicule == null)
        {
            Debug.LogError("TargetColourChanger on: " + ComplexGuiUtilities.getFullHierarchyName(transform) + " not added to an object with an Animated Redicule on it");
            enabled = false;
        }
        else if (GetComponent<Renderer>() == null)
        {
            Debug.LogError("TargetColourChanger on: " + ComplexGuiUtilities.getFullHierarchyName(transform) + " not added to an object with a renderer on it");
            enabled = false;
        }
        else if (GetComponent<Renderer>().material == null)
        {
            Debug.LogError("TargetColourChanger on: " + ComplexGuiUtilities.getFullHierarchyName(transform) + " not added to an object with a renderer on it, but no material");
            enabled = false;
        }
        else
        {
            ourRenderer = GetComponent<Renderer>();
            originalMaterial = ourRenderer.material;
            // Queue 4012 is after Unity's Overlay queue of 4000, so the disabled look draws after
            // ordinary and overlay geometry.
            disabledMaterial.renderQueue = 4012;
        }
    }

    public virtual void setOurLane(int newLane)
    {
        ourLane = newLane;
        if (ourLane >= 0)
        {
            // With no VanController the reticule starts disabled.
            bool flag = VanController.Instance != null;
            if (flag)
            {
                flag = VanController.Instance.isInSameLaneAs(ourLane);
            }
            isActive = flag;
            if (isActive)
            {
                ourRenderer.material = originalMaterial;
                ourRedicule.Reset();
            }
            else
            {
                ourRenderer.material = disabledMaterial;
                ourRedicule.Reset();
            }
        }
        else
        {
            ourRenderer.material = originalMaterial;
            ourRedicule.Reset();
        }
    }

    /// <summary>
    /// Compares against the cached isActive, so materials change and the reticule resets only on a
    /// lane change, not every frame.
    /// </summary>
    public virtual void Update()
    {
        if (ourLane >= 0 && VanController.Instance != null)
        {
            if (isActive)
            {
                if (!VanController.Instance.isInSameLaneAs(ourLane))
                {
                    isActive = false;
                    ourRenderer.material = disabledMaterial;
                    ourRedicule.Reset();
                }
            }
            else if (VanController.Instance.isInSameLaneAs(ourLane))
            {
                isActive = true;
                ourRenderer.material = originalMaterial;
                ourRedicule.Reset();
            }
        }
    }
}
