using UnityEngine;

namespace CRPC
{
    /// <summary>
    /// A traffic car that stands still until the wind throws it.
    /// </summary>
    public class VehicleImpostor : MonoBehaviour
    {
        [SerializeField]
        private float windForce = 5000;

        public void AddWindPower()
        {
            Rigidbody body = GetComponent<Rigidbody>();
            body.isKinematic = false;
            body.AddForce(Vector3.up * windForce, ForceMode.Impulse);
        }
    }
}
