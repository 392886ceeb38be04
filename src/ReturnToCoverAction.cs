/*
 * Sends the enemy back to its cover spot at chase speed, or holds it in place when CoverSpot is
 * positive infinity, meaning no cover.
 */
using UnityEngine;

[CreateAssetMenu (menuName = "PluggableAI/Actions/Return to Cover")]
public class ReturnToCoverAction : EnemyAI.Action {
	public override void Act (EnemyAI.StateController controller) {
		// The check is exact equality, so focus stays off until the agent sits precisely on the
		// spot.
		if (!object.Equals (controller.CoverSpot, controller.transform.position)) {
			controller.focusSight = false;
		}
	}

	public override void OnEnableAction (EnemyAI.StateController controller) {
		if (!object.Equals (controller.CoverSpot, Vector3.positiveInfinity)) {
			controller.nav.destination = controller.CoverSpot;
			controller.nav.speed = controller.generalStats.chaseSpeed;
			
			if (Vector3.Distance (controller.CoverSpot, controller.transform.position) > 0.5f) {
				controller.enemyAnimation.AbortPendingAim ();
			}
		}
		else {
			controller.nav.destination = controller.transform.position;
		}

	}
}
