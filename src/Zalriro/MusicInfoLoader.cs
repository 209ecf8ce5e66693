/*
 * Loads a song's info, score and player prefab synchronously through Resources.Load. Each result
 * is wrapped in Observable.Return, which emits it once, and a missing asset arrives as null.
 */
using System;
using UnityEngine;

using UniRx;

namespace Zalriro
{
    public class MusicInfoLoader
    {
        public static IObservable<MusicInfo> load(string id)
        {
            return Observable.Return(Resources.Load<MusicInfo>(string.Format("{0}{1}{2}", "Assets/MC001/", id, "/MusicInfo")));
        }

        public static IObservable<MusicScore> loadScore(string id, MusicScore.Difficulity difficulity)
        {
            // Example: id "001" gives "Assets/MC001/001/" followed by the name that ToString()
            // returns for the difficulity value.
            return Observable.Return(Resources.Load<MusicScore>(string.Format("{0}{1}{2}{3}", "Assets/MC001/", id, "/", difficulity.ToString())));
        }

        public static IObservable<GameObject> createMusicPlayer(string id)
        {
            return Observable.Return(Resources.Load<GameObject>(string.Format("{0}{1}{2}", "Assets/MC001/", id, "/Music")));
        }
    }
}
