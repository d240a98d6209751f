using UnityEngine;

namespace CRPC
{
    /// <summary>
    /// A vehicle the player can drive; bullets wear it down.
    /// </summary>
    public class RealVehicle : MonoBehaviour
    {
        public bool alive = true;
        public int bulletHitCount;
        public int maxBulletHits = 10;

        /// <summary>
        /// Counts a bullet hit; at maxBulletHits the vehicle is dead.
        /// </summary>
        public void GotShoot()
        {
            bulletHitCount++;
            if (bulletHitCount >= maxBulletHits)
                alive = false;
        }
    }
}
