/*
 * Rotates one axis of ObjectToRotate when the first Player-tagged collider enters and rotates it
 * back when the last one leaves, playing an optional sound each time. Each rotation is a coroutine
 * that waits a direction-specific delay and then steps the angle by DeltaDegree once per frame
 * toward the target. Enter turns in the Clockwise direction to DegreeOnEnter, and exit turns the
 * other way to DegreeOnExit.
 */
using System.Collections;

using UnityEngine;

using CharacterSystem;

public class OnTriggerControll : TriggeredObject
{
	public GameObject ObjectToRotate;
	public string Coordinate;
	public float DegreeOnEnter;
	public float DegreeOnExit;
	public bool Clockwise;
	public float DeltaDegree;

	public string AudioName;

    public float ClockwiseDelay = 0.5f;
    public float CntrClockwiseDelay = 0.5f;

    private bool _isOpened;
    /// <summary>
    /// Counts Player colliders inside, so overlapping ones trigger the opening once and the closing
    /// only when the count returns to zero.
    /// </summary>
    private int _insideCount;
    
    protected override void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if ((++_insideCount) == 1)
            {
                PlayAudio();
                Rotate(DegreeOnEnter, Clockwise);
                _isOpened = true;
            }
        }
    }
    protected override void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if ((--_insideCount) == 0)
            {
                PlayAudio();
                Rotate(DegreeOnExit, !Clockwise);
                _isOpened = false;
            }
        }
    }

    private void PlayAudio()
    {
        // An empty AudioName, or no AudioManager instance, plays nothing.
        if (!AudioName.Equals(string.Empty) && MonoSingleton<AudioManager>.HasInstance)
        {
            MonoSingleton<AudioManager>.Instance.PlayACSound("QuestAudioContainer", AudioName);
        }
    }

    private void Rotate(float degree, bool clockwise)
    {
        StartCoroutine(Rotation(degree, clockwise));
    }

    private IEnumerator Rotation(float degree, bool clockwise)
    {
        // The start angle is read before the delay, from localEulerAngles, which reports values
        // from 0 to 360.
        var startDegree = GetStartDegree();
        var endDegree   = degree;
        
        yield return new WaitForSeconds(!clockwise ? CntrClockwiseDelay : ClockwiseDelay );
        if (clockwise)
        {
            // The predicate runs once per frame, applying the current angle and then stepping.
            // E.g. start 0, target 90 and DeltaDegree 25 apply 0, 25, 50 and 75, then stop when
            // the step reaches 100, so the object can stop short of the target.
            yield return new WaitUntil(() =>
            {
                ObjectToRotate.transform.localEulerAngles = GetVector(startDegree);
                startDegree += DeltaDegree;
                return startDegree > degree;
            });
        }
        else
        {
            yield return new WaitUntil(() =>
            {
                ObjectToRotate.transform.localEulerAngles = GetVector(startDegree);
                startDegree -= DeltaDegree;
                return startDegree < degree;
            });
        }
    }
    
    private Vector3 GetVector(float startDegree)
    {
        // Only the chosen axis changes; any other Coordinate value gives the zero vector here and
        // a start of 0.
        if (Coordinate == "X")
            return new Vector3(startDegree, ObjectToRotate.transform.localEulerAngles.y, ObjectToRotate.transform.localEulerAngles.z);
        if (Coordinate == "Y")
            return new Vector3(ObjectToRotate.transform.localEulerAngles.x, startDegree, ObjectToRotate.transform.localEulerAngles.z);
        if (Coordinate == "Z")
            return new Vector3(ObjectToRotate.transform.localEulerAngles.x, ObjectToRotate.transform.localEulerAngles.y, startDegree);
        return Vector3.zero;
    }
    private float GetStartDegree()
    {
        if (Coordinate == "X")
            return ObjectToRotate.transform.localEulerAngles.x;
        if (Coordinate == "Y")
            return ObjectToRotate.transform.localEulerAngles.y;
        if (Coordinate == "Z")
            return ObjectToRotate.transform.localEulerAngles.z;
        return 0f;
    }
}
