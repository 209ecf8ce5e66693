// The scene table's MainMenu parts for the shops, the gift box and the ticket draw: the stamina gauge
// on the main menu, one node a stamina point, and the ticket draw's animations, hidden until a draw
// plays them.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Zalriro.Player {
	public static partial class Scenes {
		// The stand-in server's MaxStamina.
		const int StaminaNodes = 20;

		static void Stamina(Component menu) {
			var gauge = Add<StaminaGauge>("StaminaGauge", menu.transform);
			Engine.Set(gauge, "Nodes", Enumerable.Range(0, StaminaNodes).Select(i => Add<Image>("StaminaNode" + i, gauge.transform)).ToArray());
		}

		static void TicketAnimators(MenuController controller) {
			foreach (string name in new[] { "TicketAnimator", "NormalAnimator", "RareAnimator" }) {
				var animator = Add<Animator>(name, controller.transform);
				animator.gameObject.SetActive(false);
				Engine.Set(controller, name, animator);
			}
		}
	}
}
