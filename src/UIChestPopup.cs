/*
 * Shows a chest event as a row of animated chests, one per part whose chest is available, and runs
 * the sequence of getting one chest's reward. Clicking a chest that can reward moves it to a
 * showcase root and flies it there, then opens it after openOffset. Opening loads the part's
 * reward and starts the send, send completion spends the reward, and closing puts the chest back
 * and closes the window. When the open animation starts, auto-reward mode shows only the first
 * rewardable chest, with its special skin, and clicks it. Otherwise every chest is shown with its
 * default skin and cached offset. UpdateElements refreshes buttons and progress and builds chests
 * that became available later.
 */
using System.Collections.Generic;
using UnityEngine;
using Chests;
using DG.Tweening;
using UnityEngine.Assertions;

public class UIChestPopup : UISpecialEventPopup {

    [SerializeField]
    protected CanvasGroup m_WindowBase;
    
    private bool isInit;
    protected ChestEventItem m_ChestItem;
    [SerializeField]
    protected ChestMask m_Back;

    [SerializeField]
    protected RectTransform m_ChestsRoot;
    [SerializeField]
    protected RectTransform m_ShowChestsRoot;
    [SerializeField]
    protected RectTransform m_ChestsProductsRoot;

    /// <summary>
    /// m_UIItems and m_UIItemPartIndexes are parallel lists. Entry k in both describes the same
    /// chest, and the index list holds its part index, because parts without a chest are skipped.
    /// For example, if part 0 is unavailable and part 1 is available, m_UIItems[0] belongs to part
    /// 1.
    /// </summary>
    protected List<UISendingChest> m_UIItems = new List<UISendingChest>();
    private List<int> m_UIItemPartIndexes = new List<int>();

    /// <summary>
    /// Indexed by part index and sized to the part count at first init. It keeps each prefab's
    /// animOffset so it can be restored after auto-open mode sets it to 0.5.
    /// </summary>
    private float[] cachedAnimOffset;
    private float openOffset = 1.5f;

    /// <summary>
    /// Sibling index and scale of the chest currently in the showcase. There is only one slot, so
    /// OnClose restores the chest clicked most recently.
    /// </summary>
    private int cachedSiblingIndex;
    private Vector3 cachedScale = Vector3.zero;

    public bool isShouldShowTooltip = false;
    
    private bool isOpenFromChest = false;

    [SerializeField]
    private bool isAutoGetReward = false;
    
    /// <summary>
    /// Chests are built only on the first call. Parts that become available later are added by
    /// UpdateElements.
    /// </summary>
    public override void InitElements()
    {
        base.InitElements();

        m_ChestItem = (ChestEventItem) m_SpecialEvent;

        if (isInit == false)
        {
            List<ChestPart> parts = m_ChestItem.GetParts<ChestPart>();
            
            cachedAnimOffset = new float[parts.Count];

            for (int i = 0; i < parts.Count; i++)
            {
                CreateChest(parts[i], i);
            }

            isInit = true;
        }
    }

    protected void CreateChest(ChestPart part, int i, bool active = false)
    {
        if (part.IsChestAvailable)
        {
            UIAnimatedSendingChest chest = InstantiateClone(part.GetChest(), m_ChestsRoot, Sibling.SetAsLastSibling, active) as UIAnimatedSendingChest;
            chest.ProductsRoot = m_ChestsProductsRoot;
            
            // The lambdas capture `part`, so each handler knows which part its chest belongs to.
            chest.OnOpen += (chest) => OnOpen(chest, part);
            chest.OnClose += (chest) => OnClose(chest, part);
            chest.OnSendComplete += (chest) => OnSendComplete(chest, part);
            chest.OnClick += (chest) => OnClick(chest, part);
            chest.OnProductsShown += OnProductsShown;

            cachedAnimOffset[i] = chest.animOffset;
            
            m_UIItems.Add(chest);
            m_UIItemPartIndexes.Add(i);
        }
    }

