using UnityEngine;

namespace CRPC
{
    public static class BasicFunctions
    {
        /// <summary>
        /// Turns a body into a ragdoll: no rigidbody under it stays kinematic.
        /// </summary>
        public static void ActivateChildsRigidBody(Transform root)
        {
            foreach (Rigidbody body in root.GetComponentsInChildren<Rigidbody>())
                body.isKinematic = false;
        }
    }
}
