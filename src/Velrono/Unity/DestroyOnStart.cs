/*
 * Calls the inherited suicide helper once, from Unity's Start callback.
 */
namespace Velrono.Unity {
    public class DestroyOnStart : MyMonoBehaviour {
        void Start() {
            suicide();
        }
    }
}