    /// <summary>
    /// Runs when the open animation finishes: it loads the part's reward into the chest and starts
    /// sending it.
    /// </summary>
    protected void OnOpen(UIChest chest, ChestPart part)
    {
        UIAnimatedSendingChest animatedChest = chest as UIAnimatedSendingChest;
        
        animatedChest.Init(part.GetReward());
        animatedChest.SendRewards();
    }

    /// <summary>
    /// Undoes what OnClick did: it restores sorting, the parent, the sibling index and the scale,
    /// clears the back click, and hides the window base before closing.
    /// </summary>
    protected void OnClose(UIChest chest, ChestPart part)
    {
        m_Back.OverrideSorting = false;
        
        UIAnimatedSendingChest animatedChest = chest as UIAnimatedSendingChest;
        
        animatedChest.OverrideSorting = false;
        animatedChest.Interactable = true;

        animatedChest.transform.parent = m_ChestsRoot;
        animatedChest.transform.SetSiblingIndex(cachedSiblingIndex);
        animatedChest.transform.localScale = cachedScale;

        animatedChest.IsOpenButtonOn = true;
        m_Back.ResetClickCallback();

        m_WindowBase.gameObject.SetActive(false);
        
        CloseWindow();
    }

    protected void OnProductsShown(UIChest chest)
    {
        m_Back.IsTextEnabled = true;
    }
    
    /// <summary>
    /// The reward is spent only while the part still reports it can be claimed.
    /// </summary>
    protected void OnSendComplete(UIChest chest, ChestPart part)
    {
        UIAnimatedSendingChest animatedChest = chest as UIAnimatedSendingChest;
        
        if (part.CanGetReward)
        {
            part.UseReward();
        }
    }
    
    /// <summary>
    /// Only a part that can reward is shown and opened; otherwise nothing happens beyond a log when
    /// tooltips are requested.
    /// </summary>
    protected void OnClick(UIChest chest, ChestPart part)
    {
        UIAnimatedSendingChest animatedChest = chest as UIAnimatedSendingChest;
        
        if (part.CanGetReward)
        {
            m_Back.OverrideSorting = true;
            m_Back.mainTarget = animatedChest.transform;
            
            cachedSiblingIndex = animatedChest.transform.GetSiblingIndex();
            cachedScale = animatedChest.transform.localScale;

            animatedChest.transform.parent = m_ShowChestsRoot;
            animatedChest.OverrideSorting = true;
            animatedChest.IsOpenButtonOn = false;
            animatedChest.progressBar.gameObject.SetActive(false);

            // The flight fades m_WindowBase through its canvas group while the chest moves to the
            // showcase root.
            Tween fly = animatedChest.productFlyHelper.Play(animatedChest.transform,
                animatedChest.transform.position, m_ShowChestsRoot.position, "ShowChest",
                canvasGroupTarget: m_WindowBase);

            // Once the chest arrives, a click on the back sets the chest's force flag to cut its
            // display wait short, and Open is called 1.5 s later.
            fly.OnComplete(() =>
            {
                m_Back.SetClickCallback(() =>
                {
                    animatedChest.isForceCompleteSend = true;
                });

                m_Back.IsTextEnabled = false;
                animatedChest.Interactable = false;

                InvokeHelper.Invoke(animatedChest.Open, openOffset);
            });

            // In auto-open mode the flight is completed at once, so the completion callback runs
            // right away.
            if (isOpenFromChest)
            {
	            fly.Complete();
            }
        }
        else
        {
            if (isShouldShowTooltip)
            {
                Debug.Log("Not implemented");
            }
        }
    }
    
