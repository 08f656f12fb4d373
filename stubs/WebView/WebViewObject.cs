// Stand-in for the WebView plug-in's WebViewObject: records what it loads and shows; a file:// page is read so its text can be checked (outside code, not rebuilt).
using System.IO;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    public string url;
    // The text of the page loaded from a file:// URL, or null if there is no such file.
    public string pageText;
    public bool visibility;

    public void LoadURL(string url)
    {
        this.url = url;
        pageText = null;
        if (url.StartsWith("file://"))
        {
            string path = url.Substring("file://".Length);
            if (File.Exists(path)) pageText = File.ReadAllText(path);
        }
    }

    public void SetMargins(int left, int top, int right, int bottom) { }

    public void SetVisibility(bool v) { visibility = v; }

    // Closes the view and removes its object.
    public void Destroy()
    {
        visibility = false;
        Object.Destroy(gameObject);
    }
}
