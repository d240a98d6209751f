/*
 * Controls every child particle system as one group, keeping a parallel array of their emission
 * modules, so each child needs a ParticleSystem. A self-restarting coroutine flips the fade flag
 * every 5 seconds and calls particleEmission with it. particleEmission can also be called from
 * outside, as Shake.triggerFall does, to start a 5-second burst.
 */
using UnityEngine;
using System.Collections;

public class ParticalManager : MonoBehaviour
{

    [SerializeField]
    private bool fade = true;
    private ParticleSystem[] pSystem;
    void Start()
    {
        pSystem = new ParticleSystem[transform.childCount];
        // The emission modules are stored so their rateOverTime can be set later, which changes
        // the live systems.
        _emission = new ParticleSystem.EmissionModule[transform.childCount];
        for (int i = 0; i < transform.childCount; i++)
        {
            pSystem[i] = transform.GetChild(i).GetComponent<ParticleSystem>();
            _emission[i] = pSystem[i].emission;


        }
        StartCoroutine(particleOnOff());

    }

    private bool fadeInOut = false;
    private float particalFadeValue;
    private ParticleSystem.EmissionModule[] _emission;


    /// <summary>
    /// A true call starts only systems that are not already playing, at 20 particles per second,
    /// and schedules a stop 5 seconds later. For every other system, emission is set to 0 and fade
    /// is cleared.
    /// </summary>
    public void particleEmission(bool emit)
    {
        for (int i = 0; i < pSystem.Length; i++)
        {
            if (emit && !pSystem[i].isPlaying)
            {
                pSystem[i].Play();
                _emission[i].rateOverTime = 20;
                StartCoroutine(stopDelay());

            }
            else
            {

                fade = false;
                _emission[i].rateOverTime = 0;
            }
        }
    }

    /// <summary>
    /// fade starts true by default, so the first call passes false and silences emission. Each
    /// burst's stopDelay sets fade true, which makes the next cycle pass false again.
    /// </summary>
    private IEnumerator particleOnOff()
    {
        fade = !fade;
        particleEmission(fade);
        yield return new WaitForSeconds(5.0f);

        StartCoroutine(particleOnOff());
    }

    /// <summary>
    /// After 5 seconds, sets every system's rate to 0 and stops it, whatever state it is in.
    /// </summary>
    private IEnumerator stopDelay()
    {
        fade = true;
        yield return new WaitForSeconds(5);
        for (int i = 0; i < pSystem.Length; i++)
        {
            _emission[i].rateOverTime = 0;
            pSystem[i].Stop();
        }

    }

    private IEnumerator playDelay()
    {

        yield return new WaitForSeconds(5);
        for (int i = 0; i < pSystem.Length; i++)
        {

            pSystem[i].Play();
            _emission[i].rateOverTime = 20;
        }
    }

}
