/*
 * Shows either a privacy policy or a EULA page in a web view layered over this UI object. Start
 * picks the file and hides the object. Display marks the UI open, shows it and asks the
 * PageUpdater on the same object to update the page. OnPageUpdated then loads the file from
 * persistent storage into a new web view. CloseUI destroys the view, clears IsOpen and hides the
 * object again.
 */
using System;
using System.IO;
using Boo.Lang.Runtime;
using Quadevex;
using LanvaZa;
using UnityEngine;
using RuntimeServices = Boo.Lang.Runtime.RuntimeServices;

[Serializable]
public class PrivacyEULAUI : MonoBehaviour
{
	public bool isEULA;

	public WebViewFactory webViewFactory;

	private string fileName;

	private WebViewObject webViewObject;

	[HideInInspector]
	[NonSerialized]
	public static bool IsOpen;

	private bool downPressed;

	private bool upPressed;

	public virtual void Start()
	{
		// When isEULA is false, the privacy page "pp.htm" is chosen.
		fileName = ((!isEULA) ? "pp.htm" : "eula.htm");
		if (Application.isPlaying)
		{
			// The object is hidden only in play mode, so it stays visible in the editor.
			NGUITools.SetActive(gameObject, false);
		}
	}

	public virtual void Display()
	{
		// This is a static flag shared by every instance, and CloseUI resets it.
		IsOpen = true;
		NGUITools.SetActive(gameObject, true);
		PageUpdater component = GetComponent<PageUpdater>() as PageUpdater;
		component.UpdatePage();
	}

	public virtual void initWebView(string pagePath)
	{
		// Any earlier view is destroyed first, so repeated page updates don't stack views.
		closeWebView();
		if (webViewFactory != null)
		{
			webViewObject = webViewFactory.CreateWebViewObject();
			// The margins are 5% of the camera width for the first and third values, and 20% and
			// 5% of its height for the second and fourth. For example, 1920x1080 gives 96, 216, 96
			// and 54.
			webViewObject.SetMargins((int)((float)Camera.main.pixelWidth * 0.05f + 0f), (int)((float)Camera.main.pixelHeight * 0.2f + 0f), (int)((float)Camera.main.pixelWidth * 0.05f + 0f), (int)((float)Camera.main.pixelHeight * 0.05f + 0f));
			webViewObject.SetVisibility(true);
			if (File.Exists(pagePath))
			{
				Debug.Log("Load file");
				webViewObject.LoadURL(RuntimeServices.op_Addition("file://", pagePath));
			}
			else
			{
				// A missing file falls back to a bundled error page.
				Debug.Log("Load failed");
				webViewObject.LoadURL("file:///android_asset/error.htm");
			}
		}
	}

	public virtual void closeWebView()
	{
		if (webViewObject != null)
		{
			webViewObject.Destroy();
		}
	}

	public virtual void OnPageUpdated(bool success)
	{
		Debug.Log("Init web view");
		// The success flag is ignored. The path is persistentDataPath + "/" + fileName.
		initWebView(RuntimeServices.op_Addition(RuntimeServices.op_Addition(Application.persistentDataPath, "/"), fileName));
	}

	public virtual void Update()
	{
		// The back button closes the UI and skips the rest of the frame's handling.
		if (enabled && gameObject.activeInHierarchy && TSGame.HandleBackButton())
		{
			CloseUI();
			return;
		}
		if (webViewObject == null)
		{
			return;
		}
		if (RezPicker.Instance.UsingFireTV)
		{
			Vector2 vector = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
			bool down = false;
			bool up = false;
			if (vector.y > 0f)
			{
				up = true;
			}
			else if (vector.y < 0f)
			{
				down = true;
			}
		}
	}

	public virtual void BackClicked()
	{
		CloseUI();
	}

	public virtual void CloseUI()
	{
		closeWebView();
		IsOpen = false;
		NGUITools.SetActive(gameObject, false);
	}
}
