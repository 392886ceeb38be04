/*
 * On entry, drops cover and crouch and cancels aiming; each frame the enemy then chases
 * personalTarget, or waits in place while the target is positive infinity.
 */
using UnityEngine;

[CreateAssetMenu (menuName = "PluggableAI/Actions/Search")]
public class SearchAction : EnemyAI.Action {
	public override void Act (EnemyAI.StateController controller) {
		if (object.Equals (controller.personalTarget, Vector3.positiveInfinity)) {
			controller.nav.destination = controller.transform.position;
		}
		else {
			controller.nav.speed = controller.generalStats.chaseSpeed;
			controller.nav.destination = controller.personalTarget;
		}
	}

	public override void OnEnableAction (EnemyAI.StateController controller) {
		controller.focusSight = false;
		controller.enemyAnimation.AbortPendingAim ();
		controller.enemyAnimation.anim.SetBool ("Crouch", false);
		// Positive infinity marks no cover, so a later cover search accepts any spot it finds.
		controller.CoverSpot = Vector3.positiveInfinity;
	}
}
