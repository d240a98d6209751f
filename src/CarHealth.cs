using UnityEngine;
using UnityEngine.UI;
using CRPC;

/// <summary>
/// Health bar of the vehicle the player drives: it rides on that vehicle and shows the hits left.
/// </summary>
public class CarHealth : MonoBehaviour
{
    [SerializeField]
    private Text healthText;
    private RealVehicle vehicle;

    public void SetParent(Transform target)
    {
        transform.SetParent(target);
        transform.position = target.position;
        vehicle = target.GetComponent<RealVehicle>();
    }

    public void SetPlayerHealth(int bulletHits)
    {
        healthText.text = Mathf.Max(vehicle.maxBulletHits - bulletHits, 0).ToString();
    }
}
