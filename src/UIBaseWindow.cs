using System;
using System.Collections.Generic;
using System.Linq;
using Match3Engine;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// класс окна
/// </summary>
public abstract class UIBaseWindow : MonoBehaviour
{
	/// <summary>
	/// Backing delegate for OnCurrentWindowState. It is invoked from the CurrentWindowState setter.
	/// </summary>
	private Action<WindowState> onCurrentWindowStateCallBack;
	
    /// <summary>
    /// возможные состояния окна
    /// </summary>
    public enum WindowState
    {
        Open,
        Closed,
        CloseAnimation,
        OpenAnimation,
        // Older names of Open that some windows and UIMainController still use.
        Showed = Open,
        Active = Open
    }

    /// <summary>
    /// идентификатор текущего окна
    /// </summary>
    public string nameId;
    /// <summary>
    /// идентификатор родительского окна
    /// </summary>
    public string parentNameId;

    public bool popupBehaviour;

    /// <summary>
    /// текущее состояние окна
    /// </summary>
    [SerializeField] protected WindowState CurrentState;

    /// <summary>
    /// порядок в родителе
    /// </summary>
    public int orderInParent = -1;

    /// <summary>
    /// ссылка на родительское окно
    /// </summary>
    public UIBaseWindow ParentWindow;
    /// <summary>
    /// объект в котором будут загружаться дочерние окна
    /// </summary>
    public RectTransform ContainerForChilds;
    /// <summary>
    /// объект в котором будут загружаться дочерние окна с типом открытия попапы
    /// </summary>
    public RectTransform ContainerForPopups;

    /// <summary>
    /// окна, которые нужно было загрузить еще при открытии текущего
    /// </summary>
    public UIBaseWindow[] windowsToPreload;
    /// <summary>
    /// окна уровня попапов, которые нужно было загрузить еще при открытии текущего
    /// </summary>
    public UIBaseWindow[] popupsToPreload;

    /// <summary>
    /// Порталы для различных уровней интерфейса
    /// </summary>
    public List<RectTransform> AdditionalRoots = new List<RectTransform>();

    /// <summary>
    /// Объекты для закрытия окна при нажатии клавиши выхода 
    /// </summary>
    [Serializable]
    public class ChildPanelInfo
    {
        public GameObject Panel;
        public GameObject ParentObject;
    }


    /// <summary>
    /// Объекты для закрытия окна при нажатии клавиши выхода 
    /// </summary>
    public ChildPanelInfo[] childPanels;


    /// <summary>
    /// используемые дочерние окна
    /// </summary>
    private Dictionary<string, UIBaseWindow> _childWindows = new Dictionary<string, UIBaseWindow>();
    /// <summary>
    /// используемые дочерние контейнеры с типом открытия попапы
    /// </summary>
    private readonly List<UIBaseWindow> _childPopups = new List<UIBaseWindow>();

    public UIBaseWindowAnimation windowAnimation;
    public UIAssetReferences assetReferences;

    public RectTransform windowBase;
	public event Action<WindowState> OnCurrentWindowState
	{
		add { this.onCurrentWindowStateCallBack = (Action<WindowState>)Delegate.Combine(this.onCurrentWindowStateCallBack, value); }
		remove { this.onCurrentWindowStateCallBack = (Action<WindowState>)Delegate.Remove(this.onCurrentWindowStateCallBack, value); }
	}
	
    /// <summary>
    /// закрытие окна невозможно
    /// </summary>
    public bool cannotBeClosed;
    
    public WindowState CurrentWindowState
    {
        get { return CurrentState; }
        set
        {
	        // Listeners fire only on a real change, so setting the same state twice raises no
	        // event.
	        if (value != CurrentState)
	        {
		        CurrentState = value;
		        EventHelper.SafeCall(onCurrentWindowStateCallBack, CurrentState);
	        }
        }
    }
    public event Action OnWindowOpen;
    public event Action OnWindowClosed;
    [SerializeField]
    private bool _preventWindowEscape;
    /// <summary>
    /// вызывать определённые действия по нажатии кнопки выхода
    /// </summary>
    public event Action<Action> OnTryCloseWindowByEscapeButton;

