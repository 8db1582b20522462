/*
 * Implements a sky lantern blocker that takes several hits before it can be collected. The
 * HitPoints setter clamps the value, swaps the state sprite and plays hit feedback whenever the
 * value drops. The chip with id 206 takes damage through the chip's destroy predicate; the other
 * ids take damage only when a neighbouring chip of a matching id is matched. A lock flag allows
 * one animated hit per move and is released by session events for completed moves, move-count
 * changes and booster use. Once hit points reach 0, the destroy coroutine collects the lantern or
 * plays its crush animation.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine
{
	public class SkyLanterns : ChipBehaviour
	{
		[SerializeField] Sprite[] _stateSprites;
		[SerializeField] SpriteRenderer _stateRenderer;
		[SerializeField] TweenSet _hitAnimSet;
		[SerializeField] ParticleSystem _hitPS;
		[SerializeField] Animator _animator;
		Chip _chip;
		public int _hitPoints;
		bool _lockDamage;
		public int EffectIndedx;

		/// <summary>
		/// The setter plays PlayHit only when the new clamped value is lower, so resetting to a
		/// higher value stays silent.
		/// </summary>
		int HitPoints
		{
			get { return _hitPoints; }
			set
			{
				var deltaPoints = _hitPoints;
				_hitPoints = Mathf.Clamp(value, 0, _stateSprites.Length);
				
                var index = _hitPoints;
				if (index < 0) index = 0;
				_stateRenderer.sprite = _stateSprites[index];
                
                if (_hitPoints < deltaPoints)
					PlayHit();
			}
		}

		void Awake()
		{
			_chip = GetComponent<Chip>();

			// Starts one below the sprite count; with 3 sprites the lantern starts at 2, shows
			// sprites[2], and reaches 0 after two hits.
			_hitPoints = _stateSprites.Length - 1;
			_stateRenderer.sprite = _stateSprites[_hitPoints];

			_chip.chipType = "SkyLanterns";

			_chip.lockMatch = true;
			_chip.lockReplace = true;
			_chip.isSkyLanterns = true;
			
			// Only id 206 is damaged by direct destroy requests; every other id relies on matches
			// next to it.
			if (_chip.id == 206) // -- ignore default destroy
				_chip.DestroyPredicate += ChipDestroyPredicate;
			else // fron id color chips
				_chip.MatchNearPredicate += MatchNearPredicate;

			_chip.DestroyChipAction += () => StartCoroutine(DestroyChipFunction());

			// These static events are unsubscribed in OnDestroy, so no event keeps calling a
			// destroyed lantern.
			SessionAssistant.OnCompletedMove += EnableDamage;
			SessionAssistant.OnMovesCountWasChanged += EnableDamage;
			SessionAssistant.OnBoosterUsed += EnableDamage;
		}
		
		bool MatchNearPredicate(Chip near)
		{
			// A lantern with id 203 reacts to a neighbour with id 3 or 203; any other neighbour
			// leaves hit points unchanged.
			if (_chip.id % 200 == near.id || _chip.id == near.id)
			{
				if (!_lockDamage)
				{
					_lockDamage = true;
					HitPoints -= 1;
					_animator.SetTrigger("OnClick");
				}
			}

            // Returning true once hit points reach 0 lets the match proceed to destroy the
            // lantern.
            return HitPoints == 0;
        }
		
		bool ChipDestroyPredicate()
		{
			if (!_lockDamage)
			{
				_lockDamage = true;
				HitPoints -= 1;
				_animator.SetTrigger("OnClick");
			}
			else
			{
				HitPoints -= 1;
			}

            return HitPoints == 0;
        }

        void EnableDamage()
        {
	        _lockDamage = false;
        }
        
        void OnDestroy()
        {
            matching = false;
            // Lanterns are tracked in per-id lists, so removal uses this chip's id as the key.
            FieldAssistant.main.allSkyLanterns[_chip.id].Remove(this);

            SessionAssistant.OnCompletedMove -= EnableDamage;
            SessionAssistant.OnMovesCountWasChanged -= EnableDamage;
            SessionAssistant.OnBoosterUsed -= EnableDamage;
        }

        public override Chip GetChip()
		{
			return _chip;
		}

		public override void OnPoolEnter()
		{
			base.OnPoolEnter();

			matching = false;
			_chip.animController.Stop();
            FieldAssistant.main.allSkyLanterns[_chip.id].Remove(this);
		}

		public override void OnPoolExit()
		{
			base.OnPoolExit();

			_chip.animController.Play("FadeInAnim");
			// Goes through the setter, so the sprite is reset and no hit effect plays, because the
			// value rises.
			HitPoints = _stateSprites.Length - 1;
			
			_chip.friable = true;
			_chip.lockMatch = true;
			_chip.lockReplace = true;
			
			FieldAssistant.main.allSkyLanterns[_chip.id].Add(this);
		}

		IEnumerator DestroyChipFunction()
		{
			if (_chip.lockDestroy)
			{
				_chip.destroing = false;
				yield break;
			}

			matching = true;

			var cLogic = SessionAssistant.logic;
			var crushData = new CollectItemData
			{
				id = _chip.id, item = transform,
				bornPos = transform.position, upScale = 0.7f,
				concreteSpriteRenderer = concreteSpriteRenderer,
				customTweenSet = _hitAnimSet
			};
			
			// When collected, the lantern is detached and hidden, the hit tween runs, and then the
			// object is destroyed rather than pooled; otherwise the crush animation path runs.
			if (cLogic.Collect(crushData))
			{
				matching = false;

				_chip.ParentRemove();
				_chip.chipView.SetActive(false);

				yield return new WaitForSeconds(_hitAnimSet.Duration);
				
				Destroy(gameObject);
				AudioAssistant.Shot("AcornCrush", 0.5f);
				yield break;
			}

			AudioAssistant.Shot("AcornCrush", 0.5f);
			yield return StartCoroutine(DestroyChipNowRoutine());
		}

		IEnumerator DestroyChipNowRoutine()
		{
			_chip.animController.Play("DestroyAnim");

			yield return new WaitForSeconds(0.1f);
			matching = false;
			_chip.ParentRemove();

			var wait_anim = new WaitWhile(() => _chip.animController.isPlaying);
			yield return wait_anim;

			Despawn();
		}

		void PlayHit()
		{
			_hitAnimSet.Apply(_stateRenderer.transform, new TweenSet.Args { SpriteRenderer = _stateRenderer });
			
			_hitPS.Play();
		}
	}
}
