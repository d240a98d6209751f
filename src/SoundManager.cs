using UnityEngine;

/// <summary>
/// Plays short interface sounds over one another on its AudioSource.
/// </summary>
public class SoundManager : MonoBehaviour
{
    [SerializeField]
    private AudioSource m_AudioSource;

    public void PlayOneShot(AudioClip clip)
    {
        m_AudioSource.PlayOneShot(clip);
    }
}