    public bool IsPreventWindowEscapeEnabled
    {
	    get
	    {
		    return _preventWindowEscape;
	    }
    }

    /// <summary>
    /// окно затемнения от нажатия. При включении блокирует и управление окнами и блокировка окон заблокирует интерфейс
    /// </summary>
    [SerializeField] private GameObject blockRayCast;


	private void Awake()
    {
        CreateWindow();
    }

    /// <summary>
    /// открытие дочернего окна с родительским и закрытие другого дочернего. Сделан глобальный доступ к окнам 
    /// </summary>
    /// <param name="nameId">открываемое окно</param>
    public UIBaseWindow SwitchAndGetWindow(string nameId)
    {
        // The top-level window, which has no parent, switches among its own children. Any other
        // window switches among its siblings through its parent.
        UIBaseWindow parent = ParentWindow ?? this;

        return parent.SwitchAndGetChildWindow(nameId);
    }

	public void SwitchWindow(string nameId)
	{
		SwitchAndGetWindow(nameId);
	}

	/// <summary>
	/// открытие дочернего окна и закрытие другого дочернего
	/// </summary>
	/// <param name="nameId">открываемое окно</param>
	public UIBaseWindow SwitchAndGetChildWindow(string nameId)
	{
		UIBaseWindow switchedWindow = null;
		foreach (var child in _childWindows)
		{
			var window = child.Value;
			// nameId must not be null, because Equals is called on it. When no child matches,
			// every child is closed and the method returns null.
			if (nameId.Equals(child.Key))
			{
				window.OpenWindow();
				switchedWindow = window;
			}
			else
			{
				window.CloseWindow();
			}
		}
		return switchedWindow;
	}
	
    /// <summary>
    /// Возвращает найденное попап окно
    /// </summary>
    /// <param name="id">id попапа</param>
    /// <typeparam name="T"></typeparam>
    /// <returns>попап окно, может быть null</returns>
	public T GetChildWindow<T>(string id) where T : UIBaseWindow
	{
		// This searches only popups and windows added through an additional root, never
		// _childWindows. It also requires both the type and the nameId to match.
		var popup = _childPopups.Find(x => x is T && x.nameId == id);
		if (popup != null)
		{
			return popup as T;
		}

		return null;
	}

    /// <summary>
    /// открытие дочернего окна и закрытие другого дочернего
    /// </summary>
    /// <param name="nameId">открываемое окно</param>
    public void SwitchChildWindow(string nameId)
    {
        SwitchAndGetChildWindow(nameId);
    }

    /// <summary>
    /// открытие выбранного окна согласно анимации
    /// </summary>
    [ContextMenu("OpenWindow")]
    public virtual void OpenWindow()
    {
	    // When escape is prevented, the window is never queued for back-button handling.
	    // SwitchState applies the same check before removing the window from the queue, which
	    // keeps adds and removes paired.
	    if (!IsPreventWindowEscapeEnabled)
	    {
		    UIMainController.Instance.AddWindowToQueue(this);
	    }
        // With an animation controller, the open state and the activation are left to the
        // controller. Without one, the window opens at once and goes straight to Open, skipping
        // OpenAnimation.
        if (UIMainController.Instance.animationController != null)
        {
            UIMainController.Instance.animationController.PlayOpenAnimation(this);
        }
        else
        {
            gameObject.SetActive(true);
            SwitchState(WindowState.Open);
        }

        if (assetReferences != null)
        {
            assetReferences.LoadAssets();
        }

        // OnWindowOpen likewise fires as soon as opening begins, not when the open animation
        // finishes.
        EventHelper.SafeCall(OnWindowOpen);
    }

    public virtual void OpenWindow(object paramsData)
    {
    }

    /// <summary>
    /// открытие выбранного окна в очередь согласно анимации
    /// </summary>
    [ContextMenu("OpenWindowInQueue")]
    public virtual void OpenWindowInQueue()
    {
        UIMainController.Instance.OpenInQueue(this);
    }

