/*
 * Sets process-wide options on Awake: frame rate from FPS (60 unless changed in the Inspector),
 * Velrono.Random reset with the tick count, screen sleep disabled and Unity's default logger
 * turned off.
 */
using UnityEngine;
using System;
using System.Diagnostics;

using Object = UnityEngine.Object;


namespace Zalriro
{
    public class ApplicationInitializer : Velrono.Unity.MyMonoBehaviour {

        [SerializeField]
        public int FPS = 60;


        //===ここから===


        private void Awake()
        {
            UnityEngine.Application.targetFrameRate = FPS;
            Velrono.Random.reset(System.Environment.TickCount);
            UnityEngine.Screen.sleepTimeout = -1;
            UnityEngine.Debug.logger.logEnabled = false;
        }
	}
}
