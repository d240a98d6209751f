/*
 * Reacts to any collision of its rigidbody with a hit sound. When moving faster than 2 units per
 * second, it rewards hitting police and kills police on foot. At any speed, it drops a stage of a
 * destructible building and triggers road-prop destruction. Component lookups fall back to the
 * collider's parent for buildings and props.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CRPC;

public class ObjectKiller : MonoBehaviour
{
    public bool giveForce = false;
    private bool takeCollision = false;

    public float speed = 1.0f;

    public float damage = 25;

    public float damageRandomSplitter = 1.0f;


    private void OnCollisionEnter(Collision col)
    {
        // The hit sound plays on every contact, but SoundManagerA.CarHit skips it while an earlier
        // hit is still playing.
        MainManager.MAIN_MANAGER.soundManager.CarHit();
        // The speed check uses this object's own Rigidbody velocity, so the object must have one.
        if (GetComponent<Rigidbody>().velocity.magnitude > 2)
        {
            if (col.collider.tag == "PoliceAI" || col.collider.tag == "PoliceCar")
            {
                // Both police tags pay 500, but only PoliceAI is killed, with this transform
                // passed as the source.
                UIManager.Instance.RecieveCash(500);
                if (col.collider.tag == "PoliceAI")
                {

                    col.collider.GetComponent<EnemyController>().Die(transform);
                }
            }
        }

        if (col.collider.tag == "BuildingDestroy")
        {

            Shake shake;
            // Props and buildings may carry their component on the parent of the collider that was
            // hit.
            if (col.collider.GetComponent<Shake>() == null)
                shake = col.collider.transform.parent.GetComponent<Shake>();
            else
                shake = col.collider.GetComponent<Shake>();

            if (col.collider.tag == "BuildingDestroy" &&
                shake != null && shake.alive)
            {
                shake.Fall(1);
                shake.triggerShake(true, 120);
            }
        }
        if (col.collider.tag == "RoadProps")
        {
            DestroyRoadProps destroyRoadProps = null;
            if (col.collider.GetComponent<DestroyRoadProps>() == null)
                destroyRoadProps = col.collider.transform.parent.GetComponent<DestroyRoadProps>();
            else
                destroyRoadProps = col.collider.GetComponent<DestroyRoadProps>();

            if (destroyRoadProps != null)
            {
                // Passes a fixed strength of 1.0 and the "HitByCar" label.
                destroyRoadProps.triggerRoadProps(1.0f, true, "HitByCar");
            }
        }
    }

    private void OnTriggerEnter(Collider col)
    {
    }
    private IEnumerator waitForNextCollison(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        takeCollision = true;
    }
}
