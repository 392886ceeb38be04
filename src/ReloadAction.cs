/*
 * Starts a reload on an empty magazine; the reloading flag keeps the trigger and sound from
 * repeating each frame until it is reset.
 */
using UnityEngine;

[CreateAssetMenu (menuName = "PluggableAI/Actions/Reload")]
public class ReloadAction : EnemyAI.Action {
	public override void Act (EnemyAI.StateController controller) {
		if (!controller.reloading && controller.bullets <= 0) {
			controller.enemyAnimation.anim.SetTrigger ("Reload");
			controller.reloading = true;
			AudioSource.PlayClipAtPoint (controller.classStats.reloadSound, controller.enemyAnimation.gunMuzzle.position, 2.0f);
		}
	}
}
