/*
 * Makes a road prop breakable and, when it is plastic, pullable toward a magnet target and then
 * throwable as a projectile. After a three-second start delay it reads weight and material from
 * ObjectIdentity, makes sure a Rigidbody exists and starts taking hits. triggerRoadProps takes
 * damage from 100 health, with a one-second cooldown between hits, and pays cash when the prop
 * breaks or when asked to. SetObject switches the pull: turning it off restores gravity, arms the
 * prop and throws it along the player's facing; an armed prop that touches anything not tagged
 * RoadProps explodes once, affects rigidbodies within 10 units and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class DestroyRoadProps : MonoBehaviour
{

    public bool alive = false;
    private int buildingCurrentHealth = 100;

    /// <summary>
    /// Cleared on each accepted hit and set again one second later by waitForNextCollison, so hits
    /// in between are ignored.
    /// </summary>
    private bool takeCollision = true;

    public objPropertise objIdentity = new objPropertise();
    private Rigidbody m_rigidbody;
    private float force = 100;
    private float weight;

    [SerializeField]
    private float radius = 5.0f;
    [SerializeField]
    private float power = 200.0f;
    /// <summary>
    /// Lets the explosion happen only once, even though Blast feeds more objects back through
    /// collisionDetect.
    /// </summary>
    private bool canBlast = true;
    private Transform m_player;
    public bool canMove;
    [SerializeField]
    private Transform targetPos;
    [SerializeField]
    private bool canAttack = false;
    [SerializeField]
    GameObject m_Explosion;

    /// <summary>
    /// Without an ObjectIdentity component, objIdentity keeps its default and m_rigidbody stays
    /// null, so AddForce does nothing.
    /// </summary>
    IEnumerator Start()
    {

        yield return new WaitForSeconds(3);
        alive = true;
        takeCollision = true;
        if (GetComponent<ObjectIdentity>())
        {
            objIdentity = GetComponent<ObjectIdentity>().myIdentity;
            targetPos = GameObject.Find("TargetPos").transform;
            force = objIdentity.objectWeight;
            weight = objIdentity.objectWeight;
            if (GetComponent<Rigidbody>() == null)
            {
                gameObject.AddComponent<Rigidbody>();
            }
            m_rigidbody = GetComponent<Rigidbody>();
            m_rigidbody.mass = weight;
        }
        m_player = CRPC.Pedestrian.MAIN_PEDESTRIAN.transform;
    }

    void Update()
    {
        if (alive)
        {
            // Only plastic props are pulled, and only until they are armed for attack.
            if (canMove && objIdentity.objProp == ObjectProp.plastic && canAttack==false)
            {   
                MoveTowardMagnet();
            }
        }
    }

    public void triggerRoadProps(float damage, bool freeCashGivers, string hitBy)
    {
        if (!alive || !takeCollision) return;
        CRPC.MainManager.MAIN_MANAGER.soundManager.CarHit();
        takeCollision = false;
        StartCoroutine(waitForNextCollison(1));
        // A car hit always deals 100, enough to break a prop at full health.
        if (hitBy == "HitByCar")
        {
            damage = 100;
        }
        foreach (var col in GetComponents<Collider>())
        {
            col.enabled = true;
        }
        // Example: 40 damage leaves 60; a second 40 after the cooldown leaves 20; a third takes it
        // to -20 and the prop is destroyed.
        buildingCurrentHealth -= (int)damage;
        if (buildingCurrentHealth <= 0)
        {
            alive = false;
            StartCoroutine(destroyObject(2));
            UIManager.Instance.RecieveCash(200);
        }
        else if (freeCashGivers)
        {
            UIManager.Instance.RecieveCash(200);
        }
        // Dropping the tag stops tag-based lookups from finding this prop again after its first
        // accepted hit.
        gameObject.tag = "Untagged";

    }

    IEnumerator WaitAndDeactiveGameObject(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        disableObject();
    }
    IEnumerator waitForNextCollison(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        takeCollision = true;
    }
    /// <summary>
    /// Waits twice, so destruction comes 2 × waitTime later, 4 seconds for the 2 passed in.
    /// </summary>
    IEnumerator destroyObject(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        yield return new WaitForSeconds(waitTime);
        Destroy(gameObject);

    }

    /// <summary>
    /// Throws the prop with an impulse of 2000 along the player's forward, then deals 100 damage
    /// with a cash reward; that hit is skipped if the prop is dead or still in its cooldown.
    /// </summary>
    public void AddForce()
    {
        if (m_rigidbody != null)
        {
            m_rigidbody.AddForce(m_player.forward * 2000, ForceMode.Impulse);
            objIdentity.alive = false;
            triggerRoadProps(100f, true, "wind");
        }
    }

    public void MoveTowardMagnet()
    {
        // Moves straight toward targetPos at 1 unit per second, ignoring physics.
        transform.position = Vector3.MoveTowards(transform.position, targetPos.position, Time.deltaTime * 1f);
    }

    /// <summary>
    /// Only plastic props react. true turns gravity off so the pull can lift the prop; false turns
    /// gravity back on, arms the prop if it can destroy, lets it hit pedestrians and throws it.
    /// </summary>
    public void SetObject( bool activeState=true)
    {
        if (objIdentity.objProp == ObjectProp.plastic)
        {
            canMove = activeState;
            if (canMove)
            {
                m_rigidbody.useGravity = false;
            }
            else
            {
                m_rigidbody.useGravity = true;
                canAttack = objIdentity.canDestroy;
                objIdentity.killPeds = true;
                AddForce();
            }
        }
    }


    private void OnCollisionEnter(Collision col)
    {
        collisionDetect(col.gameObject);
    }

    void Blast()
    {
        Vector3 explosionPos = transform.position;
        Collider[] colliders = Physics.OverlapSphere(explosionPos, 10);
        foreach (Collider hit in colliders)
        {
            Rigidbody rb = hit.GetComponent<Rigidbody>();
            if (rb != null)
            {
                collisionDetect(hit.gameObject);
            }
        }
    }

    void collisionDetect(GameObject col)
    {
        // Pedestrians are hit whenever the prop may kill or is armed; every other reaction below
        // needs it to be armed.
        if (objIdentity.killPeds || canAttack)
        {
            if (col.tag == "HumanArea")
            {
                CRPC.Pedestrian ped = col.gameObject.GetComponent<CRPC.Pedestrian>();
                if (ped)
                {
                    Vector3 carPos = CRPC.Pedestrian.MAIN_PEDESTRIAN.transform.position;
                    ped.Hit(ped.transform.position - carPos, 2f, 1000f, true, false, false, true, "Hit from wind");
                }
            }
        }

        if (canAttack)
        {
            if (col.tag == "BuildingDestroy")
            {
                Shake shake;

                // The Shake component is looked for on the hit object first, then on its parent.
                if (col.GetComponent<Shake>() == null)
                {
                    shake = col.transform.parent.GetComponent<Shake>();
                }
                else
                {
                    shake = col.GetComponent<Shake>();
                }

                if (col.tag == "BuildingDestroy" && shake != null && shake.alive == true)
                {
                    shake.Fall(1);
                    shake.triggerShake(true, 120);
                }
            }
            else if (col.tag == "Vehicle")
            {
                CRPC.VehicleImpostor vehicle = col.gameObject.GetComponent<CRPC.VehicleImpostor>();
                if (vehicle)
                {
                    vehicle.AddWindPower();
                }
            }
            else if (col.tag == "PoliceAI")
            {
                col.transform.GetComponent<EnemyController>().AddWindPower(2);
            }
            else if (col.tag == "PoliceCar")
            {
                col.GetComponent<CarMotor>().AddWindPower(2);
            }


        // Sits inside the armed branch, so only an armed prop explodes; Blast runs collisionDetect
        // on nearby rigidbodies, and canBlast is already false so they cannot set off a second
        // explosion.
        if (col.tag != "RoadProps" && canAttack && canBlast)
        {
            Instantiate(m_Explosion, transform.position, transform.rotation);
            canBlast = false;
            Blast();
            // The object is destroyed 0.2 seconds after the blast.
            Invoke("disableObject", 0.2f);
        }
        }
    }
    void disableObject()
    {
        Destroy(gameObject);
    }
}
