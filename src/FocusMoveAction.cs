/*
 * Keeps an enemy focused while it moves. On each state entry it saves the destination and holds
 * still until its turn toward the target ends. It then resumes that destination while strafing,
 * and toggles aiming as a clear shot comes and goes.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu (menuName = "PluggableAI/Actions/Focus Move")]
public class FocusMoveAction : EnemyAI.Action {
	[Tooltip ("The aim toggle decision while on focus.")]
	public ClearShotDecision clearShotDecision;
	/// <summary>
	/// The asset is shared by every controller that uses it, so the saved destination and the
	/// finished turn are kept for each controller.
	/// </summary>
	Dictionary<EnemyAI.StateController, Vector3> currentDest = new Dictionary<EnemyAI.StateController, Vector3> ();
	HashSet<EnemyAI.StateController> aligned = new HashSet<EnemyAI.StateController> ();
	
	public override void Act (EnemyAI.StateController controller) {
	
		// Until the turn finishes, the agent is pinned at zero speed facing personalTarget;
		// angularSpeed reaching exactly 0 marks it aligned.
		if (!aligned.Contains (controller)) {
			controller.nav.destination = controller.personalTarget;
			controller.nav.speed = 0.0f;
			
			if (controller.enemyAnimation.angularSpeed == 0) {
				controller.Strafing = true;
				aligned.Add (controller);
				// OnEnableAction must already have stored an entry for this controller, or the
				// indexer throws KeyNotFoundException.
				controller.nav.destination = currentDest[controller];
				controller.nav.speed = controller.generalStats.evadeSpeed;
			}
		}
		else {
			controller.haveClearShot = clearShotDecision.Decide (controller);

			if (controller.hadClearShot != controller.haveClearShot) {
				controller.Aiming = controller.haveClearShot;
				// Gaining a clear shot stops the agent where it is, unless it is heading for its
				// cover spot.
				if (controller.haveClearShot && !object.Equals (currentDest[controller], controller.CoverSpot)) {
					controller.nav.destination = controller.transform.position;
				}
			}
			controller.hadClearShot = controller.haveClearShot;
		}
	}
	
	public override void OnEnableAction (EnemyAI.StateController controller) {
		controller.hadClearShot = controller.haveClearShot = false;
		currentDest[controller] = controller.nav.destination;
		controller.focusSight = true;
		aligned.Remove (controller);
		
	}
}