    public override void UpdateElements()
    {
        base.UpdateElements();
        
        // Skipped in auto-open mode, where only one chest is shown.
        if (!isOpenFromChest)
        {
	        List<ChestPart> parts = m_ChestItem.GetParts<ChestPart>();
            
	        for (int i = 0; i < parts.Count; i++)
	        {
		        ChestPart part = parts[i];
		        
		        if (part.IsChestAvailable)
		        {
			        // Creates a chest that became available later.
			        int itemIndex = m_UIItemPartIndexes.IndexOf(i);
			        if (itemIndex == -1)
			        {
				        CreateChest(part, i, true);
				        // CreateChest appends to the list, so the new chest is the last item.
				        itemIndex = m_UIItems.Count - 1;
			        }
			        
			        UISendingChest chest = m_UIItems[itemIndex];

			        // The open button appears only when the reward is ready and the chest uses a
			        // button. Otherwise the progress bar shows the current progress against the
			        // part's step, with no animation.
			        if (part.CanGetReward && chest.useButton)
			        {
				        chest.IsOpenButtonOn = true;
				        chest.progressBar.gameObject.SetActive(false);
			        }
			        else
			        {
				        chest.IsOpenButtonOn = false;
				        chest.progressBar.gameObject.SetActive(true);
				        chest.progressBar.SetData((float)part.match3Data.step, part.CurrentProgress, part.CurrentProgress, false);
			        }

			        // The first part in auto-reward mode that can reward is clicked, and the loop
			        // stops, so parts after it are not refreshed in this pass.
			        if (part.autoChestRewardMode && part.CanGetReward)
			        {
				        chest.Click();
				        break;
			        }
		        }
	        }
        }
    }

    public override void OpenWindow()
    {
	    // Subscribed on open and removed in CloseWindow, so repeated opens do not stack handlers.
	    OnCurrentWindowState += OnOpenWindow;
	    
	    base.OpenWindow();
    }

    public override void CloseWindow()
    {
	    OnCurrentWindowState -= OnOpenWindow;
	    
	    base.CloseWindow();
    }

    private void OnOpenWindow(UIBaseWindow.WindowState state)
    {
	    if (state == UIBaseWindow.WindowState.OpenAnimation)
	    {
		    List<ChestPart> parts = m_ChestItem.GetParts<ChestPart>();
		    
		    // Finds the first part that can give a reward; -1 means there is none.
		    int chestToOpenIndex = parts.FindIndex(x => x.CanGetReward);

		    if (chestToOpenIndex != -1 && isAutoGetReward)
		    {
		        m_WindowBase.gameObject.SetActive(false);
		        m_Back.gameObject.SetActive(true);
		        
				isOpenFromChest = true;
				for (int i = 0; i < m_UIItems.Count; i++)
				{
					UIAnimatedSendingChest chest = m_UIItems[i] as UIAnimatedSendingChest;
					
					// Compares part indexes, not list positions, so only the chest of the chosen
					// part stays active.
					if (m_UIItemPartIndexes[i] != chestToOpenIndex)
					{
						chest.gameObject.SetActive(false);
						continue;
					}

					chest.animOffset = .5f;
					chest.skeletonGraphic.initialSkinName = chest.specialSkinName;
					// Changing initialSkinName takes effect only after the skeleton is initialized
					// again.
					chest.skeletonGraphic.Initialize(true);
					
					chest.gameObject.SetActive(true);
						
					chest.Click();
				}
		    }
		    else
		    {
				isOpenFromChest = false;
				m_WindowBase.gameObject.SetActive(true);
				for (int i = 0; i < m_UIItems.Count; i++)
				{
					UIAnimatedSendingChest chest = m_UIItems[i] as UIAnimatedSendingChest;

					// Restores the offset cached for this chest's part, undoing the 0.5 used in
					// auto-open mode.
					chest.animOffset = cachedAnimOffset[m_UIItemPartIndexes[i]];
					if ( chest.skeletonGraphic.initialSkinName 
					     != chest.defaultSkinName )
					{
						chest.skeletonGraphic.initialSkinName = chest.defaultSkinName;
						
						chest.skeletonGraphic.Initialize(true);
					}
					chest.gameObject.SetActive(true);
				}
		    }
	    }
    }

    /// <summary>
    /// Starting a level also triggers the match-3 start action on the game UI window.
    /// </summary>
    public override void OnStartLevel()
    {
	    base.OnStartLevel();
	    UIGameWindow mainWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
	    mainWindow.OnStartMatch3ButtonClick();
    }
}
