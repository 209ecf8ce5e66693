/*
 * Calls the inherited invincible helper from Awake, which runs before any Start callback.
 */
using UnityEngine;
using Velrono.Unity;

namespace Velrono.Unity
{
    public class DontDestroyOnLoad : MyMonoBehaviour
    {
        // Use this for initialization
        void Awake()
        {
            invincible ();
        }
    }
}
