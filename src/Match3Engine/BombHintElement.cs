/*
 * Shows the hint sprite for a 1-based power-up type and fades the attached SpriteRenderer: type 2
 * shows sprites[1] and fades in over 0.35s, while 0 or a type above sprites.Length fades out over
 * 0.25s and keeps the old sprite.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;

namespace Match3Engine {
    public class BombHintElement : MonoBehaviour {
        private SpriteRenderer Sr;
        public Sprite[] sprites;
        private Tween _fadeTween;

        private void Awake() {
            Sr = GetComponent<SpriteRenderer>();
            Sr.sprite = null;
        }

        public void SetSpriteByPowerup(int exploidType) {
            if(Sr == null)
                return;
            
            if(exploidType <= 0 || exploidType > sprites.Length) {
                DoFade(0, 0.25f);
            }
            else {
                Sr.sprite = sprites[exploidType - 1];
                DoFade(1, 0.35f);
            }
        }

        private void DoFade(float to, float duration) {
            // Kills the running fade so only one tween drives alpha. OnKill then clears the field,
            // so a finished tween is not killed again.
            _fadeTween?.Kill();
            _fadeTween = Sr.DOFade(to, duration);
            _fadeTween.OnKill(() => _fadeTween = null);
        }
    }
}
