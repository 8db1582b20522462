using System.Collections.Generic;
using System.Linq;
using Match3Engine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The window system as the game drives it: UIMainController made from the Canvas resource, windows
/// loaded from Resources "UI/UI/Windows/&lt;nameId&gt;", opened, queued, animated and closed by state.
/// </summary>
public class WindowSystemTests
{
    /// <summary>
    /// A window made in the test the way a prefab is saved (hidden, Closed) under the windows root,
    /// registered as the preloaded windows are.
    /// </summary>
    private static T Window<T>(string nameId, bool animated = false, Transform parent = null) where T : UIBaseWindow
    {
        var go = new GameObject(nameId, typeof(RectTransform));
        go.SetActive(false);
        go.transform.SetParent(parent != null ? parent : UIMainController.Instance.windowsRoot, false);
        var window = go.AddComponent<T>();
        window.nameId = nameId;
        window.childPanels = new UIBaseWindow.ChildPanelInfo[0];
        window.CurrentWindowState = UIBaseWindow.WindowState.Closed;
        window.windowsToPreload = window.popupsToPreload = new UIBaseWindow[0];
        if (animated)
            window.windowAnimation = go.AddComponent<UIBaseWindowAnimation>();
        go.SetActive(true);
        if (parent == null)
            UIMainController.Instance.AddWindow(window);
        return window;
    }

    /// <summary>
    /// The internet popup that the start and the server client open: loaded once from Resources
    /// under the windows root, hidden until opened, it answers its caller once when its button is
    /// clicked; opened at first load it cannot be dismissed and stays out of the escape queue.
    /// </summary>
    [Fact]
    public void InternetPopupLoadsFromResourcesAndAnswersItsCallerOnce()
    {
        Host.Reset();
        var ui = UIMainController.Instance;
        var popup = ui.GetWindow<UINeedInternetConnectionPopup>("NeedInternetConnection");
        Assert.NotNull(popup);
        Assert.Same(ui.windowsRoot, popup.transform.parent);
        Assert.Same(popup, ui.GetWindow("NeedInternetConnection"));
        Assert.True(popup.IsWindowCompletelyClosed());
        Assert.False(popup.gameObject.activeSelf);
        Assert.Null(ui.GetWindow("NoSuchWindow"));

        var answers = new List<PopupCallbackType>();
        popup.OpenPopupCheckConnection(p => answers.Add(p.CallbackType));
        Assert.True(popup.IsWindowCompletelyOpen());
        Assert.True(popup.gameObject.activeSelf);
        Assert.True(popup.transform.GetChild(0).gameObject.activeSelf);
        Assert.Contains(popup, ui.DebugGetActiveWindows());
        Assert.Contains(popup, ui.OpenedWindows);

        popup.OnRetryButtonClick();
        popup.OnRetryButtonClick();
        Assert.True(popup.IsWindowCompletelyClosed());
        Assert.False(popup.gameObject.activeSelf);
        Assert.Equal(new[] { PopupCallbackType.Accepted }, answers);
        Assert.Empty(ui.DebugGetActiveWindows());

        popup.OpenPopupFirstLoad(p => answers.Add(p.CallbackType));
        Assert.True(popup.IsWindowCompletelyOpen());
        Assert.False(popup.transform.GetChild(0).gameObject.activeSelf);
        Assert.Empty(ui.DebugGetActiveWindows());
        Host.Reset();
    }

