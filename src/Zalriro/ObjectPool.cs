/*
 * Keeps a list of pooled MonoBehaviour components, cloned under a parent from either a Resources
 * path or a prefab. Each added component removes itself from the list when destroyed. Lookups
 * search that list, and findEnabled picks entries whose GameObject is inactive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Velrono;
using Velrono.Unity.Utils;
using UniRx;
using UniRx.Triggers;

namespace Zalriro
{
  public class ObjectPool<T> where T : MonoBehaviour
    {
        private int Count { get; set; }
        private List<T> Objects { get; set; }

        public ObjectPool ()
        {
			Objects = new List<T> ();	
        }

		private void add(T component)
		{
			// This destroy subscription keeps destroyed components out of the list, so callers
			// never have to unregister them.
			component
				.OnDestroyAsObservable()
				.Subscribe(_ => Objects.Remove(component));
			Objects.Add(component);
		}

        public void create (string path, int count, GameObject parent)
        {
            Count += count;

            for (int i = 0; i < count; ++i)
            {
                // The clone is named after the last '/' segment of the Resources path, so
                // "Notes/Tap" gives "Tap".
                var obj = PrefabFactory.clone(path, path.Split('/').Last(), parent, false);
                var component = obj.GetComponent<T>();
				// The local scale is reset to 1, whatever scale the clone came in with.
				obj.transform.localScale = new Vector3(1, 1, 1);
				add(component);
            }
        }

        public void clone (GameObject prefab, int count, GameObject parent)
        {
            Count += count;

            for (int i = 0; i < count; ++i)
            {
                var obj = PrefabFactory.clone(prefab, prefab.name, parent, false);
                var component = obj.GetComponent<T>();
				obj.transform.localScale = new Vector3(1, 1, 1);
				add(component);
            }
        }

        public T find (System.Predicate<T> predicate)
        {
            // List.Find returns null when no element matches, and so do both findEnabled
            // overloads.
            return Objects.Find(predicate);
        }

		public T findEnabled()
		{
			return Objects.Find(x => !x.gameObject.activeSelf);
		}

		public T findEnabled(System.Predicate<T> predicate)
		{
			return Objects.Find(x => !x.gameObject.activeSelf && predicate(x));
		}

        public IList<T> findAll ()
        {
            // AsReadOnly is a view over the live list, so it reflects later additions and
            // destructions.
            return Objects.AsReadOnly();
        }

        public IEnumerable<T> findAll (System.Predicate<T> predicate)
        {
            // Where is lazy: the predicate runs only when the result is enumerated, against the
            // list as it is at that moment.
            return Objects.Where(x => predicate(x));
        }
    }
}
