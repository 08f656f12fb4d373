using System;
using UnityEngine;

namespace LanvaZa
{
	/// <summary>
	/// Makes the web views the legal pages are shown in. Each view lives on a game object of its
	/// own, which the view's Destroy removes.
	/// </summary>
	[Serializable]
	public class WebViewFactory : MonoBehaviour
	{
		public virtual WebViewObject CreateWebViewObject()
		{
			GameObject webViewGameObject = new GameObject("WebViewObject");
			return webViewGameObject.AddComponent<WebViewObject>();
		}
	}
}
