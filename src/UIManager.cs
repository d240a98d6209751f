using UnityEngine;
using UnityEngine.UI;
using CRPC;

/// <summary>
/// Shows cash, stamina, the wanted level and the count of destroyed buildings.
/// </summary>
public class UIManager : MonoBehaviour
{
    public static UIManager Instance;
    public CarHealth carhealth;
    [SerializeField]
    private Text cashText;
    [SerializeField]
    private Text staminaText;
    [SerializeField]
    private Text crimeText;
    [SerializeField]
    private Text buildingText;
    private int destroyedBuildings;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        UpdateCash();
    }

    /// <summary>
    /// Cash is saved as soon as it is received.
    /// </summary>
    public void RecieveCash(int cash)
    {
        ConfigSaver.CONFIG_SAVER.parameters.actualTotalCash += cash;
        ConfigSaver.CONFIG_SAVER.SaveConfig();
        UpdateCash();
    }

    public void UpdateCash()
    {
        cashText.text = "$ " + ConfigSaver.CONFIG_SAVER.parameters.actualTotalCash;
    }

    public void ShowStamina(float stamina)
    {
        staminaText.text = ((int)stamina).ToString();
    }

    /// <summary>
    /// Level 0 hides the wanted level.
    /// </summary>
    public void ShowCrime(int level)
    {
        crimeText.gameObject.SetActive(level > 0);
        crimeText.text = level.ToString();
    }

    public void BuildingDistructionStatus()
    {
        destroyedBuildings++;
        buildingText.text = destroyedBuildings.ToString();
    }
}