    /// <summary>
    /// Popups opened in queue (daily bonus, rewards, offers) wait while a window is active, are
    /// queued once each, and open one at a time, a frame after the one before closes.
    /// </summary>
    [Fact]
    public void QueuedPopupsOpenOneAtATimeAfterTheActiveWindowCloses()
    {
        Host.Reset();
        var ui = UIMainController.Instance;
        var first = Window<UIPopupWindow>("First");
        first.OpenWindow();
        var a = Window<UIPopupWindow>("A");
        var b = Window<UIPopupWindow>("B");
        ui.OpenInQueue(a);
        a.OpenWindowInQueue();
        ui.OpenInQueue(b);
        Host.RunFrames(2);
        Assert.True(a.IsWindowCompletelyClosed());
        Assert.True(b.IsWindowCompletelyClosed());

        first.CloseWindow();
        Assert.True(a.IsWindowCompletelyClosed());
        Host.RunFrames(2);
        Assert.True(a.IsWindowCompletelyOpen());
        Assert.True(b.IsWindowCompletelyClosed());

        a.CloseWindow();
        Host.RunFrames(2);
        Assert.True(b.IsWindowCompletelyOpen());
        b.CloseWindow();
        Host.RunFrames(2);
        Assert.True(a.IsWindowCompletelyClosed());
        Assert.Empty(ui.DebugGetActiveWindows());
        Host.Reset();
    }

    /// <summary>
    /// While the game's first-time guide window is open, a popup asked in queue with nothing
    /// active is dropped, not kept for later.
    /// </summary>
    [Fact]
    public void APopupAskedDuringTheGuideIsDropped()
    {
        Host.Reset();
        var ui = UIMainController.Instance;
        var guide = Window<UIGameFUEWindow>("GameFUE");
        guide.PreventWindowEscape(true);
        guide.OpenWindow();
        var popup = Window<UIPopupWindow>("Popup");
        Assert.False(UIMainController.CanSafelyOpenPopup());
        popup.OpenWindowInQueue();
        guide.CloseWindow();
        ui.TryOpenWindowFromOpenQueue();
        Host.RunFrames(2);
        Assert.True(popup.IsWindowCompletelyClosed());
        Assert.True(UIMainController.CanSafelyOpenPopup());
        Host.Reset();
    }

    /// <summary>
    /// An animated window is visible but not completely open during its open animation, open at its
    /// end, and hidden only when its close animation ends; a close during the open animation wins.
    /// </summary>
    [Fact]
    public void WindowAnimationMovesTheStatesOverFramesAndACloseStopsTheOpen()
    {
        Host.Reset();
        var window = Window<UIPopupWindow>("Animated", true);
        window.OpenWindow();
        Assert.Equal(UIBaseWindow.WindowState.OpenAnimation, window.CurrentWindowState);
        Assert.True(window.IsWindowVisible());
        Assert.Contains(window, UIMainController.Instance.OpenedWindows);
        Host.RunFrames(30);
        Assert.True(window.IsWindowCompletelyOpen());
        Assert.Equal(Vector3.one, window.transform.localScale);

        window.CloseWindow();
        Assert.Equal(UIBaseWindow.WindowState.CloseAnimation, window.CurrentWindowState);
        Assert.False(window.IsWindowVisible());
        Assert.True(window.gameObject.activeSelf);
        Host.RunFrames(30);
        Assert.True(window.IsWindowCompletelyClosed());
        Assert.False(window.gameObject.activeSelf);

        window.OpenWindow();
        Host.RunFrames(3);
        window.CloseWindow();
        Host.RunFrames(30);
        Assert.True(window.IsWindowCompletelyClosed());
        Assert.False(window.gameObject.activeSelf);
        Assert.Empty(UIMainController.Instance.DebugGetActiveWindows());
        Host.Reset();
    }

    /// <summary>
    /// Escape while the match-3 input is locked closes the newest window's open panel first (its
    /// parent panel comes back), then the window itself; the older window stays open.
    /// </summary>
    [Fact]
    public void EscapeClosesTheNewestWindowsOpenPanelThenTheWindow()
    {
        Host.Reset();
        new GameObject("Field").AddComponent<ControlAssistant>();
        ControlAssistant.LockInput();
        try
        {
            var older = Window<UIPopupWindow>("Older");
            var newer = Window<UIPopupWindow>("Newer");
            var panel = new GameObject("Panel");
            var parentPanel = new GameObject("ParentPanel");
            parentPanel.SetActive(false);
            newer.childPanels = new[] { new UIBaseWindow.ChildPanelInfo { Panel = panel, ParentObject = parentPanel } };
            older.OpenWindow();
            newer.OpenWindow();

            Host.SetKey(KeyCode.Escape, true);
            Host.RunFrames(1);
            Host.SetKey(KeyCode.Escape, false);
            Host.RunFrames(1);
            Assert.False(panel.activeSelf);
            Assert.True(parentPanel.activeSelf);
            Assert.True(newer.IsWindowCompletelyOpen());

            Host.SetKey(KeyCode.Escape, true);
            Host.RunFrames(1);
            Host.SetKey(KeyCode.Escape, false);
            Assert.True(newer.IsWindowCompletelyClosed());
            Assert.True(older.IsWindowCompletelyOpen());
        }
        finally
        {
            ControlAssistant.UnlockInput(true);
            Host.Reset();
        }
    }

