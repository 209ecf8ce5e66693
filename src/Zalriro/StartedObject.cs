/*
 * Becomes true once Unity has called this component's Start.
 */
using Velrono.Unity;

namespace Zalriro
{
	public class StartedObject : MyMonoBehaviour
	{
		public bool IsStarted { get; private set; }

		void Start()
		{
			IsStarted = true;
		}
	}
	
}
