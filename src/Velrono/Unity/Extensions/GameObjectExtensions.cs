/*
 * Extension helpers for GameObject covering lifetime, hierarchy and transform access, logging
 * through Debug.logger where they change lifetime or walk children. Positions and scale work on
 * local values while rotation uses world rotation, and DestroyAllChilds builds on Suicide.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Velrono.Unity.Extensions {
    public static class GameObjectExtensions {
        public static void Invincible (this GameObject gameObject) {
            Debug.logger.Log("[GameObjectExtensions::Invincible] name: " + gameObject.name);
            GameObject.DontDestroyOnLoad(gameObject);
        }

        public static void Suicide(this GameObject gameObject) {
            Debug.logger.Log("[GameObjectExtensions::Suicide] name: " + gameObject.name);
            // Deactivating first hides the object and stops its updates at once, since Destroy
            // only takes effect at the end of the frame.
            gameObject.SetActive(false);
            GameObject.Destroy(gameObject);
        }

        public static void Suicide(this GameObject gameObject, float delay) {
            Debug.logger.Log("[GameObjectExtensions::Suicide] name: " + gameObject.name + ", delay: " + delay);
            // The object stays inactive for the whole delay.
            gameObject.SetActive(false);
            GameObject.Destroy(gameObject, delay);
        }

        public static GameObject GetRoot(this GameObject gameObject) {
            // A root object returns itself.
            return gameObject.transform.root.gameObject;
        }

        public static GameObject GetParent(this GameObject gameObject) {
            // parent is null on a root object, so this throws there.
            return gameObject.transform.parent.gameObject;
        }

        public static GameObject[] GetChilds (this GameObject gameObject) {
            Debug.logger.Log ("[GameObjectExtensions::GetChilds] name: " + gameObject.name + ", childs: " + gameObject.GetChildCount ());

            var list = new List<GameObject>();

            // Children come in sibling-index order.
            for(var i = 0; i < gameObject.GetChildCount(); i++) {
                list.Add(gameObject.transform.GetChild(i).gameObject);
            }

            return list.ToArray();
        }

        public static int GetChildCount(this GameObject gameObject) {
            return gameObject.transform.childCount;
        }

        public static bool HasChild(this GameObject gameObject) {
            return gameObject.GetChildCount() > 0;
        }

        public static void DestroyAllChilds(this GameObject gameObject)
        {
            Debug.logger.Log("[GameObjectExtensions::DestroyAllChilds] name: " + gameObject.name);
            // Destroy is deferred, so the loop sees every child; they remain counted by
            // GetChildCount until the frame ends.
            foreach (Transform child in gameObject.transform)
            {
                child.gameObject.Suicide();
            }
        }

        public static void SetPosition(this GameObject gameObject, Vector3 position) {
            gameObject.transform.localPosition = position;
        }

        public static void SetPosition(this GameObject gameObject, GameObject position) {
            // Copies the other object's local position, which matches in world space only when
            // both share a parent.
            gameObject.SetPosition(position.GetPosition());
        }
        
        public static void SetRotateion(this GameObject gameObject, Vector3 rotation) {
            // Sets world rotation, unlike the local position and scale setters.
            gameObject.transform.rotation = Quaternion.Euler(rotation);
        }

        public static void SetRotateion(this GameObject gameObject, GameObject rotation) {
            gameObject.SetRotateion(rotation.transform.rotation.eulerAngles);
        }
        

        public static void SetPosition(this GameObject gameObject, float x, float y, float z = 0) {
            gameObject.SetPosition(new Vector3 (x, y, z));
        }

        public static Vector3 GetPosition(this GameObject gameObject) {
            return gameObject.transform.localPosition;
        }

        public static void SetScale(this GameObject gameObject, Vector3 scale) {
            gameObject.transform.localScale = scale;
        }

        /// <summary>
        /// depth defaults to 1 so the z scale stays neutral.
        /// </summary>
        public static void SetScale(this GameObject gameObject, float width, float height, float depth = 1) {
            gameObject.SetScale(new Vector3 (width, height, depth));
        }

        public static void ScaleTo (this GameObject gameObject, float width, float height, float time, Velrono.Unity.Utils.iTweenUtils.CompleteHandler handler = null, bool isIgnoreTimescale = false) {

            // The tween itself and the handler call are done by iTweenUtils.
            Velrono.Unity.Utils.iTweenUtils.ScaleTo (gameObject, width, height, time, handler, isIgnoreTimescale);
        }
    }
}
