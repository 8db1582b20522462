/*
 * Moves the field camera between a hidden and a shown position with DOTween, tweening its
 * orthographic size at the same time, and gives static screen/world conversions through the
 * singleton instance. ShowField and HideField each build one sequence, keep it in a field while it
 * runs, and clear it in OnComplete, where IsFieldShown is also flipped. The Routine variants wrap
 * them so coroutines can wait for the tween. Update reads IsFieldShown to play the shine animation
 * every ShineDelay seconds while the field is shown. Init caches the camera that the tween and
 * zoom methods use directly, so it has to run before them.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

namespace Match3Engine
{
    public class FieldCamera : MonoSingleton<FieldCamera>
    {
        public UnityEngine.Animation ShineLine;
        
        public float SlotSize = 0.4f;
        /// <summary>
        /// Lowers the shown orthographic size for each unit of aspect ratio above 1; GetFieldSize
        /// applies it.
        /// </summary>
        public float AdaptiveDeltaFOV = 2.4f;
        public float MinFOV = 4.15f;
        public float MaxFOV = 6f;
        public float ShineDelay = 15f;

        public float Tween_ShowFieldDuration = 2f;
        public float Tween_HideFieldDuration = 2f;

        /// <summary>
        /// Each curve is passed to SetEase for its tween; the default EaseInOut goes from 0 to 1
        /// over normalized time.
        /// </summary>
        public AnimationCurve Tween_ShowFieldMove = AnimationCurve.EaseInOut(0f, 0f, 1f,1f);
        public AnimationCurve Tween_ShowFieldFOV = AnimationCurve.EaseInOut(0f,0f,1f,1f);

        public AnimationCurve Tween_HideFieldMove = AnimationCurve.EaseInOut(0f,0f,1f,1f);
        public AnimationCurve Tween_HideFieldFOV = AnimationCurve.EaseInOut(0f,0f,1f,1f);

        public Vector3 ShowPos = new Vector3(0f, 0f, -10f);
        /// <summary>
        /// Sits 10 units above ShowPos at the same depth; Init places the camera here at start.
        /// </summary>
        public Vector3 HidePos = new Vector3(0f, 10f, -10f);

        public float manualZoomFactor = 0.5f;


        Coroutine _hideRoutine, _showRoutine;
        Sequence _showSequence, _hideSequence;
        Camera _cam;

        /// <summary>
        /// Init replaces this with the camera's starting orthographic size, and HideField tweens
        /// back to it.
        /// </summary>
        float _defaultFOV = 2f;
        /// <summary>
        /// Set to the current time on every hidden frame as well, so the first shine comes
        /// ShineDelay seconds after the field becomes shown.
        /// </summary>
        float _lastShineTime;

        public static Vector3 ScreenToWorldPoint(Vector3 point)
        {
            return MonoSingleton<FieldCamera>.Instance.camera.ScreenToWorldPoint(point);
        }
        public static Vector3 WorldToScreenPoint(Vector3 point)
        {
            return MonoSingleton<FieldCamera>.Instance.camera.WorldToScreenPoint(point);
        }
        public static float GetFieldScaleScreen()
        {
            // World distance covered by one screen pixel, divided by 100.
            return (ScreenToWorldPoint(Vector2.right) - ScreenToWorldPoint(Vector2.zero)).magnitude / 100f;
        }
        public static float GetFieldScale()
        {
            // Screen distance covered by one world unit, divided by 100; if one unit spans 250
            // pixels, this returns 2.5.
            return (WorldToScreenPoint(Vector2.right) - WorldToScreenPoint(Vector2.zero)).magnitude / 100f;
        }
        public static void PrewarmField()
        {
            if(MonoSingleton<FieldCamera>.Instance && MonoSingleton<FieldCamera>.Instance.camera)
            {
                // Renders one frame from ShowPos into a small temporary texture, then puts back
                // the previous texture and position and releases the temporary one.
                RenderTexture t = RenderTexture.GetTemporary(32, 32);

                RenderTexture oldTexture = MonoSingleton<FieldCamera>.Instance.camera.activeTexture;
                Vector3 oldPos = MonoSingleton<FieldCamera>.Instance.camera.transform.position;

                Camera cam = MonoSingleton<FieldCamera>.Instance.camera;
                cam.targetTexture = t;
                cam.transform.position = MonoSingleton<FieldCamera>.Instance.ShowPos;
                cam.Render();

                cam.targetTexture = oldTexture;
                cam.transform.position = oldPos;

                RenderTexture.ReleaseTemporary(t);
            }
        }

        public Camera camera
        {
            get
            {
                if (_cam == null)
                {
                    _cam = GetComponent<Camera>();
                }
                return _cam;
            }
        }
        public bool IsFieldShown { get; private set; }
        protected override void Init()
        {
            transform.position = HidePos;

            _cam = GetComponent<Camera>();
            // Stored so HideField can return the camera to its starting size after a show.
            _defaultFOV = _cam.orthographicSize;
        }

        float GetFieldSize()
        {
            // A 16:9 landscape screen gives about 1.778, so 6 - 2.4 * 0.778 ≈ 4.13, which is below
            // MinFOV, so 4.15 is used. A square screen gives 6, and a 9:16 portrait screen gives
            // 7.05 because no upper limit is applied.
            float it = (float)Screen.width / Screen.height;

            float result = MaxFOV - AdaptiveDeltaFOV * (it - 1f);
            if (result < MinFOV) result = MinFOV;
            return result;
        }

        private void Update()
        {
            if (IsFieldShown)
            {
                if (Time.time - _lastShineTime > ShineDelay)
                {
                    Shine();
                    _lastShineTime = Time.time;
                }
            }
            else
            {
                _lastShineTime = Time.time;
            }   
        }

        public void Shine()
        {
            if (ShineLine)
            {
                // Skipping while it plays keeps repeated calls from restarting the animation.
                if (!ShineLine.isPlaying)
                {
                    ShineLine.Play();
                }
                    
            }
        }

        public void ShowField()
        {
            // A running hide is finished at once so the two tweens never fight; then it is ignored
            // if the field is already shown or a show tween is running.
            if (_hideSequence != null) _hideSequence.Complete();
            if (IsFieldShown || _showSequence != null) return;
            float deltaFOV = GetFieldSize();

            _showSequence = DOTween.Sequence();

            _showSequence.Append(transform.DOMove(ShowPos, Tween_ShowFieldDuration).SetEase(Tween_ShowFieldMove));
            // Join runs the size tween alongside the move, both over Tween_ShowFieldDuration, so
            // they end together.
            _showSequence.Join(_cam.DOOrthoSize(deltaFOV, Tween_ShowFieldDuration).SetEase(Tween_ShowFieldFOV));

            // IsFieldShown turns true only at the end of the tween, so a HideField during the show
            // first completes it; clearing the field lets the next HideField start.
            _showSequence.OnComplete(() =>
            {
                IsFieldShown = true;
                _showSequence = null;
            });
        }

        public void HideField()
        {
            // A running show is finished at once, mirroring ShowField, before the shown and
            // running checks.
            if (_showSequence != null) _showSequence.Complete();
            if (!IsFieldShown || _hideSequence != null) return;

            _hideSequence = DOTween.Sequence();

            _hideSequence.Append(transform.DOMove(HidePos, Tween_HideFieldDuration).SetEase(Tween_HideFieldMove));
            _hideSequence.Join(_cam.DOOrthoSize(_defaultFOV, Tween_HideFieldDuration).SetEase(Tween_HideFieldFOV));

            _hideSequence.OnComplete(() =>
            {
                IsFieldShown = false;
                _hideSequence = null;
            });
        }

        public IEnumerator ShowFieldRoutine()
        {
            ShowField();
            if (_showSequence != null)
            {
                // Waits the full sequence duration including loops, even when a show was already
                // in progress; nothing is awaited if ShowField returned early. WaitForSeconds uses
                // scaled time.
                yield return new WaitForSeconds(_showSequence.Duration(true));
            }
        }

        public IEnumerator HideFieldRoutine()
        {
            HideField();
            if (_hideSequence != null)
            {
                yield return new WaitForSeconds(_hideSequence.Duration(true));
            }
        }

        public void CamZoomIn()
        {
            // No bound is applied here, and the next show or hide tween overwrites the size.
            _cam.orthographicSize -= manualZoomFactor;
        }

        public void CamZoomOut()
        {
            _cam.orthographicSize += manualZoomFactor;
        }


    }
}
