/*
 * Pulls plastic objects toward a scene object named "TargetPos" while the magnet is on. When
 * released, the object drops, pays cash and becomes a projectile whose hits damage buildings,
 * vehicles, police and pedestrians. SetObject is the switch: true turns gravity off and enables
 * Update's pull, while false turns gravity back on and calls AddForce. AddForce arms canAttack
 * from objIdentity.canDestroy. collisionDetect runs on contact and again from Blast for every
 * rigidbody within 10 units. canBlast is cleared before the blast, so each object blasts at most
 * once.
 */
using UnityEngine;
using CRPC;

public class MagnetEffect : MonoBehaviour
{
    public enum Object_Type
    {
        policeCar,
        aiCar,
    }

    /// <summary>
    /// force and weight are both taken from objIdentity.objectWeight in Start.
    /// </summary>
    private Rigidbody m_rigidbody;
    private float force = 100;
    private float weight;
    private Transform m_player;
    public bool canMove = false;
    public bool alive = false;
    [SerializeField]
    private Transform targetPos;
    public Object_Type objType = Object_Type.aiCar;
    public objPropertise objIdentity = new objPropertise();
    [SerializeField]
    private bool canAttack = false;
    [SerializeField]
    private float radius = 5.0f;
    private bool canBlast = true;

    void Start()
    {
        // The target is looked up by name, so a "TargetPos" object must exist when Start runs.
        targetPos = GameObject.Find("TargetPos").transform;
        force = objIdentity.objectWeight;
        weight = objIdentity.objectWeight;
        m_rigidbody = GetComponent<Rigidbody>();
    }

    public void MoveTowardMagnet()
    {
        // Moves at a fixed 1 unit per second toward the target, regardless of the object's weight.
        transform.position = Vector3.MoveTowards(transform.position, targetPos.position, Time.deltaTime * 1f);
    }
    void Update()
    {
        if (alive)
        {
            if (canMove)
            {
                if (objIdentity.objProp == ObjectProp.plastic)
                {
                  // Once the object has been released and armed, it is no longer pulled.
                  if(!canAttack)
                    MoveTowardMagnet();
                }
            }
        }

    }

    public void SetObject(bool activeState = true)
    {

        // Objects that are not plastic ignore the magnet entirely.
        if (objIdentity.objProp == ObjectProp.plastic)
        {
            canMove = activeState;
            if (canMove)
            {
                // SetObject can run before Unity calls Start, so Start is invoked directly to fill
                // the rigidbody and target.
                if (m_rigidbody == null)
                {
                    Start();
                }
                m_rigidbody.useGravity = false;
                if (!alive)
                {
                    alive = true;
                }
                if (canAttack)
                {
                    canAttack = false;
                }
                    // Police cars also get their own motor reaction to the magnet.
                    if (objType == Object_Type.policeCar)
                    GetComponent<CarMotor>().MagnetoEffect();


            }
            else
            {
                if (m_rigidbody == null)
                {
                    Start();
                }
                m_rigidbody.useGravity = true;
                AddForce();
            }
        }
    }

    /// <summary>
    /// Release step: clearing alive stops Update's pull, and every release pays 200 cash whether or
    /// not the object can destroy anything.
    /// </summary>
    private void AddForce()
    {
            alive = false;
            UIManager.Instance.RecieveCash(200);

        // Arms collision damage only for objects marked canDestroy.
        canAttack = objIdentity.canDestroy;
        if(objType == Object_Type.aiCar)
            GetComponent<CarUser>().BlastVehicle();
        else if (objType == Object_Type.policeCar)
            GetComponent<CarMotor>().AddWindPower(2);

    }
    private void OnCollisionEnter(Collision col)
    {
        collisionDetect(col.gameObject);

    }
    private void Blast()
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

    private void collisionDetect(GameObject col)
    {
        // All effects below apply only after a release that armed canAttack.
        if (canAttack)
        {
            if (col.tag == "BuildingDestroy")
            {
                Shake shake;
                // A building's collider may sit on a child, so the Shake component is looked for
                // on the parent when it is not on the collider itself.
                if (col.GetComponent<Shake>() == null)
                    shake = col.transform.parent.GetComponent<Shake>();
                else
                    shake = col.GetComponent<Shake>();

                if (col.tag == "BuildingDestroy" &&
                    shake != null && shake.alive)
                {
                    // The building drops one stage after a 1-second delay and shakes for 120
                    // frames.
                    shake.Fall(1);
                    shake.triggerShake(true, 120);
                }
            }

            if (col.tag == "Vehicle")
            {
                VehicleImpostor vehicle = col.gameObject.GetComponent<VehicleImpostor>();
                if (vehicle)
                {
                    vehicle.AddWindPower();
                }
            }


            // The first hit, made while canBlast is still true, pushes with force 2. Objects
            // reached by the later blast, when canBlast is false, get only 0.2.
            if (col.tag == "PoliceAI")
            {
                if (!canBlast)
                {
                    col.transform.GetComponent<EnemyController>().AddWindPower(0.2f);
                }
                else
                {
                    col.transform.GetComponent<EnemyController>().AddWindPower(2);
                }
            }
            if (col.tag == "PoliceCar")
            {
                Debug.Log(col.name+" "+ col.transform.position);
                if (!canBlast)
                {
                    col.GetComponent<CarMotor>().AddWindPower(0.2f);
                }
                else
                {
                    col.GetComponent<CarMotor>().AddWindPower(2);
                }
            }
            if (col.tag == "HumanArea")
            {
                Pedestrian ped = col.gameObject.GetComponent<Pedestrian>();
                if (ped)
                {
                    // The pedestrian is thrown away from this object.
                    Vector3 dir = ped.transform.position - transform.position;
                    // Fixed hit strength 2 and 1000 along the direction from this object to the
                    // pedestrian.
                    ped.Hit(dir, 2, 1000, true, false, false, true, "Hit from wind");
                }
            }

            // Road props do not start the blast. canBlast is cleared before Blast, so the
            // collisionDetect calls Blast makes cannot blast again.
            if (col.tag != "RoadProps")
                if (canAttack && canBlast)
                {
                    canBlast = false;
                    Blast();
                }
        }

    }
}
