/*
 * Keeps one cloud object per business item of GameController's BuildManager and refreshes them
 * once every updateInterval seconds while the window is open. A cloud is created from
 * cloudTemplate the first time its item is ready, then kept and toggled on later refreshes.
 * Tapping a cloud runs the item's cloud action and refreshes at once. CloseWindow hides every
 * cloud; OpenWindow refreshes immediately.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Business
{
    /// <summary>
    /// The clouds over built businesses that show each one's cloud text and run its cloud action
    /// when tapped; hidden while the journal or the build panel is open.
    /// </summary>
    public class UIBusinessCloudManager : MonoBehaviour
    {
        /// <summary>
        /// Set by whichever instance wakes last; only that same instance clears it on destroy.
        /// </summary>
        public static UIBusinessCloudManager Instance;

        public GameObject cloudTemplate;
        public Transform cloudsRoot;
        public float updateInterval = 1f;

        private readonly Dictionary<BusinessItem, GameObject> _clouds = new Dictionary<BusinessItem, GameObject>();
        private float _timer;
        /// <summary>
        /// Starts true, so clouds refresh before any OpenWindow call.
        /// </summary>
        private bool _opened = true;

        void Awake()
        {
            Instance = this;
        }

        void OnDestroy()
        {
            if (Instance == this)
                Instance = null;
        }

        public void OpenWindow()
        {
            _opened = true;
            UpdateClouds();
        }

        public void CloseWindow()
        {
            _opened = false;
            foreach (var cloud in _clouds.Values)
                cloud.SetActive(false);
        }

        void Update()
        {
            _timer += Time.deltaTime;
            if (_timer < updateInterval)
                return;
            // Reset to zero rather than reduced, so leftover time is dropped: with updateInterval
            // 1 and a frame that brings the total to 1.2 s, the next refresh still waits a full
            // second.
            _timer = 0;
            if (_opened)
                UpdateClouds();
        }

        /// <summary>
        /// A cloud is shown for every built business whose item is ready, and hidden otherwise.
        /// </summary>
        void UpdateClouds()
        {
            if (!GameController.HasInstance || GameController.Instance.BuildManager == null || GameController.Instance.BuildManager.items == null)
                return;
            foreach (BusinessItem item in GameController.Instance.BuildManager.items)
            {
                item.activeCloud = item.Ready();
                GameObject cloud;
                if (!_clouds.TryGetValue(item, out cloud))
                {
                    if (!item.activeCloud || cloudTemplate == null)
                        continue;
                    cloud = Instantiate(cloudTemplate, cloudsRoot != null ? cloudsRoot : transform);
                    var button = cloud.GetComponentInChildren<Button>();
                    // Local copy captured by the listener, so each button acts on its own item.
                    BusinessItem target = item;
                    if (button != null)
                        button.onClick.AddListener(() => { target.CloudAction(); UpdateClouds(); });
                    _clouds.Add(item, cloud);
                }
                cloud.SetActive(item.activeCloud);
                var text = cloud.GetComponentInChildren<TMP_Text>();
                // Text is refreshed only for clouds that are shown.
                if (text != null && item.activeCloud)
                    text.text = item.GetCloudInfo();
            }
        }
    }
}
