/*
 * Starts the updates of the PageUpdater components whose pageName is "pp.htm" or "eula.htm" and
 * tracks progress by counting the OnPageUpdated messages they send upward. These messages only
 * arrive if this component sits on the updater's object or one of its parents. IsStart turns true
 * once every updater found has reported. After that, any report sets IsCompleted, which UpdatePage
 * clears first.
 */
using UnityEngine;

namespace Quadevex {
    public class UpdateManager : MonoBehaviour {

        public const string P_HEADER = "PRIVACY POLICY";
        public const string E_HEADER = "END USER LICENSE AGREEMENT";

        private static UpdateManager _instance;
	    private PageUpdater _ppUpdater;
	    private PageUpdater _eulaUpdater;
        private int _pageCount;
        private int _maxPage;
        private bool _isCompleted;
        private bool _isStart;

        /// <summary>
        /// Uses an existing scene component, or else builds a new GameObject to hold one.
        /// </summary>
        public static UpdateManager Instance {
            get {
                if (_instance == null) {
                    _instance = (UpdateManager) FindObjectOfType(typeof(UpdateManager));
                    if (_instance == null) {
                        GameObject gameObj = new GameObject("UpdateManager");
                        _instance = gameObj.AddComponent<UpdateManager>();
                    }
                }
                return _instance;
            }
        }

        public bool IsCompleted {
            get { return _isCompleted; }
        }

        public bool IsStart {
            get { return _isStart; }
        }

        /// <summary>
        /// Gets references to the other update scripts
        /// </summary>
        void Awake() {
            PageUpdater[] updaters = (PageUpdater[])FindObjectsOfType(typeof(PageUpdater));

            // Counts every PageUpdater found, including ones matching neither name; with none
            // found, _maxPage stays 0.
            _maxPage = updaters.Length;
            _pageCount = 0;

            for (int i = 0; i < _maxPage; i++) {
                if (updaters[i].pageName == "pp.htm") {
                    _ppUpdater = updaters[i];
                } else if (updaters[i].pageName == "eula.htm") {
                    _eulaUpdater = updaters[i];
                }
            }

            if (_ppUpdater != null) {
                _ppUpdater.UpdatePage();
            }

            if (_eulaUpdater != null) {
                _eulaUpdater.UpdatePage();
            }

            // Keeps the manager and its updater references alive across scene loads.
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// The success flag is ignored, so failures count as well. Example: with two updaters, the
        /// second report raises _pageCount to 2 and sets IsStart.
        /// </summary>
        void OnPageUpdated(bool success) {
            if (!_isStart) {
                _pageCount++;

                if (_pageCount >= _maxPage)
                    _isStart = true;
            } else {
                _isCompleted = true;
            }
        }

        public void UpdatePage(PAGE nickpage) {
            _isCompleted = false;
            if (nickpage == PAGE.EULA) {
                _eulaUpdater.UpdatePage();
            } else if (nickpage == PAGE.PP) {
                _ppUpdater.UpdatePage();
            }
        }

        public string GetPagePath(PAGE nickpage) {
            if (nickpage == PAGE.EULA) {
                return "file://" + _eulaUpdater.LocalPath;
            } else if (nickpage == PAGE.PP) {
                return "file://" + _ppUpdater.LocalPath;
            }
            // Any other PAGE value gets this fixed error page.
            return "file:///android_asset/error.htm";
        }

    }


}
