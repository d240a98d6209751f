/*
 * Drives a destructible building. Start measures its renderer height to choose how many fall
 * stages it has and how far each one drops, then builds per-stage health thresholds and drop
 * distances. triggerFall, reached through Fall or hitByBullet, starts one stage, which Update
 * eases down until it is within 0.1 of the target. When stages run out, alive becomes false and
 * the UI is told. triggerShake jitters the building for a set number of frames and vibrates the
 * device.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CRPC;

public class Shake : MonoBehaviour
{
    [SerializeField]
    private float speed = 25f; // how fast it shakes
    [SerializeField]
    private float amount = 0.04f; // how much it shakes
    public bool readyForShake = false;

    [SerializeField]
    private bool debug = false;
    public bool startMovingDown = false;
    private int stage = 0;

    private int currentStage = 0;
    private float buildingHeight = 0;
    private float movingHeight = 0;
    /// <summary>
    /// Paired arrays: the last height bound the building exceeds picks its stage count. For
    /// example, a height of 30 exceeds 0 and 20, giving 2 stages, and a height of 180 gives 3.
    /// </summary>
    float[] heightRange = new float[] { 0, 20, 40, 150, 200 };
    int[] buildingFallStages = new int[] { 2, 2, 3, 3, 3 };
    int[] healthOnStages = new int[0];
    int[] fallOnStages = new int[0];
    private Vector3 targetPos;
    private float buildingHealth = 100;
    private int buildingCurrentHealth = 100;
    private float fallspeed = 0.04f;
    private int shakeTime = 0;
    public bool alive = false;
    bool takeCollision = true;

    void Start()
    {
        alive = true;
        takeCollision = true;
        currentStage = 0;
        buildingCurrentHealth = (int)buildingHealth;

        if (gameObject.tag == "BuildingDestroy")
        {
           
            if (transform.GetComponent<Renderer>() != null)
            {
                buildingHeight = transform.GetComponent<Renderer>().bounds.size.y;
            }
            else
            {
                buildingHeight = transform.GetChild(0).GetComponent<Renderer>().bounds.size.y;
            }
            for (int i = 0; i < heightRange.Length; i++)
            {
                if (buildingHeight > heightRange[i])
                {
                    stage = buildingFallStages[i];
                }

            }

            // Per-stage drop, kept between 2 and 100. For example, a height of 30 with 2 stages
            // gives 15, and 300 with 3 stages gives 100.
            movingHeight = Mathf.Clamp(buildingHeight / stage, 2, 100);
            if (movingHeight == float.PositiveInfinity)
                movingHeight = 2;


            if (debug)
                Debug.Log(stage + " < - > " + buildingHeight + " < - > " + movingHeight);
        }
        // Objects not tagged BuildingDestroy keep stage 0, which leaves these arrays empty.
        healthOnStages = new int[stage];
        fallOnStages = new int[stage];

        for (int i = stage - 1; i >= 0; i--)
        {
            // Integer thresholds of 100 / stage × i. For 3 stages these are 0, 33 and 66.
            healthOnStages[i] = (int)buildingHealth / stage * i;
            if (i == stage - 1)
            {
                // The final stage drops 50 units more than the others.
                fallOnStages[i] = (int)movingHeight + 50;
            }
            else
                fallOnStages[i] = (int)movingHeight;
        }
        targetPos = new Vector3(transform.position.x, (transform.position.y - movingHeight), transform.position.z);
        if (debug)
            Debug.Log(fallOnStages[currentStage] + " " + targetPos);
    }

    void Update()
    {
        if (startMovingDown && stage != 0 && gameObject.tag == "BuildingDestroy")
        {
            // Each frame moves 4% of the remaining distance, so the drop eases out and ends once
            // it is under 0.1.
            transform.position = Vector3.Lerp(transform.position, targetPos, fallspeed);
            float dist = Vector3.Distance(transform.position, targetPos);
            if (dist < 0.1f)
            {
                startMovingDown = false;
                // stage counts the stages left, and currentStage indexes fallOnStages for the next
                // drop.
                stage--;
                if (stage <= 0)
                {

                    alive = false;
                    UIManager.Instance.BuildingDistructionStatus();
                    if (debug)
                        Debug.Log(fallOnStages[currentStage]);
                }
                else
                {
                    // The next target is only set here. Update does not move again until
                    // startMovingDown is set by another triggerFall.
                    currentStage++;
                    targetPos = new Vector3(transform.position.x,
                        (transform.position.y - fallOnStages[currentStage])
                        , transform.position.z);
                }
            }
        }
        // Shakes once per frame for shakeTime frames, adding the same sine offset to x and z.
        // Because the offsets add onto the current position, the building drifts rather than
        // returning to its start.
        if (readyForShake && shakeTime > 0)
        {
            Vector3 v3position = transform.position;
            v3position.x = (Mathf.Sin(Time.time * speed) * amount) + v3position.x;
            v3position.z = (Mathf.Sin(Time.time * speed) * amount) + v3position.z;

            transform.position = v3position;

            shakeTime--;
            if (shakeTime <= 0)
            {
                shakeTime = 0;
                readyForShake = false;
            }
        }
    }

    public void triggerShake(bool shakeInput, int sTime)
    {
        readyForShake = shakeInput;
        shakeTime = sTime;
        VibratePhone();
    }

    public void triggerFall(int healthDown = 100)
    {
        // After a fall starts, further triggers are ignored for 3 seconds and once the building is
        // down.
        if (!alive || !takeCollision)
            return;
        MainManager.MAIN_MANAGER.soundManager.BuildingDestruction(transform);
        VibratePhone();
        takeCollision = false;
        StartCoroutine(waitForNextCollison(3.0f));
        GameObject particalContainer = GameObject.Find("ParticalContainer");
        // Moves the shared particle container, found by name, under the building at height 0, then
        // starts its dust burst.
        particalContainer.transform.position = new Vector3(transform.position.x,0, transform.position.z);
        startMovingDown = true;
        UIManager.Instance.RecieveCash(100);
        particalContainer.GetComponent<ParticalManager>().particleEmission(true);
    }

    public void Fall(float delay)
    {
        StartCoroutine(fallDelay(delay));
    }
    public IEnumerator fallDelay(float delay)
    {
        yield return new WaitForSeconds(delay);

        triggerFall(0);
    }
    private IEnumerator waitForNextCollison(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        takeCollision = true;
    }

    /// <summary>
    /// A stage falls only when health lands exactly on a threshold. With thresholds 0, 33 and 66
    /// and hits of 17, health goes 83 then 66 (a fall), then 49 then 32, skipping 33.
    /// </summary>
    public void hitByBullet(int damageInput)
    { 
        buildingCurrentHealth -= damageInput;

        for (int i = 0; i < stage; i++)
        {
            if (buildingCurrentHealth == healthOnStages[i])
            {
                triggerFall(healthOnStages[i]);
            }
        }
    }
    public void VibratePhone()
    {
        // Camera shake needs a CameraShake component on the main camera. Device vibration also
        // depends on the global vibration setting.
        Camera.main.GetComponent<CameraShake>().ShakeCamera(1.0f, 1.0f);
        if (MainManager.MAIN_MANAGER.vibrationOnOff)
        {
            Handheld.Vibrate();
        }
    }
}