    /// <summary>
    /// закрытие текущего окна согласно анимации
    /// </summary>
    public virtual void CloseWindow()
    {
        if (cannotBeClosed)
        {
            return;
        }
        if (UIMainController.Instance.animationController != null)
        {
            UIMainController.Instance.animationController.PlayCloseAnimation(this);
        }
        else
        {
            HideWindowImmediately();
        }

        // OnWindowClosed fires as soon as closing begins, possibly before the close animation
        // ends. It does not fire when cannotBeClosed blocks the close.
        EventHelper.SafeCall(OnWindowClosed);
    }

    /// <summary>
    /// попытаться закрыть по нажатии кнопки выхода
    /// </summary>
    public virtual void TryCloseWindowByEscapeButton()
    {
        // Only the first active panel in array order is closed per press. childPanels must not be
        // null, because FirstOrDefault would throw on it.
        var childPanelMustBeClosed = childPanels.FirstOrDefault(o => o.Panel != null && o.Panel.activeSelf);

        // Если нет открытых детей, то закрываем текущее окно
        if (childPanelMustBeClosed == null)
        {
	        // A UIMatch3FUEWindow is not closed by escape when fueInProgress is set and IsEnded is
	        // true. When this path returns early, escape subscribers are not notified.
	        if (Match3Engine.FUEController.fueInProgress && Match3Engine.FUEController.fueInProgress.IsEnded && this is UIMatch3FUEWindow)
	        {
		        return;
	        }
			CloseWindow();
        }
        else if (childPanelMustBeClosed != null && childPanelMustBeClosed.Panel != null && childPanelMustBeClosed.ParentObject != null)
        {
            // Иначе закрываем открытый дочерний элемент
            childPanelMustBeClosed.Panel.SetActive(false);
            childPanelMustBeClosed.ParentObject.SetActive(true);
        }

        // Subscribers are notified after either a window close or a panel close, and they receive
        // a null action.
        OnClickEscapeButton(null);
    }

    /// <summary>
    /// закрытие текущего окна без анимации
    /// </summary>
    public virtual void HideWindowImmediately()
    {
        if (UIMainController.Instance.animationController != null)
        {
            UIMainController.Instance.animationController.HideImmediately(this);	
        }
        SwitchState(WindowState.Closed);
        gameObject.SetActive(false);
    }
    /// <summary>
    /// текущее окно открыто
    /// </summary>
    public bool IsWindowCompletelyOpen()
    {
        return CurrentState == WindowState.Open;
    }

    /// <summary>
    /// текущее окно закрыто
    /// </summary>
    public bool IsWindowCompletelyClosed()
    {
        return CurrentState == WindowState.Closed;
    }
    

    /// <summary>
    /// можем визуально наблюдать окно
    /// </summary>
    public virtual bool IsWindowVisible()
    {
        // A window is still visible while its open animation plays, and it is not visible once its
        // close animation starts.
        return CurrentState == WindowState.OpenAnimation || CurrentState == WindowState.Open;
    }

    /// <summary>
    /// Добавляет дочернее окно
    /// </summary>
    /// <param name="prefab">префаб добавляемого окна</param>
    public UIBaseWindow AddChildWindow(UIBaseWindow prefab)
    {
        if (ContainerForChilds != null)
        {
            var child = UIMainController.Instance.LoadWindowByPrefab(prefab, false);
            child.transform.SetParent(ContainerForChilds, false);

            // Dictionary.Add throws if a child with the same nameId is already registered, so each
            // window added here needs a nameId unique among this window's children.
            _childWindows.Add(child.nameId, child);
            child.ParentWindow = this;

            if (child.orderInParent >= 0)
            {
                // Sibling indices count every child, including those with orderInParent below
                // zero, so a skipped child still uses up a slot. Example: children ordered (-1, 0,
                // 2) put the order-0 window at index 1 and the order-2 window at index 2, and the
                // unordered one keeps its place.
                var orderedWindows = _childWindows.Values.OrderBy(x => x.orderInParent);
                var siblingIndex = 0;
                foreach (var childWindow in orderedWindows)
                {
                    if (childWindow.orderInParent >= 0)
                    {
                        childWindow.GetComponent<RectTransform>().SetSiblingIndex(siblingIndex);
                    }

                    siblingIndex++;
                }
            }
            
            return child;
        }

        if (ResourceManager.GetGeneralSettings().DebugMode2)
        {
            Debug.LogError("[UIBaseWindow.AddChildWindow] ContainerForChilds == null");
        }

        return null;
    }

