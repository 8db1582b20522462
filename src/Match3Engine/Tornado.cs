using DG.Tweening;
using UnityEngine;

namespace Match3Engine
{
    public class Tornado : BombBase
    {
        /// <summary>
        /// A fraction between 0 and 1, limited in the Inspector; the default 0.2 stands for 20%.
        /// </summary>
        [Range(0, 1)] public float percent = .2f;
    }
}