    private class RecordingStyle : TextStyleBase
    {
        public List<string> log;

        public override void ApplyStyle(TMP_Text textElement)
        {
            log.Add(name);
        }
    }

    private class RecordingText : MonoBehaviour, ILocalize
    {
        public List<string> log;

        public void OnLanguageSwitch()
        {
            log.Add("text");
        }
    }

    /// <summary>
    /// A language switch (as the language menu does it) localizes the objects already open: text
    /// styles first and once, with the styles of the new language, then the other localized
    /// objects; an image that follows the language takes its icon, one that doesn't keeps its own.
    /// </summary>
    [Fact]
    public void LanguageSwitchLocalizesOpenObjectsStylesFirst()
    {
        Host.Reset();
        var previous = Language.CurrentLanguage();
        Language.SwitchLanguage(LanguageCode.EN);
        try
        {
            var log = new List<string>();
            new GameObject("Counter").AddComponent<RecordingText>().log = log;
            var ru = ScriptableObject.CreateInstance<RecordingStyle>();
            var other = ScriptableObject.CreateInstance<RecordingStyle>();
            ru.name = "RU";
            other.name = "default";
            ru.log = other.log = log;
            var styles = ScriptableObject.CreateInstance<TextStyleLocalized>();
            styles.defaultTextStyles = new TextStyleBase[] { other };
            styles.languageTextStyles.Add(new TextStyleLocalized.LanguageTextStyles { languageCode = LanguageCode.RU, textStyles = new TextStyleBase[] { ru } });
            var title = new GameObject("Title");
            title.AddComponent<TextMeshProUGUI>();
            title.AddComponent<LocalizedTextStyleComponent>().textStyles = styles;

            var ruIcon = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
            var ownIcon = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
            var follows = new GameObject("Flag").AddComponent<LocalizedImage>();
            var keeps = new GameObject("Logo").AddComponent<LocalizedImage>();
            foreach (var image in new[] { follows, keeps })
            {
                image.image = image.gameObject.AddComponent<Image>();
                image.image.sprite = ownIcon;
                image.icons.Add(new LanguageIconSettings.LanguageIcon { code = LanguageCode.RU, icon = ruIcon });
            }
            follows.changeWhenSwitch = true;
            Host.RunFrames(1);
            Assert.Equal(new[] { "default" }, log);
            log.Clear();

            Language.SwitchLanguage(LanguageCode.RU);
            UIMainController.LocalizeActiveObjects();
            Assert.Equal(new[] { "RU", "text" }, log);
            Assert.Same(ruIcon, follows.image.sprite);
            Assert.Same(ownIcon, keeps.image.sprite);
        }
        finally
        {
            Language.SwitchLanguage(previous);
            Host.Reset();
        }
    }

    /// <summary>
    /// Escape with no window open (here in the first scene, as the start names it) opens the quit
    /// popup from Resources; a second Escape leaves it open, and its action quits the game.
    /// </summary>
    [Fact]
    public void EscapeWithNothingOpenAsksToQuitAndTheQuitPopupEndsTheGame()
    {
        Host.Reset();
        new GameObject("SceneLoader").AddComponent<SceneLoader>().CurrentSceneName = "GameStart";
        var ui = UIMainController.Instance;
        for (int i = 0; i < 2; i++)
        {
            Host.SetKey(KeyCode.Escape, true);
            Host.RunFrames(1);
            Host.SetKey(KeyCode.Escape, false);
            Host.RunFrames(1);
        }
        var popup = ui.GetWindow<UIQuitGamePopup>("QuitGamePopup");
        Assert.True(popup.IsWindowCompletelyOpen());
        Assert.Equal(new UIBaseWindow[] { popup }, ui.DebugGetActiveWindows());

        popup.EndGameAction();
        Assert.Equal(0, Host.RunFrames(5));
        Host.Reset();
    }

