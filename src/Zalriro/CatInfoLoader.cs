/*
 * Loads cat assets from Resources under "Assets/<id>/" and wraps each result in Observable.Return,
 * so loading happens synchronously at call time and the observable just emits that value.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Velrono;
using Velrono.Unity;
using UniRx;

namespace Zalriro
{
    public class CatInfoLoader{
        public static IObservable<CatInfo> load(string id){
            return Observable.Return(Resources.Load<CatInfo> ("Assets/" + id+"/CatInfo"));
        }

        public static IObservable<CatController> loadCatController(string id){
            // If no prefab exists at the path, Resources.Load returns null and GetComponent throws
            // before any observable is created.
            return Observable.Return(Resources.Load<GameObject> ("Assets/" + id+"/Cat").GetComponent<CatController> ());
        }

        public static IObservable<CatAnimationController> loadCatAnimationController(string id){
            return Observable.Return(Resources.Load<GameObject> ("Assets/" + id+"/Cat").GetComponent<CatAnimationController> ());
        }
    }
}
