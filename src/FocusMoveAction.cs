using UnityEngine;

[CreateAssetMenu (menuName = "PluggableAI/Actions/Focus Move")]
public class FocusMoveAction : EnemyAI.Action {
	[Tooltip ("The aim toggle decision while on focus.")]
	public ClearShotDecision clearShotDecision;
	/// <summary>
	/// These fields live on the shared asset, so every controller that uses it shares them.
	/// </summary>
	Vector3 currentDest;
	bool aligned;
	
	public override void Act (EnemyAI.StateController controller) {
	
		// First the agent turns in place toward the target. When angularSpeed reaches 0 it strafes
		// back to the saved destination.
		if (!aligned) {
			controller.nav.destination = controller.personalTarget;
			controller.nav.speed = 0.0f;
			
			if (controller.enemyAnimation.angularSpeed == 0) {
				controller.Strafing = true;
				aligned = true;
				controller.nav.destination = currentDest;
				controller.nav.speed = controller.generalStats.evadeSpeed;
			}
		}
		else {
			controller.haveClearShot = clearShotDecision.Decide (controller);

			// Aiming changes only when the clear-shot result changes. A new clear shot stops the
			// agent unless it is heading for its cover.
			if (controller.hadClearShot != controller.haveClearShot) {
				controller.Aiming = controller.haveClearShot;
				if (controller.haveClearShot && !object.Equals (currentDest, controller.CoverSpot)) {
					controller.nav.destination = controller.transform.position;
				}
			}
			controller.hadClearShot = controller.haveClearShot;
		}
	}
	
	public override void OnEnableAction (EnemyAI.StateController controller) {
		controller.hadClearShot = controller.haveClearShot = false;
		// Keeps the previous state's destination so movement can resume after turning.
		currentDest = controller.nav.destination;
		controller.focusSight = true;
		aligned = false;
		
	}
}
