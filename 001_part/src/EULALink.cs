/*
 * Loads the WebViewEULA resource in Awake, places it under this object's parent at unit scale, and
 * opens its EULA page on click. Close hides the attached EULA UI only when one of three RezPicker
 * device flags is set. The reachability check shows a localized alert when the device is offline.
 */
using System;
using UnityEngine;

[Serializable]
public class EULALink : MonoBehaviour {
	
	public PrivacyEULAUI eulaUI;
	/// <summary>
	/// Static, so each EULALink that wakes replaces the shared reference, and OnClick uses
	/// whichever was created last.
	/// </summary>
	[NonSerialized]
	public static GameObject webView;

	public virtual void Awake() {
		webView = (GameObject)Instantiate(Resources.Load("WebViewEULA"));
		webView.transform.parent = transform.parent;
		webView.transform.localScale = new Vector3(1, 1, 1);
		
		webView.name = "WebViewEULA";
	}

	public virtual void OnClick() {
		Debug.Log("EULALink opening EULA");
		
		var secondScene = (SampleWebViewSceneController)webView.GetComponent(typeof(SampleWebViewSceneController));
		secondScene.EULA();
	}
	
	public virtual void Close() {
		if(RezPicker.Instance.UsingAmazonFreetime || RezPicker.Instance.UsingNabi || RezPicker.Instance.UsingFireTV)
			NGUITools.SetActive(eulaUI.gameObject, false);
	}

	public virtual bool testInternetConnection() {
		var reachable = false;

		// Only LAN or carrier reachability counts as connected; any other state shows the alert
		// and returns false.
		reachable = Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
		
		if(!reachable) {
			reachable = Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork;
		}
		
		if(!reachable) {
			showInternetAlert();
			
			return false;
		}
		
		return true;
	}

	public virtual void showInternetAlert() {
		var message = LORNETIALocalization.Get("!!NO_INTERNET_CONNECTION");
		var title = LORNETIALocalization.Get("!!TITLE_APP_NAME");
		var alertOk = LORNETIALocalization.Get("!!NOTIFY_OK");
		
		EtceteraAndroid.showAlert(title, message, alertOk);
	}

	public virtual void Main() {		
	}
}
