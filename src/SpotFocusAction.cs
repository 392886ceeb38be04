/*
 * Each frame holds the enemy still, with its destination on personalTarget.
 */
using UnityEngine;

[CreateAssetMenu (menuName = "PluggableAI/Actions/Spot Focus")]
public class SpotFocusAction : EnemyAI.Action {
	public override void Act (EnemyAI.StateController controller) {
		controller.nav.destination = controller.personalTarget;
		controller.nav.speed = 0;
	}
}
