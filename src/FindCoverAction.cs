/*
 * On state entry, picks a cover spot, switches only to a better one, and sends the agent there at
 * evade speed.
 */
using UnityEngine;
using System.Collections;

[CreateAssetMenu (menuName = "PluggableAI/Actions/Find Cover")]
public class FindCoverAction : EnemyAI.Action {
	public override void Act (EnemyAI.StateController controller) {

	}
	
	public override void OnEnableAction (EnemyAI.StateController controller) {
		controller.focusSight = false;
		controller.enemyAnimation.AbortPendingAim ();
		controller.enemyAnimation.anim.SetBool ("Crouch", false);
		ArrayList spotHashMap = controller.coverLookup.GetBestCoverSpot (controller);
		
		// Index 0 is the spot's hash and index 1 its position; positive infinity means no spot was
		// found, so the agent stays put.
		Vector3 newPos = (Vector3)spotHashMap [1];
		
		if (object.Equals (newPos, Vector3.positiveInfinity)) {
			controller.nav.destination = controller.transform.position;
			return;
		}
		else {
			// A spot wins only if it is nearer the target than the current cover; while CoverSpot
			// is positive infinity, any found spot is nearer.
			if ((controller.personalTarget - newPos).sqrMagnitude < (controller.personalTarget - controller.CoverSpot).sqrMagnitude && !controller.IsNearOtherSpot (newPos, controller.nearRadius)) {
				controller.coverHash = (int)spotHashMap [0];
				controller.CoverSpot = newPos;
			}
		}
		
		if (controller.nav.isOnNavMesh) {
			controller.nav.destination = controller.CoverSpot;
			controller.nav.speed = controller.generalStats.evadeSpeed;
		}
		
		controller.variables.currentShots = controller.variables.shotsInRound;
	}
}
