using UnityEngine;

[CreateAssetMenu (menuName = "PluggableAI/Decisions/Clear Shot")]
public class ClearShotDecision : EnemyAI.Decision {
	/// <summary>
	/// True when no collider stands between the gun muzzle and the target.
	/// </summary>
	public override bool Decide (EnemyAI.StateController controller) {
		Vector3 muzzle = controller.enemyAnimation.gunMuzzle.position;
		Vector3 toTarget = controller.personalTarget - muzzle;
		RaycastHit hit;
		return !Physics.Raycast (muzzle, toTarget, out hit, toTarget.magnitude);
	}
}
