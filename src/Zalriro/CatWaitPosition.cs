/*
 * Marks a wait point for cats and hands out one of its linked NextPositions at random as the next
 * place to walk to.
 */
using Velrono.Unity;

using UnityEngine;

/// -------------------------------------------------------------------------------
///
/// 猫の待機ポジション
///
/// -------------------------------------------------------------------------------
namespace Zalriro
{

    public class CatWaitPosition : MyMonoBehaviour
    {
        /// <summary>
        /// 次に移動する場所
        /// </summary>
        [SerializeField]
        private GameObject[] NextPositions = null;

        ///--------------------------------------------------------------------------------
        /// <summary>
        ///
        /// 次のオブジェクトをランダム取得
        ///
        /// </summary>
        ///--------------------------------------------------------------------------------
        public GameObject getNextMovePoint()
        {
            // The integer Random.Range excludes its upper bound, so the index runs from 0 to
            // Length-1. An empty array leaves no valid index.
            var rand = Random.Range(0, NextPositions.Length);
            return NextPositions[rand];
        }
    }
}
