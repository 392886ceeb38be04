/*
 * On state entry, sends the enemy toward personalTarget at chase speed with focus off and any
 * pending aim cancelled; Act does nothing.
 */
using UnityEngine;

[CreateAssetMenu (menuName = "PluggableAI/Actions/Go To Shot Spot")]
public class GoToShotSpotAction : EnemyAI.Action {
	public override void Act (EnemyAI.StateController controller) {

	}

	public override void OnEnableAction (EnemyAI.StateController controller) {
		controller.focusSight = false;
		controller.nav.destination = controller.personalTarget;
		controller.nav.speed = controller.generalStats.chaseSpeed;
		controller.enemyAnimation.AbortPendingAim ();
	}
}
