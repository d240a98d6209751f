using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using CRPC;

[System.Serializable]
public class PoliceCarData
{
    public bool canMove = true;
}

/// <summary>
/// Police car. After the same two seconds as the officer it drives to the player; near the player
/// it stops, reports to CrimeRate and lets its officer (child 2) out.
/// </summary>
public class CarMotor : MonoBehaviour
{
    public CrimeRate crimeRate;
    public NavMeshAgent agent;
    public PoliceCarData policeCarData = new PoliceCarData();
    [SerializeField]
    private float nearDistance = 15;
    [SerializeField]
    private float windForce = 5000;
    private Transform target;
    private bool canLetOut;
    private bool policeOut;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(2);
        target = Pedestrian.MAIN_PEDESTRIAN.transform;
        canLetOut = true;
    }

    void Update()
    {
        if (target == null || policeOut)
            return;
        agent.isStopped = !policeCarData.canMove;
        if (!policeCarData.canMove)
            return;
        agent.SetDestination(target.position);
        if (Vector3.Distance(transform.position, target.position) <= nearDistance)
        {
            agent.isStopped = true;
            crimeRate.checkRange(gameObject);
            crimeRate.CheckPoliceInCar(gameObject);
            // While a shot delay runs the officer waits in the stopped car.
            if (canLetOut)
            {
                policeOut = true;
                transform.GetChild(2).GetComponent<EnemyController>().SetReadyPolice();
            }
        }
    }

    public void DelayShoot()
    {
        if (!canLetOut) return;
        StartCoroutine(LetOutDelay());
    }

    IEnumerator LetOutDelay()
    {
        canLetOut = false;
        yield return new WaitForSeconds(2);
        canLetOut = true;
    }

    /// <summary>
    /// Thrown up by the wind, then replaced by a new car.
    /// </summary>
    public void AddWindPower(float power)
    {
        Rigidbody body = GetComponent<Rigidbody>();
        body.isKinematic = false;
        body.AddForce(Vector3.up * windForce * power, ForceMode.Impulse);
        crimeRate.ReSpawnCar(gameObject);
    }

    /// <summary>
    /// Held by the magnet, the car stops driving.
    /// </summary>
    public void MagnetoEffect()
    {
        policeCarData.canMove = false;
        agent.isStopped = true;
    }
}
