/*
 * Fills one inbox row from its RequestInfo. A mail row shows an icon, localized texts from the
 * mail, an optional button icon and as many rewards as there are reward slots. Gift and request
 * rows show the sender's avatar and texts formatted with the sender's name. The reward panel and
 * the row height follow whether rewards were shown. A button click hands the row back through the
 * request's OnItemClick delegate, and a coroutine downloads the sender's picture for the avatar.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using TMPro;

public class UIRequestItem : UIObject<RequestInfo>
{
    public GameObject avatarRoot;
    public Image avatarImage;

    public Image iconImage;
    public TMP_Text OperationTextElement;
    public TMP_Text NameTextElement;
    public TMP_Text ButtonText;
    public Image ButtonIconImage;
    public Image arrowIconImage;
    public GameObject rewardPanel;
    public UIRewardItem[] rewardItems;

    public int heightWithoutRewards;
    public int heightWithRewards;
    public UILivesInboxContainer InboxContainer { get; set; }

    protected override void OnOriginSet()
    {
        // Mail rows show the icon instead of the avatar. All other types show the avatar.
        avatarRoot.SetActive(Origin.Type != RequestInfo.RequestType.Mail);
        iconImage.gameObject.SetActive(Origin.Type == RequestInfo.RequestType.Mail);

        var hasRewards = false;
        if (Origin.Type == RequestInfo.RequestType.Mail)
        {
            var mail = MonoSingleton<GameController>.Instance.MailSystem.GetMailById(Origin.MailId);
            // Title, body and button texts come from the mail's keys in the "Mails" language
            // table.
            NameTextElement.text = Language.Get(mail.TitleTextKey, "Mails");
            OperationTextElement.text = Language.Get(mail.MailTextKey, "Mails");
            ButtonText.text = Language.Get(mail.ButtonTextKey, "Mails");
            // The icon is chosen in this order: IconName from the UI bundle path, then
            // UISpriteName from common resources at native size, then the default mail icon
            // resource.
            if (!string.IsNullOrEmpty(mail.IconName))
                iconImage.sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<Sprite>("uibundle", $"Assets/Prefabs/ResBundles/UI/AchievementsIcons/{mail.IconName}.png", true);
            else
            {
                if (!string.IsNullOrEmpty(mail.UISpriteName))
                {
                    iconImage.sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<Sprite>("commonresources", mail.UISpriteName, true);
                    iconImage.SetNativeSize();
                }
                else
                    iconImage.sprite = ResourceManager.GetResource<Sprite>("MailIcons/icon_mail");
            }

            if (string.IsNullOrEmpty(mail.ButtonIconName))
                ButtonIconImage.gameObject.SetActive(false);
            else
            {
                ButtonIconImage.sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<Sprite>("commonresources", mail.ButtonIconName, true);
                ButtonIconImage.gameObject.SetActive(true);
            }
            
            // hasRewards is set only when the mail has rewards and the row has slots for them.
            if (mail.Rewards != null &&
                mail.Rewards.Count > 0 &&
                rewardItems != null &&
                rewardItems.Length > 0)
            {
                // Slots beyond the reward count are hidden. With 3 slots and 2 rewards, slots 0
                // and 1 show rewards and slot 2 is hidden. Rewards beyond the slot count are not
                // shown.
                for (int i = 0; i < rewardItems.Length; ++i)
                {
                    if (i < mail.Rewards.Count)
                    {
                        rewardItems[i].gameObject.SetActive(true);
                        rewardItems[i].SetReward(mail.Rewards[i]);
                    }
                    else
                    {
                        rewardItems[i].gameObject.SetActive(false);
                    }
                }

                hasRewards = true;
            }
            
            if (ResourceManager.GetGeneralSettings().DebugMode2)
                Debug.Log(mail.Id + " mail data filled");
        }
        else if (Origin.Type == RequestInfo.RequestType.Gift)
        {
            NameTextElement.text = Language.Get("SendItem.Title", "Mails");
            // Gift and request rows share one arrow, scaled by 1 or -1 on x so that the two point
            // opposite ways.
            arrowIconImage.rectTransform.localScale = new Vector3(1, 2, 1);
            // The localized description takes the sender's name as its {0} argument.
            OperationTextElement.text = string.Format(Language.Get("SendItem.Description", "Mails"), Origin.Sender.Name);
            ButtonText.text = Language.Get("SendItem.Button", "Mails");
            
            // The avatar is downloaded only when a picture URL is present. Otherwise the avatar
            // image is left as it was.
            if (!string.IsNullOrEmpty(Origin.Sender.PictureUrl))
                StartCoroutine(GetUserImage());
        }
        else
        {
            NameTextElement.text = Language.Get("RequestItem.Title", "Mails");
            arrowIconImage.rectTransform.localScale = new Vector3(-1, 2, 1);
            OperationTextElement.text = string.Format(Language.Get("RequestItem.Description", "Mails"), Origin.Sender.Name);
            ButtonText.text = Language.Get("RequestItem.Button", "Mails");
            
            if (!string.IsNullOrEmpty(Origin.Sender.PictureUrl))
                StartCoroutine(GetUserImage());
        }
        
        rewardPanel.SetActive(hasRewards);
        
        // Height switches between the two serialized values, using heightWithRewards only when
        // reward slots were filled.
        var size = (transform as RectTransform).sizeDelta;
        size.y = hasRewards == false ? heightWithoutRewards : heightWithRewards;
        (transform as RectTransform).sizeDelta = size;
    }


    public void OnButtonClick()
    {
        // OnItemClick is assigned by the inbox popup when requests arrive.
        Origin.OnItemClick(this);
    }

    IEnumerator GetUserImage()
    {
        UnityWebRequest req = UnityWebRequest.Get(Origin.Sender.PictureUrl);
        yield return req.Send();

        // A network error, or a 404 or 403 response, ends the coroutine and leaves the avatar
        // unchanged.
        if (req.isNetworkError)
        {
            if (ResourceManager.GetGeneralSettings().DebugMode)
                Debug.LogFormat("Error: {0}", req.error);

            yield break;
        }

        if (req.responseCode == 404 || req.responseCode == 403)
        {
            if (ResourceManager.GetGeneralSettings().DebugMode)
                Debug.LogFormat("Error: {0}", req.responseCode);
            yield break;
        }
        
        // LoadImage replaces the 128x128 placeholder size with the decoded image's size, so the
        // sprite rect below covers the whole picture with a centred pivot.
        var texture = new Texture2D(128, 128, TextureFormat.ARGB32, false);
        texture.LoadImage(req.downloadHandler.data);

        avatarImage.sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(.5f, .5f));
    }
}