    /// <summary>
    /// A popup whose parent is a window goes into that window's popup container, registered by its
    /// id and found among the parent's popups; removing the parent unregisters and destroys it too.
    /// </summary>
    [Fact]
    public void ChildPopupJoinsItsParentsContainerAndGoesWithIt()
    {
        Host.Reset();
        var ui = UIMainController.Instance;
        var parent = Window<UIPopupWindow>("Parent");
        parent.ContainerForPopups = (RectTransform)new GameObject("Popups", typeof(RectTransform)).transform;
        parent.ContainerForPopups.SetParent(parent.transform, false);
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        var prefab = new GameObject("Child", typeof(RectTransform)).AddComponent<UIPopupWindow>();
        prefab.transform.SetParent(prefabs.transform, false);
        prefab.nameId = "Child";
        prefab.parentNameId = "Parent";
        prefab.CurrentWindowState = UIBaseWindow.WindowState.Closed;

        var child = (UIPopupWindow)parent.AddChildPopup(prefab);
        Assert.NotSame(prefab, child);
        Assert.Same(parent.ContainerForPopups, child.transform.parent);
        Assert.Same(child, ui.GetWindow("Child"));
        Assert.Same(child, parent.GetChildWindow<UIPopupWindow>("Child"));
        Assert.True(child.IsWindowCompletelyClosed());
        Assert.Same(child, ui.LoadWindowByPrefab(prefab));

        ui.RemoveWindow(parent);
        Host.RunFrames(1);
        Assert.False(ui.HasWindow("Parent"));
        Assert.False(ui.HasWindow("Child"));
        Assert.True(child == null);
        Host.Reset();
    }

    /// <summary>
    /// The message popup of the store and the social login (LostConnection) shows its message and
    /// button label in the current language and answers once; while it cannot be closed it
    /// neither closes nor answers.
    /// </summary>
    [Fact]
    public void MessagePopupShowsItsTextsInTheCurrentLanguageAndAnswersOnce()
    {
        Host.Reset();
        var previous = Language.CurrentLanguage();
        try
        {
            // The sheets read afresh: Host.Reset destroys the assets that earlier tests left cached.
            ResourceManager.ClearCache();
            Language.SwitchLanguage(LanguageCode.EN, true);
            var popup = UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection");
            var texts = popup.GetComponentsInChildren<TMP_Text>(true);
            var answers = new List<PopupCallbackType>();
            popup.OpenPopupIAPSuccessful(p => answers.Add(p.CallbackType));
            Assert.Equal(new[] { "Thank you for your purchase!", "OK" }, texts.Select(t => t.text));
            Assert.True(popup.IsWindowCompletelyOpen());

            popup.cannotBeClosed = true;
            popup.CloseWindow(new PopupCallbackParameters { CallbackType = PopupCallbackType.Accepted });
            Assert.True(popup.IsWindowCompletelyOpen());
            Assert.Empty(answers);
            popup.cannotBeClosed = false;
            popup.CloseWindow(new PopupCallbackParameters { CallbackType = PopupCallbackType.Accepted });
            popup.CloseWindow(new PopupCallbackParameters { CallbackType = PopupCallbackType.Denied });
            Assert.True(popup.IsWindowCompletelyClosed());
            Assert.Equal(new[] { PopupCallbackType.Accepted }, answers);

            Language.SwitchLanguage(LanguageCode.RU);
            popup.OpenPopupIAPSuccessful(null);
            Assert.Equal(Language.Get("CommonPopup.IAPSuccessful", "Common"), texts[0].text);
            Assert.NotEqual("Thank you for your purchase!", texts[0].text);
        }
        finally
        {
            Language.SwitchLanguage(previous);
            Host.Reset();
        }
    }

