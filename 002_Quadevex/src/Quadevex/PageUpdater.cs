using UnityEngine;
using System.Collections;
using System.IO;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quadevex {

    public class PageUpdater : MonoBehaviour {

	    public string pageName;
	    public string remoteURL;

        private string localPath;
	
        /// <summary>
        /// Returns the path to where the html pages are stored.
        /// </summary>
        public string LocalPath {
            get {
                if (string.IsNullOrEmpty(localPath)) {
                    // Cached on first read, so a pageName change after that does not move the
                    // path.
                    localPath = Application.persistentDataPath + "/" + pageName;
                }
                return localPath;
            }
        }

		//Download the file from the remote site and copy to the local data path
        IEnumerator RefreshPage() {
            // The query value changes over time so a cached earlier response is not reused.
            WWW request = new WWW(remoteURL + "/" + pageName + "?p=" + Time.time);
            
		    yield return request;

            //De we have a valid page?
            if (!string.IsNullOrEmpty(request.error)) {
                Debug.Log("Error loading URL: " + request.error);
                PageUpdated(false);
            } else  if (!string.IsNullOrEmpty(request.text)) {
                try {
                    // The stored page is overwritten only after a download with no error and a
                    // non-empty body.
                    File.WriteAllBytes(LocalPath, request.bytes);
                    PageUpdated(true);
                } catch (System.Exception e) {
                    Debug.Log(e.ToString());
                    PageUpdated(false);
                }
            } else {
			    //Fall back and use the page already on the device.
			    PageUpdated(false);
		    }
     
	    }

        //If the default page doesn't exist, it will copy it from the streaming assets folder
        void CopyDefaultPage() {
            // Either branch ends in exactly one RefreshPage, so each UpdatePage call gives one
            // PageUpdated report.
            if (!File.Exists(LocalPath)) {
                string pagePath = Application.streamingAssetsPath + "/" + pageName;
                StartCoroutine("GetFile", pagePath);
            } else {
                StartCoroutine("RefreshPage"); //Will attempt to refresh the file on the device if possible.
            }
        }

        //Get the page from the streaming asset folder
        IEnumerator GetFile(string path) {

            // Streaming assets are read through WWW, since on some platforms they sit inside the
            // package where File cannot reach them.
            WWW www = new WWW(path);

            yield return www;

            if (!string.IsNullOrEmpty(www.error)) {
                Debug.Log("File " + path + " could not be retreieved!");
            } else {
                try {
                    Debug.Log("File " + path + " retrieved.");

                    File.WriteAllBytes(LocalPath, www.bytes);

                    if (File.Exists(LocalPath)) {
                        Debug.Log("File written to " + LocalPath);
                    } else {
                        Debug.Log("File could not be written to " + LocalPath + "!");
                    }
                } catch (System.Exception e) {
                    Debug.Log(e.ToString());
                }
            }

            // The refresh runs even when the bundled copy could not be read or written.
            StartCoroutine("RefreshPage");
        }

        //Notify the parent object so that it can track the status of the file copy.
        public void PageUpdated(bool success) {
            // Only a receiver on this object or a parent hears this; with none, the report is
            // dropped without error.
            SendMessageUpwards("OnPageUpdated", success, SendMessageOptions.DontRequireReceiver );
        }

        public void UpdatePage() {
            CopyDefaultPage();
        }

    }

}
