/*
 * Drives one police officer: it rides in the car until its exit animation, then chases the main
 * pedestrian on the NavMesh and fires once it is within the agent's stopping distance. While the
 * OutLeft_Car state plays in driving mode, the officer is eased toward carOutPosition; past 80% of
 * the clip it sets the animator to mode 2, enables the agent and colliders and leaves the car's
 * hierarchy. Shots damage the manager's last real vehicle if there is one, otherwise the
 * pedestrian. A ManualWeaponSecondary trigger, Die and AddWindPower all run the same death
 * sequence, which ends by reporting to CrimeRate.PoliceDie.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class EnemyController : MonoBehaviour
{
    public CrimeRate crimeRate;
    /// <summary>
    /// Used here only to draw the selection gizmo.
    /// </summary>
    public int lookRadius = 10;
    public int minDistance = 5;

    Transform target;   // Target to follow
    public NavMeshAgent agent; // Reference to the NavMeshAgent

    [SerializeField]
    private Animator m_Animator;
    private AnimatorStateInfo animInfo;
    public bool alive = true;
    public bool drivingMode = true;
    public enum CurrentState
    {
        Idle,
        Walking,
        Running,
        Shooting
    }

    [SerializeField]
    private CurrentState m_CurrentState;

    [SerializeField]
    private Transform shootingPosition;
    private float nextFire;
    [SerializeField]
    private float fireRate = 1;
    [SerializeField]
    private Transform carOutPosition;
    [SerializeField]
    private AudioSource gunFireAudioSource;
    private bool canShoot;
    /// <summary>
    /// target and agent stay unset until this two-second wait ends.
    /// </summary>
    IEnumerator Start()
    {
        yield return new WaitForSeconds(2);
        target = CRPC.Pedestrian.MAIN_PEDESTRIAN.transform;
        agent = GetComponent<NavMeshAgent>();
        animInfo = m_Animator.GetCurrentAnimatorStateInfo(0);
        alive = true;
        drivingMode = true;
        canShoot = true;
    }
    /// <summary>
    /// Sets DrivingMode to 1; Update moves it to 2 once the exit clip is 80% played.
    /// </summary>
    public void SetReadyPolice()
    {
        m_Animator.SetInteger("DrivingMode", 1);
    }

    void Update()
    {
        animInfo = m_Animator.GetCurrentAnimatorStateInfo(0);
        if (animInfo.IsName("OutLeft_Car") && drivingMode)
        {
            transform.position = Vector3.Lerp(transform.position, carOutPosition.position, Time.deltaTime * 1f);
            if (animInfo.normalizedTime > 0.8f)
            {
                m_Animator.SetInteger("DrivingMode", 2);
                drivingMode = false;
                agent.enabled = true;
                foreach (var col in GetComponents<Collider>())
                {
                    col.enabled = true;
                }
                transform.parent = null;
            }


        }

       // Chasing and firing need the officer alive and out of the car; PauseAi and the death
       // sequence clear alive.
       if (alive && !drivingMode)
        {
            float distanceToPlayer=Vector3.Distance(target.position, transform.position);
            agent.SetDestination(target.position);
            m_Animator.SetFloat("speed", agent.velocity.magnitude);
            if (distanceToPlayer <= agent.stoppingDistance && CRPC.Pedestrian.MAIN_PEDESTRIAN.alive)
            {
                if (Time.time > nextFire)
                {
                    // Random.Range with integers excludes the max, so the factor is 1 or 2. With
                    // fireRate 1, the next shot comes 1 or 2 seconds later.
                    nextFire = Time.time + Random.Range(1, 3) * fireRate;
                    m_Animator.SetFloat("Firing", 1);
                    // shootingIdle sets Firing back to 0 one second later.
                    StartCoroutine(shootingIdle());
                    Shoot();
                }
                m_Animator.SetBool("IsShooting", true);
                FaceTarget();
            }
            else
            m_Animator.SetBool("IsShooting", false);
         

        }
    }

    void Shoot()
    {
        // The sound plays on every shot, but damage is dealt only while canShoot is true.
        gunFireAudioSource.Play();
        if (canShoot)
        {
            if (CRPC.MainManager.MAIN_MANAGER.lastRealVehicle != null)
            {
                // The car health display is moved onto the vehicle being hit and updated before
                // the hit is applied.
                UIManager.Instance.carhealth.SetParent(CRPC.MainManager.MAIN_MANAGER.lastRealVehicle.transform);
                UIManager.Instance.carhealth.SetPlayerHealth(CRPC.MainManager.MAIN_MANAGER.lastRealVehicle.bulletHitCount);
                CRPC.MainManager.MAIN_MANAGER.lastRealVehicle.GotShoot();
            }
            else
            target.GetComponent<CRPC.Pedestrian>().Hit(target.position, 2, 50, false, true, false, false, "Hit from bullet");
        }
    }

    public void DelayShoot()
    {
        // A call during an active delay is ignored, so the block does not stack or extend past two
        // seconds.
        if (!canShoot) return;
        StartCoroutine(ShootDelay());
    }

    IEnumerator ShootDelay()
    {
        canShoot = false;
        yield return new WaitForSeconds(2);
        canShoot = true;
    }

    IEnumerator shootingIdle()
    {
        yield return new WaitForSeconds(1);
        m_Animator.SetFloat("Firing", 0);
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, lookRadius);
    }
    Vector3 dir;
    void FaceTarget()
    {
        Vector3 direction = (target.position - transform.position).normalized;
        // Zeroing y keeps the officer upright while turning toward the player.
        Quaternion lookRotation = Quaternion.LookRotation(new Vector3(direction.x, 0, direction.z));
        transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * 5f);
    }

    private void OnTriggerEnter(Collider col)
    {
        // The weapon is recognised by object name; dir points from the officer toward it.
        if (col.gameObject.name == "ManualWeaponSecondary")
        {
            dir = col.transform.position - transform.position;
            dir.Normalize();
            StartCoroutine(WaitAndDeactiveGameObject(2));
        }
    }

    /// <summary>
    /// windPower only acts as a switch: a value of 2 skips the push on the hips. The officer stops
    /// at once, turns to ragdoll, and reports its death after about 1.5 s.
    /// </summary>
    IEnumerator WaitAndDeactiveGameObject(float windPower = 1)
    {
        // Clearing alive at once stops the chase and fire in Update before the ragdoll starts.
        alive = false;
        yield return new WaitForSeconds(.5f);
        m_Animator.enabled = false;
        if (windPower != 2)
        {
            m_Animator.GetBoneTransform(HumanBodyBones.Hips).GetComponent<Rigidbody>().velocity = dir * Random.Range(20f, 10f);
        }
        GetComponent<AudioSource>().PlayOneShot(CRPC.PedestrianManager.PEDESTRIAN_MANAGER.GetRandomScreamAudio("male"));
        // The body becomes non-kinematic and the agent is turned off so physics can move it.
        GetComponent< Rigidbody >().isKinematic = false;
        agent.enabled = false;
        yield return new WaitForSeconds(.5f);
        transform.tag = "Untagged";
        CRPC.BasicFunctions.ActivateChildsRigidBody(transform);
        
        yield return new WaitForSeconds(.5f);
        // CrimeRate removes and destroys this officer and its car here.
        crimeRate.PoliceDie(gameObject);
    }

    /// <summary>
    /// Plays a scream here, and the death sequence plays another one, so two are heard.
    /// </summary>
    public void Die(Transform col)
    {
        dir = col.position - transform.position;
        dir.Normalize();
        GetComponent<AudioSource>().PlayOneShot(CRPC.PedestrianManager.PEDESTRIAN_MANAGER.GetRandomScreamAudio("male"));
        StartCoroutine(WaitAndDeactiveGameObject(2));
    }

    /// <summary>
    /// Pays 500 cash, then runs the death sequence with power as its switch value.
    /// </summary>
    public void AddWindPower(float power = 2)
    {
        UIManager.Instance.RecieveCash(500);
        GetComponent<AudioSource>().PlayOneShot(CRPC.PedestrianManager.PEDESTRIAN_MANAGER.GetRandomScreamAudio("male"));
        Debug.Log("Hit Found");
        StartCoroutine(WaitAndDeactiveGameObject(power));
    }
}
