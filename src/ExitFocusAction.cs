/*
 * On entering the state, Act stays empty and OnEnableAction clears focus, both alerts and
 * strafing, then halts the agent at zero speed with its destination set to personalTarget.
 */
using UnityEngine;

[CreateAssetMenu (menuName = "PluggableAI/Actions/Exit Focus")]
public class ExitFocusAction : EnemyAI.Action {
	public override void Act (EnemyAI.StateController controller) {

	}
	
	public override void OnEnableAction (EnemyAI.StateController controller) {
		controller.focusSight = false;
		controller.variables.feelAlert = false;
		controller.variables.hearAlert = false;
		controller.Strafing = false;
		controller.nav.destination = controller.personalTarget;
		controller.nav.speed = 0.0f;
	}
}
