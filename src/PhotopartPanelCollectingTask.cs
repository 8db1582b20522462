/*
 * Collecting task that flies the collected item itself to its panel slot position from a random
 * starting direction, destroys it, raises Collected and fires the completion event once. Unlike
 * the chip panel task it creates no copy and, when no slot exists, logs only in debug mode.
 */
using System.Collections;
using Match3Engine;
using UnityEngine;

public class PhotopartPanelCollectingTask : CollectingTask
{
    private int _collectedWithoutFly;
    private bool _completeEventInvoke;

    public PhotopartPanelCollectingTask(int target, int need) : base(target, need)
    {
        _collectedWithoutFly = Collected;
        _completeEventInvoke = false;
    }

    public override bool Complete => (Need <= _collectedWithoutFly);

    public override bool CompleteProcces => Need <= Collected;

    public override bool Main => true;

    protected override IEnumerator DoCollectAction(CollectItemData data)
    {
        var slotPos = HUDController.GetCollectPanelSlotPos(TargetId);
        
        if(slotPos != null)
        {
            _collectedWithoutFly++;
            
            var sr = data.item.GetComponent<SpriteRenderer>();
            // Adding 100 to the sorting order draws the item above its neighbours while it flies.
            sr.sortingOrder = sr.sortingOrder + 100;
            var flySpeed = Utils.Rotate2DVec(Vector3.down, Random.Range(0, 360));
            var animDuration = AnimationAssistant.main.CollectElemFlyTo(data.item.transform, slotPos.Value, flySpeed * 0.2f, 0.00001f, 1, 1.2f, data.upScale);
            
            AudioAssistant.ShotWithDelay("MatchFly", 0.4f);
            
            yield return new WaitForSeconds(animDuration + 0.1f);

            Object.Destroy(data.item.gameObject);

            Collected += 1;

            // Complete reads _collectedWithoutFly, which rises before the flight, so it turns true
            // before this event fires.
            if (Need <= Collected && !_completeEventInvoke)
            {
                _completeEventInvoke = !_completeEventInvoke;
                CompleteEventInvoke();
            }
        }
        else if(ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.LogFormat("Panel have not slot for chip {0}", TargetId);
        }
    }
}
