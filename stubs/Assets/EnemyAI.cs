// Stand-in for the EnemyAI package, the state machine that runs the actions in src/*Action.cs:
// the Action and Decision assets and the StateController with the parts the actions use. There is
// no state graph, perception or navigation here; the host sets the controller up and calls the
// actions, and the parts below do what the actions rely on.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace EnemyAI
{
    public abstract class Action : ScriptableObject
    {
        public abstract void Act(StateController controller);

        public virtual void OnEnableAction(StateController controller)
        {
        }
    }

    public abstract class Decision : ScriptableObject
    {
        public abstract bool Decide(StateController controller);
    }

    public class StateVariables
    {
        public bool feelAlert;
        public bool hearAlert;
        public int currentShots;
        public int shotsInRound;
    }

    public class GeneralStats
    {
        public float evadeSpeed;
        public float chaseSpeed;
    }

    public class ClassStats
    {
        public AudioClip reloadSound;
    }

    public class EnemyAnimation
    {
        public Animator anim;
        public float angularSpeed;
        public Transform gunMuzzle;
        /// <summary>An aim asked for (Aiming set) and not yet taken.</summary>
        public bool pendingAim;

        public void AbortPendingAim()
        {
            pendingAim = false;
        }
    }

    /// <summary>The cover spots the host placed, by hash.</summary>
    public class CoverLookup
    {
        public readonly List<Vector3> spots = new List<Vector3>();

        /// <summary>{hash, position} of the spot nearest the controller, or {-1, positiveInfinity} when there is none.</summary>
        public ArrayList GetBestCoverSpot(StateController controller)
        {
            Vector3 best = Vector3.positiveInfinity;
            int hash = -1;
            foreach (var spot in spots)
            {
                if ((spot - controller.transform.position).sqrMagnitude < (best - controller.transform.position).sqrMagnitude)
                {
                    best = spot;
                    hash = spot.GetHashCode();
                }
            }
            return new ArrayList { hash, best };
        }
    }

    public class StateController : MonoBehaviour
    {
        static readonly List<StateController> all = new List<StateController>();

        public bool focusSight;
        public StateVariables variables = new StateVariables();
        public bool Strafing;
        public NavMeshAgent nav;
        public Vector3 personalTarget = Vector3.positiveInfinity;
        public int coverHash = -1;
        public float nearRadius;
        public CoverLookup coverLookup = new CoverLookup();
        public GeneralStats generalStats = new GeneralStats();
        public ClassStats classStats = new ClassStats();
        public EnemyAnimation enemyAnimation = new EnemyAnimation();
        public bool haveClearShot;
        public bool hadClearShot;
        public bool reloading;
        public int bullets;

        Vector3 coverSpot = Vector3.positiveInfinity;
        bool aiming;

        /// <summary>Setting a spot claims it for this controller.</summary>
        public Vector3 CoverSpot
        {
            get { return coverSpot; }
            set
            {
                coverSpot = value;
                if (!all.Contains(this))
                {
                    all.Add(this);
                }
            }
        }

        /// <summary>Asking to aim leaves an aim pending until it is taken or aborted.</summary>
        public bool Aiming
        {
            get { return aiming; }
            set
            {
                aiming = value;
                enemyAnimation.pendingAim = value;
            }
        }

        /// <summary>True when another controller holds a spot within the radius.</summary>
        public bool IsNearOtherSpot(Vector3 spot, float margin)
        {
            all.RemoveAll(c => c == null);
            foreach (var other in all)
            {
                if (other != this && (other.coverSpot - spot).sqrMagnitude <= margin * margin)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
