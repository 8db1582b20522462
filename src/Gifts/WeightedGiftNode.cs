/*
 * Base for gift nodes with a serialized weight, exposed through IWeightObject, plus a tracking
 * hook.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Gifts
{
	public abstract class WeightedGiftNode : GiftNode, IWeightObject
	{
		[SerializeField]
		private float weight;

		public abstract void TrackGift();

		public virtual float Weight
		{
			get { return weight; }
		}
	}
}
