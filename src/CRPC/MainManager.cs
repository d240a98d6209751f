using UnityEngine;

namespace CRPC
{
    /// <summary>
    /// Holds the scene's shared managers and the vehicle the player drives (null on foot).
    /// </summary>
    public class MainManager : MonoBehaviour
    {
        public static MainManager MAIN_MANAGER;
        public SoundManagerA soundManager;
        public CrimeRate crimeRate;
        public RealVehicle lastRealVehicle;
        public bool vibrationOnOff = true;

        void Awake()
        {
            MAIN_MANAGER = this;
        }
    }
}
