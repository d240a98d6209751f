using UnityEngine;

namespace CRPC
{
    /// <summary>
    /// Shared pedestrian resources: the scream clips.
    /// </summary>
    public class PedestrianManager : MonoBehaviour
    {
        public static PedestrianManager PEDESTRIAN_MANAGER;
        [SerializeField]
        private AudioClip[] maleScreams;
        [SerializeField]
        private AudioClip[] femaleScreams;

        void Awake()
        {
            PEDESTRIAN_MANAGER = this;
        }

        public AudioClip GetRandomScreamAudio(string gender)
        {
            AudioClip[] screams = gender == "male" ? maleScreams : femaleScreams;
            return screams[Random.Range(0, screams.Length)];
        }
    }
}
