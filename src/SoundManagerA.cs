/*
 * Plays fixed sound effects on their own audio sources: building destruction, car hits, feeding,
 * ammo, wind and button clicks. Clicks go through another SoundManager as one-shots.
 */
using UnityEngine;

public class SoundManagerA : MonoBehaviour
{
    public SoundManager m_soundManager;
    public AudioSource BuildingDestructinSource;
    public Transform BuildingSoundFxSource;
    public AudioSource CarSource;
    public AudioSource FoodFeedSoundSource;
    public AudioSource AmmoSoundSource;
    public AudioClip clickAudioClip;
    public AudioSource WindSoundSource;

    [SerializeField]
    private AudioClip[] CarHitAudioClip;

    public void BuildingDestruction(Transform target)
    {
        BuildingDestructinSource.Play();
        // Moves the positional effect transform to the building after starting playback.
        BuildingSoundFxSource.position = target.position;
    }

    public void CarHit()
    {
        // While a hit sound is still playing, new hits are ignored instead of overlapping.
        if (CarSource.isPlaying)
        {
            return;
        }
        CarSource.clip = CarHitAudioClip[0];
        // The integer Random.Range leaves out its upper bound, so pitch is 1 or 2 and volume
        // ranges from 0.5 to 0.9.
        CarSource.pitch = Random.Range(1, 3);
        CarSource.volume = Random.Range(5, 10) / 10.0f;
        CarSource.Play();
    }

    public void FoodFeed()
    {
        FoodFeedSoundSource.Play();
    }

    public void AmmoFull()
    {
        AmmoSoundSource.Play();
    }

    public void clickSound()
    {
        m_soundManager.PlayOneShot(clickAudioClip);
    }
    public void WindPower(bool m_play)
    {
        if (m_play)
            WindSoundSource.Play();
        else
            WindSoundSource.Stop();
    }
}