    /// <summary>
    /// A window's child windows (the HUD's settings and other panels) are found in its container
    /// when it wakes; switching to one opens it and closes its siblings, from the parent or from a
    /// sibling, and switching to none closes them all.
    /// </summary>
    [Fact]
    public void SwitchingChildWindowsOpensOneAndClosesTheOthers()
    {
        Host.Reset();
        var holder = new GameObject("Hud", typeof(RectTransform));
        holder.transform.SetParent(UIMainController.Instance.windowsRoot, false);
        holder.SetActive(false);
        var hud = Window<UIPopupWindow>("Hud", false, holder.transform);
        hud.ContainerForChilds = (RectTransform)new GameObject("Childs", typeof(RectTransform)).transform;
        hud.ContainerForChilds.SetParent(hud.transform, false);
        var settings = Window<UIPopupWindow>("Settings", false, hud.ContainerForChilds);
        var shop = Window<UIPopupWindow>("Shop", false, hud.ContainerForChilds);
        holder.SetActive(true);
        Assert.Same(hud, settings.ParentWindow);

        hud.SwitchChildWindow("Settings");
        Assert.True(settings.IsWindowCompletelyOpen());
        Assert.True(shop.IsWindowCompletelyClosed());
        Assert.Same(shop, settings.SwitchAndGetWindow("Shop"));
        Assert.True(shop.IsWindowCompletelyOpen());
        Assert.True(settings.IsWindowCompletelyClosed());
        hud.SwitchChildWindow(string.Empty);
        Assert.True(shop.IsWindowCompletelyClosed());
        Assert.False(shop.gameObject.activeSelf);
        Host.Reset();
    }

    /// <summary>
    /// The garden camera asks whether a touch falls on the interface: a point on an open window's
    /// graphic does, the same point once the window is closed does not.
    /// </summary>
    [Fact]
    public void TouchOnAnOpenWindowCountsAsATouchOnTheInterface()
    {
        Host.Reset();
        var window = Window<UIPopupWindow>("Touched");
        var panel = new GameObject("Panel", typeof(RectTransform)).AddComponent<Image>();
        panel.transform.SetParent(window.transform, false);
        panel.rectTransform.sizeDelta = new Vector2(200f, 200f);
        var point = (Vector2)panel.rectTransform.position;
        Assert.False(UIMainController.Instance.CheckUIRaycast(point));

        window.OpenWindow();
        Assert.True(UIMainController.Instance.CheckUIRaycast(point));
        Assert.False(UIMainController.Instance.CheckUIRaycast(point + new Vector2(150f, 0f)));
        window.CloseWindow();
        Assert.False(UIMainController.Instance.CheckUIRaycast(point));
        Host.Reset();
    }

    private class CountingWindow : UIPopupWindow
    {
        public readonly List<UIEventsArgs> received = new List<UIEventsArgs>();

        public override void ReceiveUIEvents(UIEventsArgs args)
        {
            received.Add(args);
        }
    }

    /// <summary>
    /// Interface events (a purchase, the inbox counter) reach the windows that can be seen, during
    /// their open animation too, and no hidden one.
    /// </summary>
    [Fact]
    public void InterfaceEventsReachOnlyTheVisibleWindows()
    {
        Host.Reset();
        var open = Window<CountingWindow>("Open");
        var opening = Window<CountingWindow>("Opening", true);
        var hidden = Window<CountingWindow>("Hidden");
        open.OpenWindow();
        opening.OpenWindow();
        var args = new UIEventsMessagesArgs { eventType = UIEventType.MessagesCounterUpdated, count = 3 };
        UIMainController.Instance.NotifyActiveWindows(args);
        Assert.Equal(new UIEventsArgs[] { args }, open.received);
        Assert.Equal(new UIEventsArgs[] { args }, opening.received);
        Assert.Empty(hidden.received);
        Host.Reset();
    }
}
