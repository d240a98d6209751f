using UnityEngine;

namespace CRPC
{
    /// <summary>
    /// The player or a walker. The input sets the action flags of the player, the one tagged
    /// "Player".
    /// </summary>
    public class Pedestrian : MonoBehaviour
    {
        public enum cPedState
        {
            idle,
            energy
        }

        public static Pedestrian MAIN_PEDESTRIAN;
        public bool alive = true;
        public float Life = 100;
        public cPedState pedState = cPedState.idle;
        public string actualAnimationName;
        public bool actionRun;
        public bool actionForward;
        public bool actionBackward;
        public bool actionLeft;
        public bool actionRight;

        void Awake()
        {
            if (tag == "Player")
                MAIN_PEDESTRIAN = this;
        }

        /// <summary>
        /// The damage comes off Life; at zero the pedestrian dies, as a ragdoll when asked.
        /// </summary>
        public void Hit(Vector3 hitDirection, float hitForce, float damage, bool ragdoll, bool byBullet, bool byCar, bool byWind, string hitReason)
        {
            if (!alive)
                return;
            Life -= damage;
            Debug.Log(name + ": " + hitReason);
            if (Life <= 0)
            {
                Life = 0;
                alive = false;
                if (ragdoll)
                    BasicFunctions.ActivateChildsRigidBody(transform);
            }
        }
    }
}