    public T AddChildWindow<T>(T window, string rootId, Sibling sibling = Sibling.SetAsLastSibling, bool active = true) where T : UIBaseWindow
    {
       
         var root = AdditionalRoots.Find(x => x.name == rootId);
         return AddChildWindow(window, root, sibling, active);
         
    }
    public T AddChildWindow<T>(T window, RectTransform root, Sibling sibling = Sibling.SetAsLastSibling, bool active = true) where T : UIBaseWindow
    {
        // With no matching root, nothing is created and the method returns null. The string
        // overload gets here when no AdditionalRoots entry has the given name.
        if (root == null) return null;
        // If a window with this nameId is already registered and GetWindow returns it as T, the
        // existing instance is returned and no clone is created. If the lookup returns null, a new
        // clone is made even though HasWindow reported a match.
        if (UIMainController.Instance.HasWindow(window.nameId))
        {
	        var windowToReturn  = UIMainController.Instance.GetWindow<T>(window.nameId);
	        if (windowToReturn != null)
	        {
				return windowToReturn; //Окно уже существует
	        }
        }
        
        T windowToReturn1 = this.InstantiateClone(window, root, sibling, active);
        windowToReturn1.ParentWindow = this;
        _childPopups.Add(windowToReturn1);
        UIMainController.Instance.AddWindow(windowToReturn1);
        return windowToReturn1;
    }

    /// <summary>
    /// удаление окна
    /// </summary>
    /// <param name="childWindow">окно</param>
    public void RemoveChildWindow(UIBaseWindow childWindow)
    {
        if (childWindow)
        {
            // The window is removed from the list and unregistered, but it is not destroyed here.
            _childPopups.Remove(childWindow);
            UIMainController.Instance.RemoveWindow(childWindow);
        }
    }

    /// <summary>
    /// Добавляет дочернее попап
    /// </summary>
    /// <param name="prefab">префаб добавляемого окна</param>
    public UIBaseWindow AddChildPopup(UIBaseWindow prefab)
    {
        if (ContainerForPopups != null)
        {
            var child = UIMainController.Instance.LoadWindowByPrefab(prefab, false);
            child.transform.SetParent(ContainerForPopups, false);
            _childPopups.Add(child);

            if (child.orderInParent >= 0)
            {
                // The same ordering is applied to popups. Any popup whose orderInParent is
                // negative is never moved, but it still occupies an index in the count.
                var orderedWindows = _childPopups.OrderBy(x => x.orderInParent);
                var siblingIndex = 0;
                foreach (var childWindow in orderedWindows)
                {
                    if (childWindow.orderInParent >= 0)
                    {
                        childWindow.GetComponent<RectTransform>().SetSiblingIndex(siblingIndex);
                    }
                    
                    siblingIndex++;
                }
            }
            
            return child;
        }

        if (ResourceManager.GetGeneralSettings().DebugMode2)
        {
            Debug.LogError("[UIBaseWindow.AddChildPopup] ContainerForPopups == null");
        }

        return null;
    }

