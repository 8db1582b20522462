/*
 * Plays an endless chain of randomly picked Spine animations on the SkeletonAnimation attached to
 * the same object. Awake may swap in a New Year skeleton data asset before anything plays. Start
 * then queues two random clips on track 0 and hooks the Complete event, so each finished entry
 * queues one more. The New Year list is used only while LevelLoadController reports the NewYear
 * event level and that list has entries; otherwise the regular list is used.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Utilities;
using Match3Engine;
using UnityEngine;
using Spine;

using Spine.Unity;
using Random = UnityEngine.Random;

namespace Assets.Scripts
{
	public class SkeletonAnimationRandomizer : MonoBehaviour
	{
		[SerializeField]
		private List<string> _animations;

		[SerializeField] 
		private List<string> _animationsNY;

		private SkeletonAnimation _skeleton;
		
		
		private void Awake()
		{			
			_skeleton = GetComponent<SkeletonAnimation>();

			if (LevelLoadController.Match2Type == Match2Type.Event && LevelLoadController.LevelKey == "NewYear")
			{
				// The skeleton data is swapped only when New Year clips exist and Data is
				// assigned; otherwise the asset set on the component stays.
				if (_animationsNY != null && _animationsNY.Count > 0 && Data != null)
				{
					_skeleton.skeletonDataAsset = Data;

					if (_skeleton.skeletonDataAsset != null)
					{
						// Cached atlas and skeleton data are cleared so the forced Initialize
						// below rebuilds from the newly assigned asset instead of reusing data
						// already loaded.
						foreach (var at in _skeleton.skeletonDataAsset.atlasAssets)
						{
							if (at != null)
							{
								at.Clear();
							}
						}
						_skeleton.skeletonDataAsset.Clear();
					}
					
					_skeleton.Initialize(true);
				}
			}
		}

		public SkeletonDataAsset Data;

		private void Start()
		{
			if (LevelLoadController.Match2Type == Match2Type.Event && LevelLoadController.LevelKey == "NewYear" && _animationsNY != null && _animationsNY.Count > 0)
			{
				// Subscribing before queuing means the first completion already adds a follow-up
				// clip, so track 0 keeps a next entry.
				_skeleton.AnimationState.Complete += StateOnComplete;

				// SetAnimation replaces whatever track 0 holds, and the added clip is queued to
				// follow it.
				_skeleton.AnimationState.SetAnimation(0, _animationsNY.GetRandom(), false);

				_skeleton.state.AddAnimation(0, _animationsNY.GetRandom(), false, 0);
			}
			else
			{
				_skeleton.AnimationState.Complete += StateOnComplete;

				_skeleton.AnimationState.SetAnimation(0, _animations.GetRandom(), false);

				_skeleton.state.AddAnimation(0, _animations.GetRandom(), false, 0);
			}
		}
		
		private void StateOnComplete(TrackEntry trackEntry)
		{
			if (LevelLoadController.Match2Type == Match2Type.Event && LevelLoadController.LevelKey == "NewYear" && _animationsNY != null && _animationsNY.Count > 0)
			{
				_skeleton.state.AddAnimation(0, _animationsNY.GetRandom(), false, 0);
			}
			else
			{
				_skeleton.state.AddAnimation(0, _animations.GetRandom(), false, 0);
			}
		}



		private void AddRandomAnimation()
		{
			if (LevelLoadController.Match2Type == Match2Type.Event && LevelLoadController.LevelKey == "NewYear" && _animationsNY != null && _animationsNY.Count > 0)
			{
				_skeleton.state.AddAnimation(0, _animationsNY.GetRandom(), false, 0);
			}
			else
			{
				_skeleton.state.AddAnimation(0, _animations.GetRandom(), false, 0);
			}
		}
	}
}
