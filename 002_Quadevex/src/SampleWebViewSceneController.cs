/*
 * Shows a local EULA or privacy-policy HTML page in a web view over the scene, with one shared
 * back button to close it. EULA and Privacy set the static isEULA flag and call StartDisplay,
 * which shows the button and asks the PageUpdater whose pageName matches the chosen file to
 * refresh it. OnPageUpdated then opens the copy in persistentDataPath and marks the page ready.
 * Only after that does onBtnClose hide the button and destroy the web view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quadevex;
using LanvaZa;

public class SampleWebViewSceneController : MonoBehaviour
{
	public static bool backInstanced = false;
    /// <summary>
    /// Static, so every controller instance shares one back button and it is created only once.
    /// </summary>
    public static GameObject btn_back;

    public WebViewFactory webViewFactory;

    string fileName;

    WebViewObject webViewObject;
    public static bool isEULA = false;

    bool pageReady = false;

    public bool isOpen;
    public static bool webOpen;

    public void Start()
    {
        fileName = isEULA ? "eula.htm" : "pp.htm";
        if (btn_back == null)
        {
            // Takes the first child of the instantiated "UI WebView" resource as the back button.
            GameObject prefab = Instantiate(Resources.Load("UI WebView")) as GameObject;
            btn_back = prefab.transform.GetChild(0).gameObject;
        }
        btn_back.SetActive(false);
    }

    void Update()
    {
    }

    public void initWebView(string pagePath)
    {
        Debug.Log("Init web view");
        // Create the WebViewObject.
        if (webViewFactory != null && webViewObject == null)
        {
            // Nothing happens while a web view already exists, so a page change must close the old
            // view first. The margins are screen fractions: on a 1080x1920 screen, 5% of the width
            // gives 54 pixels left and right, 20% of the height gives 384 on top and 5% gives 96
            // at the bottom.
            webViewObject = webViewFactory.CreateWebViewObject();

            // Set Margins relative to the screen. This allows the WebView to scale with different screen sizes
            webViewObject.SetMargins((int)(Camera.main.pixelWidth * 0.05f), (int)(Camera.main.pixelHeight * 0.20f), (int)(Camera.main.pixelWidth * 0.05f), (int)(Camera.main.pixelHeight * 0.05f));

            webViewObject.SetVisibility(true);

            // Load the local file, or an error page if it is missing
            if (File.Exists(pagePath))
            {
                Debug.Log("Load file");
                webViewObject.LoadURL("file://" + pagePath);
            }
            else
            {
                Debug.Log("Load failed");
                // When the downloaded copy is absent, a bundled error page is shown instead.
                webViewObject.LoadURL("file:///android_asset/error.htm");
            }
        }
    }

    public void onBtnClose()
    {
        // Close requests are ignored until OnPageUpdated has opened the page, so the button stays
        // up while the page is still being fetched.
        if(!pageReady)
        {
            return;
        }
        btn_back.SetActive(false);
        if (pageReady)
        {
            closeWebView();
            pageReady = false;
        }
    }

    public void StartDisplay()
    {
        isOpen = true;
        btn_back.SetActive(true);
        fileName = isEULA ? "eula.htm" : "pp.htm";
        pageReady = false;
        Debug.Log("Start Updater");
        // Picks the PageUpdater whose pageName equals the chosen file name.
        PageUpdater updater = FindObjectsOfType<PageUpdater>().Where(pu => pu.pageName == fileName).FirstOrDefault();
        updater.UpdatePage();
    }

    public void OnPageUpdated(bool success)
    {
        // The success flag is not consulted; whether the file exists decides between the page and
        // the error page.
        initWebView(Application.persistentDataPath + "/" + fileName);

        pageReady = true;
    }

    public void closeWebView()
    {
        if (webViewObject == null)
        {
            // With no web view yet, a coroutine waits briefly for one to appear. StartCoroutine
            // needs an active object.
            if(this.gameObject.activeInHierarchy)
                StartCoroutine("EnsureDeletion");
            return;
        }
        webViewObject.Destroy();
        webViewObject = null;
        webOpen = false;
        isOpen = false;
    }

    IEnumerator EnsureDeletion()
    {
        yield return new WaitForEndOfFrame();
        float elapsed = 0;
        // Waits frame by frame, up to about half a second, and destroys any web view created
        // meanwhile.
        while (webViewObject == null)
        {
            if (elapsed > 0.5f)
                break;
            elapsed += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        if (webViewObject != null)
        {
            webViewObject.Destroy();
            webViewObject = null;
        }
    }

    public void EULA()
    {
        // Closing first lets initWebView build a new view for the other page.
        if (webViewObject != null)
            closeWebView();
        isEULA = true;
        StartDisplay();
    }

    public void Privacy()
    {
        if (webViewObject != null)
            closeWebView();
        isEULA = false;
        StartDisplay();
    }

    public bool IsPageOpen()
    {
        return webOpen;
    }
}
