using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine.FUE
{
    public abstract class AdditionalItem : MonoBehaviour
    {
        public string key;
        public GameObject webGL;
        public GameObject mobile;
        public bool enableFromStart;

        private RectTransform rectTransform;

        public RectTransform RectTransform
        {
            get
            {
                if (!rectTransform)
                    rectTransform = GetComponent<RectTransform>();

                return rectTransform;
            }
        }

        private void Start()
        {
            if (enableFromStart)
                EnableHand(this);
        }

        public void EnableHand(AdditionalItem item)
        {
            bool useMobile = false;
#if UNITY_IOS || UNITY_ANDROID
        useMobile = true;
#endif
            if (item.webGL)
                item.webGL.gameObject.SetActive(!useMobile);
            if (item.mobile)
                item.mobile.gameObject.SetActive(useMobile);
        }

        public virtual AdditionalItem CreateItem(Transform root)
        {
            var item = root.InstantiateClone(transform, root, Sibling.SetAsLastSibling);
            var itemComp = item.GetComponent<AdditionalItem>();
            EnableHand(itemComp);
            return itemComp;
        }

        public virtual void DestroyItem()
        {
            Destroy(gameObject);
        }
    }
}
