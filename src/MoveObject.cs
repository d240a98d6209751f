/*
 * Extends the standard-assets waypoint tracker so a vehicle drives along its circuit until it
 * reaches the waypoint nearest the player, then stops and spawns a police object beside itself.
 * Start runs the base setup, waits two seconds for the main pedestrian and stores that waypoint's
 * sibling index as targetWaypoint. Update does nothing until canMove is set and the player is
 * known.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.Utility;

public class MoveObject : WaypointProgressTracker
{


    private int targetWaypoint;
    public bool canMove;
    public Transform mainPlayer;
    [SerializeField]
    private GameObject policePrefab;
    [SerializeField]
    private GameObject police;
    [SerializeField]
    private int carSpeed=4;

    IEnumerator Start()
    {
        base.Start();
        yield return new WaitForSeconds(2);
        mainPlayer = CRPC.Pedestrian.MAIN_PEDESTRIAN.transform;
        GetNearestWayPoint();
    }

    protected override void Update()
    {
        if (canMove && mainPlayer!=null)
        {
            base.Update();
            // Moves carSpeed units per second along its forward while turning smoothly toward the
            // tracker's target.
            transform.Translate(transform.forward * Time.deltaTime * carSpeed, Space.World);

            var targetDirection = target.position - transform.position;
            var rotation = Quaternion.LookRotation(targetDirection);
            transform.rotation = Quaternion.Lerp(transform.rotation, rotation, Time.deltaTime);
            Debug.Log(progressNum + " " + targetWaypoint);
            // Compares clamped progress with the stored sibling index, so it relies on sibling
            // order matching circuit order. Example: nearest waypoint index 5 stops the car when
            // progressNum reaches 5, and the police prefab appears 2 units to its right.
            if (Mathf.Clamp(progressNum, 0f, circuit.Length) == targetWaypoint)
            {
                canMove = false;
                police=Instantiate(policePrefab,transform.position+(transform.right*2),Quaternion.identity);
                Debug.Log("Shooting Mode Is Ready");
            }
        }
    }

    public void GetNearestWayPoint()
    {
        GetClosestWaypoint(circuit.Waypoints);
    }

    Transform GetClosestWaypoint(Transform[] waypoints)
    {
        Transform bestTarget = null;
        float closestDistanceSqr = Mathf.Infinity;
        Vector3 currentPosition = mainPlayer.position;
        foreach (Transform potentialTarget in waypoints)
        {
            Vector3 directionToTarget = potentialTarget.position - currentPosition;
            // Squared distances keep the same ordering without a square root.
            float dSqrToTarget = directionToTarget.sqrMagnitude;
            if (dSqrToTarget < closestDistanceSqr)
            {
                closestDistanceSqr = dSqrToTarget;
                bestTarget = potentialTarget;
            }
        }
        targetWaypoint = bestTarget.GetSiblingIndex();
        Debug.Log(targetWaypoint);
        return bestTarget;
    }
}
