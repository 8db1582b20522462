/*
 * A day-completed reward popup that adds no behaviour to the multi-reward popup it extends.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class UIDayCompletedRewardPopup : UIMultiRewardPopup
{

}
