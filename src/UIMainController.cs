/*
 * Keeps a registry of UI windows keyed by nameId and loads window prefabs from Resources when a
 * name is not registered yet. It also tracks an ordered list of active windows and a FIFO queue of
 * windows waiting to open. When the active list empties, the next waiting window is opened, but
 * only if CanSafelyOpenPopup allows it. The collected GraphicRaycasters are used to switch UI
 * input on and off and to test whether a screen point hits UI. Update routes the Escape key by
 * scene and state to closing the topmost active window, the quit popup, or level-specific
 * handling. The nested AnchorsController maps anchor ids to anchors and raises events when anchors
 * are added or removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Match3Engine;

public class UIMainController : MonoSingleton<UIMainController>
{
    /// <summary>
    /// Registry of anchors keyed by their Id, where the first registration wins: a later anchor
    /// with the same Id is ignored and raises no event.
    /// </summary>
    [Serializable]
    public class AnchorsController
    {
        Dictionary<string, IAnchor> anchors = new Dictionary<string, IAnchor>();
        public event Action<IAnchor> OnAnchorAdded;

        public event Action<IAnchor> OnAnchorRemoved;

        public IAnchor GetAnchor(string id)
        {
            if (anchors.ContainsKey(id))
                return anchors[id];

            return null;
        }

        /// <summary>
        /// An unknown id yields default(Vector3), which cannot be told apart from an anchor that
        /// really sits at the origin.
        /// </summary>
        public Vector3 GetPosition(string id)
        {
            if (!anchors.ContainsKey(id))
                return default(Vector3);

            return anchors[id].Position.position;
        }


        /// <summary>
        /// Passing null or an Id that is already present changes nothing and fires no event.
        /// </summary>
        public void AddAnchor(IAnchor anchor)
        {
            if (anchor != null && !anchors.ContainsKey(anchor.Id))
            {
                anchors.Add(anchor.Id, anchor);

                EventHelper.SafeCall(OnAnchorAdded, anchor);
            }
        }

        /// <summary>
        /// Removal matches by Id only, so another anchor object with the same Id removes the
        /// registered one, and the event reports the object that was passed in.
        /// </summary>
        public void RemoveAnchor(IAnchor anchor)
        {
            if (anchor != null && anchors.ContainsKey(anchor.Id))
            {
                anchors.Remove(anchor.Id);

                EventHelper.SafeCall(OnAnchorRemoved, anchor);
            }
        }

    }

    /// <summary>
    /// Stays null until InitRaycasters runs, so reading or setting GraphicRaycasterEnabled before
    /// Init would fail.
    /// </summary>
    private List<GraphicRaycaster> _graphicRaycasters;

    public UIBaseWindow[] preloadedWindows;
    public RectTransform windowsRoot;
    public UIWindowAnimationController animationController;
    public Transform poolContainer;

    public AnchorsController anchorController = new AnchorsController();

    /// <summary>
    /// One entry per nameId; AddWindow overwrites an existing entry rather than adding a second
    /// one.
    /// </summary>
    Dictionary<string, UIBaseWindow> _dict = new Dictionary<string, UIBaseWindow>();

    /// <summary>
    /// Ordered with the topmost window last; the Escape handler closes the last element, and
    /// AddWindowToQueue moves a window to the end.
    /// </summary>
    List<UIBaseWindow> _activeWindowsQueue = new List<UIBaseWindow>();
    /// <summary>
    /// Windows waiting for the active list to empty; they are dequeued one at a time in arrival
    /// order.
    /// </summary>
    Queue<UIBaseWindow> _toOpenWindowsQueue = new Queue<UIBaseWindow>();

    public static UIMainController Instance
    {
        get
        {
            // Without an instance, one is created from the "Canvas" resource, so any static caller
            // such as CanSafelyOpenPopup can create the canvas.
            return HasInstance ? _instance : CreateInstance(true, ResourceManager.GetResource<GameObject>("Canvas", "Canvas"));
        }
    }

    /// <summary>
    /// Disable and enable all raycasters
    /// </summary>
    public bool GraphicRaycasterEnabled
    {
        // Null entries are skipped, so an empty list or a list of only nulls reads as enabled.
        get { return _graphicRaycasters.All(raycaster => raycaster == null || raycaster.enabled); }
        set
        {
            foreach (GraphicRaycaster raycaster in _graphicRaycasters)
            {
                if (raycaster != null)
                    raycaster.enabled = value;
            }
        }
    }

    /// <summary>
    /// Raycasters are collected before the preloaded windows are registered.
    /// </summary>
    protected override void Init()
    {
        InitRaycasters();
        foreach (var preloaded in preloadedWindows)
        {
            AddWindow(preloaded);
        }
    }

    /// <summary>
    /// Find all GraphicRaycasters on scene
    /// </summary>
    public void InitRaycasters()
    {
        // The true argument also picks up raycasters on inactive children. The list is a snapshot,
        // so raycasters created later are missed until this runs again, as CheckUIRaycast does
        // when it finds a null entry.
        _graphicRaycasters = GetComponentsInChildren<GraphicRaycaster>(true).ToList();
    }

    /// <summary>
    /// Runs in two passes: LocalizedTextStyleComponent instances first, each removed from the list,
    /// then every remaining ILocalize. A style component that also implements ILocalize is
    /// therefore switched only once, and always before the plain localizers.
    /// </summary>
    public static void LocalizeActiveObjects()
    {
        var componentList = FindObjectsOfType<Component>().ToList();
        var styleComponents = componentList.Where(component => component is LocalizedTextStyleComponent).ToList();

        foreach (var styleComponent in styleComponents)
        {
            (styleComponent as LocalizedTextStyleComponent).OnLanguageSwitch();
            componentList.Remove(styleComponent);
        }

        foreach (var c in componentList)
        {
            var component = c as ILocalize;
            if (component != null)
                component.OnLanguageSwitch();
        }
    }

    #region Windows events
    public static event Action<string> OnWindowAdded;

    public static event Action<string> OnWindowRemoved;

    public static event Action<UIBaseWindow> OnWindowOpened;

    public static event Action<UIBaseWindow> OnWindowClosed;

    #endregion Windows events

    /// <summary>
    /// Get window by name if it exists(opened or not)
    /// </summary>
    /// <param name="nameId">window name</param>
    public bool HasWindow(string nameId)
    {
        // Only the key is checked, so a registered but destroyed window still counts.
        return _dict.ContainsKey(nameId);
    }
    /// <summary>
    /// Get window by name or try load it from resources, can return null
    /// </summary>
    /// <param name="nameId">window prefab name</param>
    /// <returns>new or current instance, may be null</returns>
    public UIBaseWindow GetWindow(string nameId)
    {
        return GetWindowOrLoadByPrefab(nameId);
    }

    /// <summary>
    /// Get window by name or try load it from resources, can return null
    /// </summary>
    /// <param name="nameId">window prefab name</param>
    /// <returns>new or current instance, may be null</returns>
    public T GetWindow<T>(string nameId) where T : UIBaseWindow
    {
        return GetWindowOrLoadByPrefab(nameId) as T;
    }

    /// <summary>
    /// Re-evaluated on every enumeration; windows that are still playing their open animation count
    /// as opened.
    /// </summary>
    public IEnumerable<UIBaseWindow> OpenedWindows => _dict.Where(pair => pair.Value.CurrentWindowState ==  UIBaseWindow.WindowState.Active || pair.Value.CurrentWindowState == UIBaseWindow.WindowState.OpenAnimation).Select(pair => pair.Value);

    /// <summary>
    /// Create new instance from prefab and try save it
    /// </summary>
    /// <param name="prefabComponent">window prefab</param>
    public UIBaseWindow LoadWindowByPrefab(UIBaseWindow prefabComponent, bool attachToUIRoot = false)
    {
        // If a live window with the prefab's nameId is already registered, an error is logged and
        // that window is returned without instantiating.
        UIBaseWindow window = null;
        if (_dict.ContainsKey(prefabComponent.nameId))
        {
            window = _dict[prefabComponent.nameId];
            if (window != null)
            {
                Debug.LogErrorFormat("Window with name: {0} already exists", prefabComponent.nameId);
                return window;
            }
            RemoveWindow(window);
        }
            
        // With attachToUIRoot the clone is parented under windowsRoot with worldPositionStays
        // false; otherwise it is created at the scene root. The prefab name is copied afterwards
        // to drop Unity's "(Clone)" suffix.
        window = attachToUIRoot ? Instantiate(prefabComponent.gameObject, windowsRoot, false).GetComponent<UIBaseWindow>() : Instantiate(prefabComponent.gameObject).GetComponent<UIBaseWindow>();
        AddWindow(window);
        window.name = prefabComponent.name;
        return window;
    }


    /// <summary>
    /// Get window by name or try load it from resources, can return null
    /// </summary>
    /// <param name="nameId">window prefab name</param>
    /// <param name="windowParent"> window parent</param>
    /// <returns>new or current instance, may be null</returns>
    public UIBaseWindow GetWindowOrLoadByPrefab(string nameId, RectTransform windowParent = null)
    {
        // Lookup order: first the registry, with destroyed entries ignored, then the prefab at
        // "UI/UI/Windows/" + nameId. The prefab is accepted only when its own nameId equals the
        // requested one.
        UIBaseWindow window = null;
        if (_dict.ContainsKey(nameId))
        {
            window = _dict[nameId];
            if (window != null)
                return window;
        }

        var windowPrefab = Resources.Load<UIBaseWindow>("UI/UI/Windows/" + nameId);
        if (windowPrefab != null && windowPrefab.nameId == nameId)
        {
            EventHelper.SafeCall(OnWindowAdded, nameId);
            // An explicit windowParent skips the parent resolution. "windowsRoot" is a reserved
            // name meaning the windowsRoot field; any other name refers to a registered window.
            if (windowParent == null && !string.IsNullOrEmpty(windowPrefab.parentNameId))
            {
                if (windowPrefab.parentNameId.Equals("windowsRoot"))
                {
                    windowParent = windowsRoot;
                }
                else
                {
                    if (_dict.ContainsKey(windowPrefab.parentNameId))
                    {
                        if (_dict[windowPrefab.parentNameId] == null)
                        {
                            if (ResourceManager.GetGeneralSettings().DebugMode2)
                                Debug.LogErrorFormat("[UIMainController.GetWindowOrLoadByPrefab] Parent window {0} is missing, cant add window {1}", windowPrefab.parentNameId, nameId);
                            return null;
                        }
                        // The parent window builds the child, as a popup when popupBehaviour is
                        // set or the prefab is a UIPopupWindow. The result is returned without
                        // AddWindow being called here.
                        return windowPrefab.popupBehaviour || windowPrefab is UIPopupWindow ? _dict[windowPrefab.parentNameId].AddChildPopup(windowPrefab) : _dict[windowPrefab.parentNameId].AddChildWindow(windowPrefab);
                    }

                    // An unregistered parent is only logged, and the window falls through to be
                    // instantiated with a null parent, at the scene root.
                    if (ResourceManager.GetGeneralSettings().DebugMode2)
                        Debug.LogErrorFormat("[UIMainController.GetWindowOrLoadByPrefab] Cant find parent window {0} for {1}", windowPrefab.parentNameId, nameId);
                }
            }

            window = Instantiate(windowPrefab.gameObject, windowParent).GetComponent<UIBaseWindow>();
            AddWindow(window);
            window.name = windowPrefab.name;
            return window;
        }

        Debug.LogError("[UIMainController.GetWindowOrLoadByPrefab] Cant find window and prefab: " + nameId);

        return null;
    }


    /// <summary>
    /// Returns true when any raycaster hits screenPoint. The cached list and pointer data are
    /// reused, so calls must not overlap.
    /// </summary>
    public bool CheckUIRaycast(Vector2 screenPoint)
    {
        if (_graphicRaycasters == null)
        {
            return false;
        }

        _cashedPointerEventData.position = screenPoint;
        _cachedList.Clear();

        try
        {
            foreach (var raycaster in _graphicRaycasters)
            {
                if (raycaster != null)
                {
                    raycaster.Raycast(_cashedPointerEventData, _cachedList);
                }
                else
                {
                    if (ResourceManager.GetGeneralSettings().DebugMode2)
                        Debug.LogError("Find null raycaster, call InitRaycasters");
                    // InitRaycasters assigns a new list to the field, while this foreach keeps
                    // walking the old list.
                    InitRaycasters();
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
            // Hits gathered before the exception still count toward the result.
            InitRaycasters();
        }

        return _cachedList.Count > 0;
    }

    /// <summary>
    /// Add window in window list
    /// </summary>
    public void AddWindow(UIBaseWindow window)
    {
        // A null window is ignored. Replacing an entry with the same nameId does not destroy the
        // old window, and OnWindowAdded fires for replacements too.
        if (window == null)
            return;
        if (_dict.ContainsKey(window.nameId))
        {
            _dict[window.nameId] = window;
        }
        else _dict.Add(window.nameId, window);

        EventHelper.SafeCall(OnWindowAdded, window.nameId);
    }

    private List<RaycastResult> _cachedList = new List<RaycastResult>(32);
    /// <summary>
    /// The PointerEventData has no EventSystem; only its position is set before each raycast.
    /// </summary>
    private PointerEventData _cashedPointerEventData = new PointerEventData(null);

    /// <summary>
    /// Remove window from list and destory
    /// </summary>
    public void RemoveWindow(UIBaseWindow window)
    {
        // The window must be non-null. The event fires while the window is still registered.
        // Removing it from the active list may schedule the next queued window before
        // DestroyWindow runs.
        EventHelper.SafeCall(OnWindowRemoved, window.nameId);

        _dict.Remove(window.nameId);
        if (animationController != null)
            animationController.RemoveWindowAnimation(window);
        RemoveWindowFromQueue(window);
        window.DestroyWindow();
    }
    
    /// <summary>
    /// Removing first keeps the window listed once and makes it the topmost.
    /// </summary>
    public void AddWindowToQueue(UIBaseWindow window)
    {
        _activeWindowsQueue.Remove(window);
        _activeWindowsQueue.Add(window);
    }

    /// <summary>
    /// While any window is active, the window waits in the queue, at most once. Otherwise it opens
    /// at once if allowed; if not, it is dropped rather than queued.
    /// </summary>
    public void OpenInQueue(UIBaseWindow window)
    {
        if (_activeWindowsQueue.Count > 0)
        {
            if (!_toOpenWindowsQueue.Contains(window))
                _toOpenWindowsQueue.Enqueue(window);
        }
        else
        {
            DebugHelper.Log($"[WINDOWS QUEUE TEST] window try open becouse first: {window.name}",DebugLogType.UI);
            if (CanSafelyOpenPopup())
            {
                window.OpenWindow();
            }
        }
    }



    /// <summary>
    /// Opens at most one waiting window per call; the next opens once the active list empties
    /// again.
    /// </summary>
    public void TryOpenWindowFromOpenQueue()
    {
        if (_activeWindowsQueue.Count > 0)
            return;

        if (!CanSafelyOpenPopup())
            return;

        if (_toOpenWindowsQueue.Count > 0)
        {
            var nextWindowToOpen = _toOpenWindowsQueue.Dequeue();
            nextWindowToOpen.OpenWindow();
        }

    }

    /// <summary>
    /// The open attempt is made through InvokeHelper with zero delay whenever the list ends up
    /// empty, even if the window was not in it.
    /// </summary>
    public void RemoveWindowFromQueue(UIBaseWindow window)
    {
        _activeWindowsQueue.Remove(window);
        if (_activeWindowsQueue.Count == 0)
            InvokeHelper.Invoke(TryOpenWindowFromOpenQueue,0f);
    }

    /// <summary>
    /// Only the waiting queue is filtered, keeping the order of the windows that remain; active
    /// windows of type T are untouched.
    /// </summary>
    public void RemoveWindowFromQueue<T>() where T : UIBaseWindow
    {
        _toOpenWindowsQueue = new Queue<UIBaseWindow>(_toOpenWindowsQueue.Where(x => !(x is T)));
    }

    public List<UIBaseWindow> DebugGetActiveWindows()
    {
        // Returns the live list, not a copy, so changes made by callers affect the queue.
        return _activeWindowsQueue;
    }

    public void ClearWindowsQueue()
    {
        // Only waiting windows are discarded; the active list is kept.
        _toOpenWindowsQueue.Clear();
    }

    public void NotifyActiveWindows(UIEventsArgs args)
    {
        // Every registered window reporting itself visible receives the args, whether or not it is
        // in the active list.
        foreach(var wnd in _dict.Values) { if (wnd.IsWindowVisible()) { wnd.ReceiveUIEvents(args); } }
    }

    public static bool CanSafelyOpenPopup()
    {
        // True only when every opened window has IsPreventWindowEscapeEnabled set, which also
        // holds when none are open, and each of the three named windows is either unregistered or
        // Closed. The HasWindow checks come first, so GetWindow never loads these prefabs here.
        if (Instance.OpenedWindows.All(wnd => wnd.IsPreventWindowEscapeEnabled)
            && (!Instance.HasWindow("FullscreenVideoIntro") || Instance.GetWindow<UIFullscreenVideoWindow>("FullscreenVideoIntro").CurrentWindowState == UIBaseWindow.WindowState.Closed)
            && (!Instance.HasWindow("GameFUE") || Instance.GetWindow<UIGameFUEWindow>("GameFUE").CurrentWindowState == UIBaseWindow.WindowState.Closed)
            && (!Instance.HasWindow("CharacterDialogue") || Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue").CurrentWindowState == UIBaseWindow.WindowState.Closed)
            )
            return true;
        else
            return false;
    }

    void Update()
    {
        // Every press of A publishes an EventTestInput on the common event bus.
        if (Input.GetKeyDown(KeyCode.A))
        {
            EventBus.EventBusCommon.Publish(new EventBus.EventTestInput());
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            var windowsQueueCount = _activeWindowsQueue.Count;

            // Этот if перехватывает нажатие ESC, когда комбинируются некоторые системные окна разных стадий FUE. В таком случае не должны быть активны окна квинт игры
            // То есть когда находимся в режиме обычной колонки, которая уже закончилась, но ещё не началось FUE из-за системных окон, то при нажатии ESC ось не должно быть активных окон (кроме системных).
            if ((Match3Engine.FUEController.fueInProgress && Match3Engine.FUEController.fueInProgress.IsEnded) ||
                (ControlAssistant.main != null && ControlAssistant.main._locked) || 
                (MonoSingleton<SceneLoader>.HasInstance && MonoSingleton<SceneLoader>.Instance.CurrentSceneName == "Level_scene"))
            {
                // Это нужно для того, чтобы окно QuitGamePopup было поверх других окон в случае таких пересечений
                // В таких ситуациях по нажатию ESC окна будут закрываться, пока всё не закроется и появится окно QuitGamePopup, если такое есть
                if (windowsQueueCount > 0)
                {
                    // Each press closes only the topmost active window, so several presses unwind
                    // a stack of windows.
                    var window = _activeWindowsQueue[windowsQueueCount - 1];
                    window.TryCloseWindowByEscapeButton();
                }
                // А если активных окон нет, то это либо FUE на болванке, либо автоматы, где есть возможность поставить игру на паузу
                else
                {
                    if (MonoSingleton<SceneLoader>.HasInstance && MonoSingleton<SceneLoader>.Instance.CurrentSceneName == "Level_scene")
                    {
                        HandleDefaultEscape();
                    }
                }

                return;
            }
            // Этот if для того, чтобы при нажатии ESC в головной части нормальной игры (не фуе начальное), он открывал окно QuitGamePopup
            if (windowsQueueCount == 0)
            {
                // Escape is ignored while the loader is working through its loading queue. Unlike
                // the earlier checks, this line assumes a SceneLoader instance exists.
                if (MonoSingleton<SceneLoader>.Instance.IsLoadingQueue)
                    return;

                var isToyToyScene = MonoSingleton<SceneLoader>.Instance.CurrentSceneName == "ToyToyScene";
                
                if (isToyToyScene)
                {
                    // The && binds tighter than the ||. So every other level type is handled
                    // here, while main levels are handled only from level 2 onward.
                    if (LevelLoadController.CurrentLevel > 1 && LevelLoadController.Match2Type == Match2Type.Default || LevelLoadController.Match2Type != Match2Type.Default)
                    {
                        HandleLevelEscape();
                    }
                }
                else
                {
                    // Scenes other than "ToyToyScene" with no active windows go to the default
                    // handling, usually the quit popup.
                    HandleDefaultEscape();
                }
            }
            
        }
    }

    /// <summary>
    /// GetWindow loads and registers QuitGamePopup from Resources if needed, even on presses that
    /// end up handling another window.
    /// </summary>
    private void HandleDefaultEscape()
    {
        var quitGameWindow = this.GetWindow<UIQuitGamePopup>("QuitGamePopup");
        if (MonoSingleton<SceneLoader>.Instance.CurrentSceneName.Equals("Level_scene"))
        {
            // In Level_scene both windows are loaded if missing and are assumed non-null. Each
            // press handles only one of them, the customize window first, and the quit popup opens
            // only when neither is Active.
            var dialogueWindow = Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
            var customizeWindow = Instance.GetWindow<UICustomizeBuildingWindow>("CustomizeBuilding");
            if (customizeWindow.CurrentWindowState == UIBaseWindow.WindowState.Active)
            {
                customizeWindow.OnDeclineButtonClick();
                return;
            }

            if (dialogueWindow.CurrentWindowState == UIBaseWindow.WindowState.Active)
            {
                dialogueWindow.OnAcceptedButtonClick();
                return;
            }
        }

        // Unity's implicit bool conversion skips both a missing and a destroyed popup.
        if (quitGameWindow)
        {
            quitGameWindow.OpenWindow();
        }
    }

    /// <summary>
    /// Checked in order: an ended fueInProgress swallows the key, then a selected booster is reset,
    /// and only otherwise is the match-3 close button on the settings panel triggered.
    /// </summary>
    private void HandleLevelEscape()
    {
        if (Match3Engine.FUEController.fueInProgress && Match3Engine.FUEController.fueInProgress.IsEnded)
            return;
        
        if (GameController.HasInstance && GameController.Instance.IsBoosterSelected())
        {
            HUDController.Instance.resetBoosterButtons();
            return;
        }

        HUDController.Instance.settingsPanel.OnButtonCloseMatch3Click();
    }
}
