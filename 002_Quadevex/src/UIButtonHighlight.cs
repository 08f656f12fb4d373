/*
 * Lets a controller-driven menu mark a button as focused and fire its action from a joystick
 * button or Space key press. The component registers with the shared FireTVControllerSupport
 * instance in Start and OnEnable, and unregisters in OnDisable and OnDestroy, so that instance
 * tracks the live buttons. Each frame a highlighted button checks for the press and dispatches
 * either its UIButtonMessage or a named SendMessage callback.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/UI Button Highlight")]
public class UIButtonHighlight : MonoBehaviour
{
	public GameObject highlightObject;
	public UIButtonMessage buttonMessageObject;
	public string callbackMsg;
	public GameObject callbackTarget;
	public bool includeChildrenInCallback;
	public int index = -1;
	public int groupIndex = -1;
	public int pageIndex = -1;
	public bool overrideEnable;
	public bool inputEnabled = true;

	bool highlighted;

	public bool Highlighted
	{
		get
		{
			return highlighted;
		}
		set
		{
			// A null highlightObject still stores the flag; only the visual toggle is skipped.
			highlighted = value;
			if (highlightObject != null)
				highlightObject.SetActive(highlighted);
		}
	}

	void OnDestroy()
	{
		if (FireTVControllerSupport.Instance != null)
			FireTVControllerSupport.Instance.RemoveButton(this);
	}

	void OnEnable()
	{
		if (FireTVControllerSupport.Instance != null)
			FireTVControllerSupport.Instance.AddButton(this);
	}

	void OnDisable()
	{
		if (FireTVControllerSupport.Instance != null)
			FireTVControllerSupport.Instance.RemoveButton(this);
	}

	void Start()
	{
		if (FireTVControllerSupport.Instance != null)
			FireTVControllerSupport.Instance.AddButton(this);
	}

	void Update()
	{
		if (Highlighted)
		{
			if (Input.GetKeyDown(KeyCode.JoystickButton0) || Input.GetKeyDown(KeyCode.Space))
			{
				SendButtonPress();
			}
		}
	}

	void SendButtonPress()
	{
		// An assigned UIButtonMessage takes precedence; callbackMsg is used only when none is set
		// and the name is non-empty.
		if (buttonMessageObject != null)
		{
			buttonMessageObject.Send();
		}
		else if (!string.IsNullOrEmpty(callbackMsg))
		{
			
			// The fallback is stored in the field, so later presses reuse this object.
			if (callbackTarget == null)
				callbackTarget = this.gameObject;
			if(includeChildrenInCallback)
			{
				// GetComponentsInChildren includes the target's own transform, so the target
				// receives the message too.
				Transform[] allChildTransforms = callbackTarget.GetComponentsInChildren<Transform>();
	            foreach (Transform trans in allChildTransforms) 
	            {
	                trans.gameObject.SendMessage(callbackMsg, this.gameObject, SendMessageOptions.DontRequireReceiver);
	            }
			}else{
				callbackTarget.SendMessage(callbackMsg, this.gameObject, SendMessageOptions.DontRequireReceiver);			
			}
		}
	}
}
