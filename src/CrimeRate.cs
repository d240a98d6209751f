/*
 * Tracks a crime score and spawns, follows and removes police cars with their officers. checkCrime
 * adds to the score, turns it into a percentage of maxCrime, picks a slot from the crimeRatio
 * thresholds and asks LoadPolice to spawn up to the count PoliceNeeded gives for that slot. Once a
 * second, Update measures each officer's distance to the player, despawns those too far away and
 * tops the force up again. Cars and officers call back through PoliceDie, ReSpawnCar, DestroyCar,
 * checkRange and CheckPoliceInCar to report events, and each of these edits the shared per-unit
 * lists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrimeRate : MonoBehaviour
{
    [Header("Crime Data")]
    [SerializeField]
    private float currentCrime;
    [SerializeField]
    private int currentCrimeSlot;
    [SerializeField]
    private int minCrime;
    [SerializeField]
    private int maxCrime;
    /// <summary>
    /// Percentage thresholds read in order; the index of the first entry greater than the current
    /// percentage becomes currentCrimeSlot.
    /// </summary>
    [SerializeField]
    private int[] crimeRatio;
    private float currentCrimePer;
    /// <summary>
    /// Lowest slot at which the wanted level is shown and police spawn, compared with
    /// currentCrimeSlot in checkCrime and LoadPolice.
    /// </summary>
    [SerializeField]
    private float arresetTarget;

    [Header("Police")]
    [SerializeField]
    private GameObject policeCarPrefab;

    [SerializeField]
    private int currentPoliceNum;

    /// <summary>
    /// Police wanted per crime slot, indexed by currentCrimeSlot, so slots above 4 would fall
    /// outside this array.
    /// </summary>
    private int[] PoliceNeeded = new int[] { 1, 2, 2, 3, 4 };

    /// <summary>
    /// An officer farther than this from the player is despawned; one flagged as inside a car is
    /// despawned at a third of it.
    /// </summary>
    [SerializeField]
    private float playerLostDistance;
    /// <summary>
    /// Spawn points closer than this to the player are skipped by GetClosestSpawnPoint.
    /// </summary>
    [SerializeField]
    private float minDistToSpawn = 100;

    [SerializeField]
    private int diedPolice;

    /// <summary>
    /// policeCar, policeAi, gotNear, policeInsideCar and aiDistance are parallel: entry i of each
    /// describes the same unit, so every add or remove must touch all five at the same index.
    /// </summary>
    [SerializeField]
    private List<GameObject> policeCar = new List<GameObject>();
    [SerializeField]
    private List<GameObject> policeAi = new List<GameObject>();

    public List<bool> gotNear = new List<bool>();
    public List<bool> policeInsideCar = new List<bool>();
    public List<bool> policedied = new List<bool>();

    private bool policeIn = false;
    public List<float> aiDistance = new List<float>();
    Transform mainPlayer;
    float checkDelay;

    Transform spawnPoint;

    /// <summary>
    /// Reads the main pedestrian's transform only after a two-second wait, then schedules the first
    /// distance check one second later.
    /// </summary>
    IEnumerator Start()
    {
        yield return new WaitForSeconds(2);
        mainPlayer = CRPC.Pedestrian.MAIN_PEDESTRIAN.transform;
        checkDelay = Time.time + 1f;
    }

    void Update()
    {
        // Runs the distance check at most once per second, and not at all while the player is
        // dead.
        if (checkDelay < Time.time)
        {
            checkDelay = Time.time + 1f;
            if (CRPC.Pedestrian.MAIN_PEDESTRIAN.alive)
            {
                CheckPlayerAIDistance();
            }
        }
    }

    public void CheckPlayerAIDistance()
    {
        if (policeCar.Count > 0)
        {
            int totalPolice = policeCar.Count;
            for (int i = 0; i < policeCar.Count; i++)
            {

                // Distance is measured to the officer object, not to its car.
                aiDistance[i] = GetDistance(mainPlayer, policeAi[i].transform);

                float policeDistance = 0;
                // With playerLostDistance 90, an officer flagged inside a car is dropped beyond 30
                // and one on foot beyond 90.
                if (policeInsideCar[i])
                    policeDistance = playerLostDistance / 3;
                else
                    policeDistance = playerLostDistance;
                if (aiDistance[i] > policeDistance)
                {
                    var tempAi = policeAi[i];
                    var tempCar = policeCar[i];

                    policeCar.RemoveAt(i);
                    policeAi.RemoveAt(i);
                    gotNear.RemoveAt(i);
                    policeInsideCar.RemoveAt(i);
                    aiDistance.RemoveAt(i);

                    Destroy(tempAi);
                    Destroy(tempCar);
                    // Lowering the count lets LoadPolice spawn a replacement below.
                    currentPoliceNum--;
                    // The next unit has moved into index i.
                    i--;
                }
            }
            // Refills toward PoliceNeeded for the current slot after any despawns.
            LoadPolice();
        }

    }

    /// <summary>
    /// The default crimeMeter of 0 just re-evaluates the slot. Example: maxCrime 200 and a score of
    /// 50 give 25%; with crimeRatio {10, 30, ...} the first threshold above 25 is 30 at index 1, so
    /// the slot becomes 1.
    /// </summary>
    public void checkCrime(float crimeMeter = 0)
    {
        currentCrime = currentCrime + crimeMeter;

        currentCrimePer = (currentCrime / maxCrime) * 100;

        // If no threshold is greater than the percentage, currentCrimeSlot keeps its previous
        // value.
        for (int i = 0; i < crimeRatio.Length; i++)
        {
            if (currentCrimePer < crimeRatio[i])
            {
                currentCrimeSlot = i;
                break;
            }
        }
        // The UI receives slot + 1, so slot 0 shows as level 1 and 0 is left to mean no wanted
        // level.
        if (minCrime <= currentCrimePer && currentCrimeSlot >= arresetTarget)
            UIManager.Instance.ShowCrime(currentCrimeSlot + 1);

        if (currentPoliceNum < PoliceNeeded[currentCrimeSlot])
        {
            LoadPolice();
        }
    }

    private void LoadPolice()
    {
        // Spawns only when the same slot and percentage tests as checkCrime pass, the player is
        // alive and the force is under strength.
        if (minCrime <= currentCrimePer && currentCrimeSlot >= arresetTarget && CRPC.Pedestrian.MAIN_PEDESTRIAN.alive && currentPoliceNum < PoliceNeeded[currentCrimeSlot])
        {
            // Starting at policeAi.Count spawns only the missing units. Example: with 1 tracked
            // and 3 needed, i runs 1 and 2, and those cars sit 1 and 2 units along the spawn
            // point's right.
            for (int i = policeAi.Count; i < PoliceNeeded[currentCrimeSlot]; i++)
            {
                currentPoliceNum++;
                // Spawn points are the children of this object's first child; the result is null
                // when none of them is farther than minDistToSpawn.
                Transform spawnPointTemp = GetClosestSpawnPoint(transform.GetChild(0));
                var newPoliceCar = Instantiate(policeCarPrefab, spawnPointTemp.position + (spawnPointTemp.right * i), Quaternion.identity);
                policeCar.Add(newPoliceCar);
                // The officer is taken as child 2 of the spawned car, and both get this CrimeRate
                // so they can report back.
                policeAi.Add(newPoliceCar.transform.GetChild(2).gameObject);
                gotNear.Add(false);
                newPoliceCar.GetComponent<CarMotor>().crimeRate = this;
                newPoliceCar.transform.GetChild(2).GetComponent<EnemyController>().crimeRate = this;
                policeInsideCar.Add(false);
                aiDistance.Add(0);
            }
            policeIn = true;
        }
    }

    /// <summary>
    /// Returns the child of spawnPoints nearest the player among those farther than minDistToSpawn,
    /// or null if there is none.
    /// </summary>
    Transform GetClosestSpawnPoint(Transform spawnPoints)
    {
        Transform bestTarget = null;
        float closestDistance = Mathf.Infinity;
        foreach (Transform potentialTarget in spawnPoints)
        {
            var distanceToTarget = GetDistance(mainPlayer, potentialTarget);

            if (distanceToTarget < closestDistance && distanceToTarget > minDistToSpawn)
            {
                closestDistance = distanceToTarget;
                bestTarget = potentialTarget;
            }
        }
        return bestTarget;
    }

    private float GetDistance(Transform a, Transform b)
    {
        return Vector3.Distance(a.position, b.position);
    }

    /// <summary>
    /// Counts dead officers. When the count equals currentPoliceNum, crime is cleared, the wanted
    /// display is hidden and the count starts again for the next wave.
    /// </summary>
    public void PoliceDie(GameObject police)
    {
        // Removes the matching officer and its car from all five lists, destroys both and counts
        // the death; a call with an unknown object still reaches the check below without counting.
        for (int i = 0; i < policeAi.Count; i++)
        {
            if (policeAi[i] == police)
            {
                var tempAi = policeAi[i];
                var tempCar = policeCar[i];

                policeAi.RemoveAt(i);
                policeCar.RemoveAt(i);
                gotNear.RemoveAt(i);
                policeInsideCar.RemoveAt(i);
                aiDistance.RemoveAt(i);

                Destroy(tempAi);
                Destroy(tempCar);
                diedPolice++;
            }
        }
        if (diedPolice == currentPoliceNum)
        {
            currentCrime = 0;
            currentPoliceNum = 0;
            diedPolice = 0;
            policeIn = false;
            UIManager.Instance.ShowCrime(0);
        }
    }

    public void ResetCrime()
    {
        // The count is captured first because the lists shrink; removing index 0 that many times
        // empties them.
        int allPolice = policeAi.Count;
        // With no tracked officers, the score, counters and UI are left untouched.
        if (policeAi.Count > 0)
        {
            for (int i = 0; i < allPolice; i++)
            {
                var tempAi = policeAi[0];
                var tempCar = policeCar[0];

                policeCar.RemoveAt(0);
                policeAi.RemoveAt(0);
                gotNear.RemoveAt(0);
                policeInsideCar.RemoveAt(0);
                aiDistance.RemoveAt(0);

                Destroy(tempAi);
                Destroy(tempCar);
                currentPoliceNum--;
            }
            currentPoliceNum = 0;
            currentCrime = 0;
            diedPolice = 0;
            policeIn = false;
            UIManager.Instance.ShowCrime(0);
        }
    }

    /// <summary>
    /// Matches on the car object, destroys the car and its officer, and spawns replacements at once
    /// through LoadPolice, which appends new entries to the lists.
    /// </summary>
    public void ReSpawnCar(GameObject police)
    {
        for (int i = 0; i < policeCar.Count; i++)
        {
            if (policeCar[i] == police)
            {
                var tempAi = policeAi[i];
                var tempCar = policeCar[i];

                policeCar.RemoveAt(i);
                policeAi.RemoveAt(i);
                gotNear.RemoveAt(i);
                policeInsideCar.RemoveAt(i);

                Destroy(tempAi);
                Destroy(tempCar);

                aiDistance.RemoveAt(i);
                currentPoliceNum--;
                LoadPolice();
            }
        }
        // policeIn is cleared when fewer units are counted than are tracked.
        if(currentPoliceNum<policeAi.Count)
        policeIn = false;
    }

    /// <summary>
    /// Unlike ReSpawnCar, this destroys only the car object and leaves currentPoliceNum unchanged.
    /// </summary>
    public void DestroyCar(GameObject police)
    {
        for (int i = 0; i < policeCar.Count; i++)
        {
            if (policeCar[i] == police)
            {
                var tempCar = policeCar[i];

                policeCar.RemoveAt(i);
                policeAi.RemoveAt(i);
                gotNear.RemoveAt(i);
                policeInsideCar.RemoveAt(i);
                aiDistance.RemoveAt(i);
                Destroy(tempCar);
            }
        }
    }

    /// <summary>
    /// Marks the unit whose car matches as having come near the player.
    /// </summary>
    public void checkRange(GameObject police)
    {
        for (int i = 0; i < policeCar.Count; i++)
        {
            if (policeCar[i] == police)
            {
                gotNear[i] = true;
            }
        }
    }

    /// <summary>
    /// Flags the unit as inside its car, which cuts its despawn distance in CheckPlayerAIDistance
    /// to a third.
    /// </summary>
    public void CheckPoliceInCar(GameObject police)
    {
        for (int i = 0; i < policeCar.Count; i++)
        {
            if (policeCar[i] == police)
            {
                policeInsideCar[i] = true;
            }
        }
    }

    /// <summary>
    /// Passing false stops each car whose nav agent is active and enabled, and marks every officer
    /// not alive, which halts its chase and fire in EnemyController.Update; true resumes both.
    /// </summary>
    public void PauseAi(bool currentStat)
    {
        for (int i = 0; i < policeCar.Count; i++)
        {
            var tempAi = policeAi[i];
            var tempCar = policeCar[i];
            if(tempCar.GetComponent<CarMotor>().agent.isActiveAndEnabled)
            tempCar.GetComponent<CarMotor>().policeCarData.canMove = currentStat;
            tempAi.GetComponent<EnemyController>().alive = currentStat;

        }
    }

    /// <summary>
    /// Asks every officer and car to hold fire; on an officer this blocks shot damage for two
    /// seconds.
    /// </summary>
    public void DelayShoot()
    {
        for (int i = 0; i < policeAi.Count; i++)
        {
            policeAi[i].GetComponent<EnemyController>().DelayShoot();
            policeCar[i].GetComponent<CarMotor>().DelayShoot();
        }
    }

}
