/*
 * Base chest that sends its products with DOTween. Each product's UI spawns small at the spawn
 * point, grows while flying to a placement, and then flies to its target on the game UI. All
 * product sequences are joined into one sequence, so they run in parallel. Starting that sequence
 * raises OnSendStart, and completing it raises OnSendComplete and closes the chest.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;

public class UISendingChest : UIChest
{
	[SerializeField]
	protected List<RectTransform> m_Placements = new List<RectTransform>();
	
	[SerializeField]
	protected RectTransform m_TooltipPosition;
	[SerializeField]
	protected RectTransform m_ProductsRoot;
	[SerializeField]
	protected RectTransform m_SpawnPosition;

	public float startMoveDuration = 0.3f;
	public float endMoveDuration = 1f;

	/// <summary>
	/// Subclasses may replace this sequence with their own.
	/// </summary>
	protected Sequence sequence;

	public event Action<UIChest> OnSendStart;
	public event Action<UIChest> OnSendComplete;
	
	public RectTransform TooltipPosition
	{
		get { return m_TooltipPosition; }
	}
	public RectTransform ProductsRoot
	{
		get { return m_ProductsRoot; }
		set { m_ProductsRoot = value; }
	}

	public RectTransform SpawnPosition
	{
		get { return m_SpawnPosition; }
	}

	public List<RectTransform> Placements
	{ 
		get { return m_Placements; } 
	}
	
	public virtual void StartSend()
	{
		OnSendStart.SafeCall(this);
	}

	public virtual void CompleteSend()
	{
		OnSendComplete.SafeCall(this);
	}
	
	public virtual void SendRewards()
	{
		sequence = DOTween.Sequence();
		for (int i = 0; i < m_Products.Count; i++)
		{
			Products.Product product = m_Products[i];
			UIBaseProduct uiProduct = InstantiateClone(product.Source.GetUI(), m_ProductsRoot,
				Sibling.SetAsLastSibling);
			uiProduct.transform.position = m_SpawnPosition.position;
			uiProduct.transform.localScale = Vector3.one * 0.1f;
			
			m_UIProducts.Add(uiProduct);
			uiProduct.Origin = product;
			
			// Products beyond the placement count reuse a random placement. The int overload of
			// Random.Range excludes its maximum, so with 3 placements an extra product gets index
			// 0 or 1.
			RectTransform placement = i < m_Placements.Count ? m_Placements[i] : m_Placements[UnityEngine.Random.Range(0, m_Placements.Count - 1)];
			
			Tween inSequence = uiProduct.gameObject.FlyToPoint(m_SpawnPosition.gameObject, placement.gameObject, startMoveDuration);
			Tween scale = uiProduct.transform.DOScale(Vector3.one, startMoveDuration);

			// The flight in and the scale-up run together, and the flight out to the game UI is
			// appended after them.
			Sequence productSequence = DOTween.Sequence();
			
			productSequence.Join(inSequence);
			productSequence.Join(scale);
			
			Tween outSequence = uiProduct.gameObject.FlyToPoint(placement.gameObject,
				GameObjectExtensions.GetItemOnGameUIByProductSource(product.Source), endMoveDuration);

			productSequence.Append(outSequence);
			
			// Each product's UI is destroyed when its own sequence ends.
			productSequence.OnComplete(()=>Destroy(uiProduct.gameObject));

			sequence.Join(productSequence);
		}

		sequence.OnPlay(() =>
		{
			StartSend();
		});
		sequence.OnComplete(() =>
		{
			CompleteSend();
			Close();
		});
		
		sequence.Play();
	}

	/// <summary>
	/// Returns null if the list is null; otherwise any index from 0 to Count-1 can be chosen.
	/// </summary>
	public RectTransform GetRandomPlacement()
	{
		if (m_Placements == null) return null;

		return m_Placements[UnityEngine.Random.Range(0, m_Placements.Count)];
	}
}
