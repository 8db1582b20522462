/*
 * Gift variant that skips the start phase, waiting a single frame instead.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class UIDailyProduct : UIAnimatedProduct
{
    public override IEnumerator SendGiftStart()
    {
        yield return null;
    }
}
