/*
 * When Fire TV input is in use, the Menu key sets the controller support's current page to -1 and
 * then sends the assigned button message, if there is one.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/UI Menu Highlight")]
public class UIMenuHighlight : MonoBehaviour {
	public UIButtonMessage buttonMessageObject;
	// Update is called once per frame
	void Update () {
		if (RezPicker.Instance.UsingFireTV && Input.GetKeyDown(KeyCode.Menu)) {
			if (FireTVControllerSupport.Instance != null)
				FireTVControllerSupport.Instance.CurrentPage = -1;
			SendButtonPress();
		}
	}
	void SendButtonPress()
	{
		if (buttonMessageObject != null)
		{
			buttonMessageObject.Send();
		}
	}
}
