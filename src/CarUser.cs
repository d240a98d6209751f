using UnityEngine;

/// <summary>
/// A car driven by the AI; the magnet can blow it up.
/// </summary>
public class CarUser : MonoBehaviour
{
    [SerializeField]
    private GameObject explosionPrefab;

    public void BlastVehicle()
    {
        Instantiate(explosionPrefab, transform.position, transform.rotation);
    }
}