    /// <summary>
    /// используется в шаблонных методах 
    /// </summary>
    public void DestroyWindow()
    {
        // Children are unregistered from the main controller before this object is destroyed, so
        // the controller keeps no references to destroyed windows.
        foreach (var win in _childWindows.Values)
        {
            UIMainController.Instance.RemoveWindow(win);
        }
        foreach (var win in _childPopups)
        {
            UIMainController.Instance.RemoveWindow(win);
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// смена состояния окна
    /// </summary>
    /// <param name="state">текущее состояние</param>
    public void SwitchState(WindowState state)
    {
        CurrentWindowState = state;
        // A window is removed from the queue only on the transition to Closed while its GameObject
        // is still active. HideWindowImmediately therefore switches state before deactivating the
        // object, and reversing that order would leave the window in the queue.
        if (!IsPreventWindowEscapeEnabled && CurrentState == WindowState.Closed && gameObject.activeSelf)
        {
	        UIMainController.Instance.RemoveWindowFromQueue(this);
        }
    }

    public void PreventWindowEscape(bool value)
    {
	    _preventWindowEscape = value;
    }
    
    public void BringToTheForeground()
    {
        transform.SetAsLastSibling();
    }

    /// <summary>
    /// получение событий интерфейса
    /// </summary>
    /// <param name="args">события для отправки</param>
    public virtual void ReceiveUIEvents(UIEventsArgs args)
    {
    }

    /// <summary>
    /// обновление состояния окна в зависимости от выбранного параметра
    /// </summary>
    /// <param name="forseDisable">требуется ли отключить окно</param>
    public virtual void RefreshState(bool forseDisable)
    {
    }

    public virtual void SetActiveBlockRayCast(bool active)
    {
        if (blockRayCast)
        {
            blockRayCast.SetActive(active);
        }
    }


    #region PrivateMethods

    /// <summary>
    /// Создание окна
    /// </summary>
    protected virtual void CreateWindow()
    {
        // Children are preloaded before the window opens or hides, so they are registered by the
        // time OpenWindow or HideWindowImmediately runs.
        PreloadChilds();
        // The serialized CurrentState decides the initial visibility. A window saved as Open is
        // opened and queued on Awake, and any other state is hidden immediately.
        bool hasOpenStart = CurrentState == WindowState.Open;

        if (hasOpenStart)
            OpenWindow();
        else
            HideWindowImmediately();
    }
    /// <summary>
    /// вызывает подписчиков на нажатие кнопки выхода
    /// </summary>
    protected void OnClickEscapeButton(Action action)
    {
        EventHelper.SafeCall(OnTryCloseWindowByEscapeButton, action);
    }

    /// <summary>
    /// Предзагрузка окон
    /// </summary>
    private void PreloadChilds()
    {
        if (ContainerForChilds != null)
        {
            // Preloaded prefabs are parented into the container first, and the loop below then
            // registers them together with any children already placed there. windowsToPreload
            // must not be null when ContainerForChilds is set.
            foreach (var win in windowsToPreload)
            {
                var child = UIMainController.Instance.LoadWindowByPrefab(win, false);
                child.transform.SetParent(ContainerForChilds, false);
            }
            
            var childCount = (ContainerForChilds).gameObject.transform.childCount;
            for (var i = 0; i < childCount; i++)
            {
                var childTransform = ContainerForChilds.gameObject.transform.GetChild(i);

                var childWindow = childTransform.GetComponent<UIBaseWindow>();
                if (childWindow != null)
                {
                    // If a nameId appears twice, the first child keeps the dictionary entry, but
                    // the duplicate still gets this window as its ParentWindow.
                    if (_childWindows.ContainsKey(childWindow.nameId))
                    {
                        if (ResourceManager.GetGeneralSettings().DebugMode2)
                        {
                            Debug.LogError("childWindow already exsist: " + childWindow.nameId + " is equal: " + (_childWindows[childWindow.nameId] == childWindow));
                        }
                    }
                    else
                    {
                        _childWindows.Add(childWindow.nameId, childWindow);
                    }
                    
                    childWindow.ParentWindow = this;
                }
            }
        }

        if (ContainerForPopups != null)
        {
            // popupsToPreload must not be null when ContainerForPopups is set.
            foreach (var win in popupsToPreload)
            {
                AddChildPopup(win);
            }
        }
    }

    #endregion

}
