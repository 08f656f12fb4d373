using UnityEngine;


[System.Serializable]
public class DisableIfFreeTime : MonoBehaviour
{

    public bool disableButton = false; // if false, just deactivate object if freetime is on.  If true, then disable button components

    public virtual void Awake()
    {
        // Runs once in Awake, so the edition check must already be set on RezPicker.Instance.
        if (RezPicker.Instance.UsingAmazonFreetime || RezPicker.Instance.UsingFireTV)
        {
            UIButtonMessage button = this.gameObject.GetComponent<UIButtonMessage>();

            // don't destroy object - it could be needed to make sure other buttons or interfaces line up 
            if (disableButton && button != null)
            {
                button.enabled = false;
                // The collider is turned off too, so NGUI can no longer register clicks on this
                // object.
                GetComponent<Collider>().enabled = false;
            }
            else this.gameObject.SetActive(false);
        }

    }

}
