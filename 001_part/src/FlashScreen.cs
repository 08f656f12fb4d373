/*
 * Shows and hides a GUITexture flash through static calls that use the last component to run
 * Awake; both static fields stay null until Awake and Start have run.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FlashScreen : MonoBehaviour
{
    [System.NonSerialized]
    static GUITexture flash;
    public Color flashColor;
    [System.NonSerialized]
    public static FlashScreen instance;

    public virtual void Awake()
    {
        instance = this;
    }

    public virtual void Start()
    {
         flash = (GUITexture)this.GetComponent(typeof(GUITexture));
         flash.enabled = false;
    }

    public static IEnumerator FlashRoutine(float duration)
    {
        flash.enabled = true;
        yield return new WaitForSeconds(duration);
        flash.enabled = false;
    }
    public static void Flash(float duration)
    {
        // Cancel stops this coroutine through the same instance, ending a timed flash before its
        // wait elapses.
        instance.StartCoroutine(FlashRoutine(duration));
    }

    public static void Flash(bool isActive)
    {
        flash.enabled = isActive;
    }

    public static void Cancel()
    {
        instance.StopAllCoroutines();
        flash.enabled = false;
    }
}
