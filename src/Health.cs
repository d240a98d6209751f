/*
 * Drains the player's stamina over time according to how the main pedestrian moves. When stamina
 * hits zero, it freezes the pedestrian in an exhausted state and opens a meal chart where food
 * bought with saved cash restores it. Update lowers currentLife each frame and sends it to the UI.
 * checkAlive switches the pedestrian to the energy state, starts the exhaustion animation and
 * calls PauseAi(false). GetHealth stores a meal's price and energy, then opens either a confirm
 * panel or, when cash is short, a video-ad or rating panel. FinalDeal applies the stored meal,
 * charges and saves cash, and calls PauseAi(true). The MealChart flag links these calls, so
 * draining and re-triggering stop while the chart is open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CRPC;

public class Health : MonoBehaviour
{
    public Sprite[] mealSprite;
    public List<ButtonValue> _buttonValue;
    /// <summary>
    /// Stamina on a 0 to 100 scale. Update can push it below zero for one frame, but checkAlive
    /// then resets it to 0, and FinalDeal clamps it to 100.
    /// </summary>
    public float currentLife = 100f;
    /// <summary>
    /// Stamina lost per second. Update picks it fresh each frame from the pedestrian's movement
    /// flags.
    /// </summary>
    private float HealthDownRate = 1f;
    public mealChartPropertise[] m_mealChartPropertise = new mealChartPropertise[0];
    public GameObject MealChartPanel;
    private int mealIndex = 0;
    private float waitTime = 1.0f;
    /// <summary>
    /// energy and mealPrice are written by GetHealth and read by FinalDeal, so a meal must be
    /// picked before the deal is confirmed.
    /// </summary>
    private int energy;
    /// <summary>
    /// Reaching zero opens the meal chart only while this is true, and nothing in this class sets
    /// it.
    /// </summary>
    public bool alive = false;
    private int mealPrice;
    /// <summary>
    /// True from the moment of exhaustion until FinalDeal or MealChartToggle(false). While it is
    /// true, Update neither drains stamina nor starts checkAlive again.
    /// </summary>
    private bool MealChart = false;
    public GameObject videoAdPanel;
    /// <summary>
    /// One-off extra loss, added on the next draining frame and then cleared.
    /// </summary>
    public float damage = 0;
    void Start()
    {
        setChartValues();

    }

    // Update is called once per frame
    void Update()
    {
        // The energy state covers the exhaustion and eating sequence, so no draining happens
        // during it.
        if (Pedestrian.MAIN_PEDESTRIAN.pedState != Pedestrian.cPedState.energy)
        {
            if (Pedestrian.MAIN_PEDESTRIAN.alive)
            {
                if (Pedestrian.MAIN_PEDESTRIAN.Life > 0 && !MealChart)
                {
                    // While the player still has stamina, a last vehicle flagged dead is marked
                    // alive again.
                    if (MainManager.MAIN_MANAGER.lastRealVehicle != null &&
                        MainManager.MAIN_MANAGER.lastRealVehicle.alive == false)
                    {
                        MainManager.MAIN_MANAGER.lastRealVehicle.alive = true;
                    }
                    if (Pedestrian.MAIN_PEDESTRIAN != null)
                    {
                        // Running forward, or any backward, left or right input, costs 2 per
                        // second. Forward alone costs 1, standing with a last vehicle costs 0.5,
                        // and standing on foot costs 0.4. For example, walking forward drains a
                        // full 100 in 100 seconds, and running forward drains it in 50.
                        if ((Pedestrian.MAIN_PEDESTRIAN.actionRun &&
                            Pedestrian.MAIN_PEDESTRIAN.actionForward) ||
                            Pedestrian.MAIN_PEDESTRIAN.actionBackward ||
                            Pedestrian.MAIN_PEDESTRIAN.actionLeft ||
                            Pedestrian.MAIN_PEDESTRIAN.actionRight)
                        {
                            HealthDownRate = 2;
                        }
                        else if ((Pedestrian.MAIN_PEDESTRIAN.actionForward) ||
                                 Pedestrian.MAIN_PEDESTRIAN.actionBackward ||
                                 Pedestrian.MAIN_PEDESTRIAN.actionLeft ||
                                 Pedestrian.MAIN_PEDESTRIAN.actionRight)
                        {
                            HealthDownRate = 1;
                        }
                        else if (MainManager.MAIN_MANAGER.lastRealVehicle != null)
                        {
                            HealthDownRate = 0.50f;
                        }
                        else
                        {
                            HealthDownRate = 0.40f;
                        }
                    }
                    // Example at 50 fps walking forward with damage 3: 100 − (0.02 × 1 + 3) =
                    // 96.98.
                    currentLife -= (Time.deltaTime * HealthDownRate) + damage;
                    UIManager.Instance.ShowStamina(currentLife);
                    damage = 0;
                }
                // checkAlive sets MealChart straight away, so this coroutine starts only once per
                // exhaustion.
                if (currentLife <= 0 && !MealChart && alive)
                {
                    StartCoroutine(checkAlive());
                }
            }          
        }
    }
    private IEnumerator checkAlive()
    {
        MealChart = true;
        currentLife = 0;
        // Setting the energy state makes Update's first check fail, which halts all draining until
        // the state changes.
        Pedestrian.MAIN_PEDESTRIAN.pedState = Pedestrian.cPedState.energy;
        // The exhaustion animation only plays when there is no last vehicle, meaning the player is
        // on foot.
        if(MainManager.MAIN_MANAGER.lastRealVehicle==null)
        {
            Pedestrian.MAIN_PEDESTRIAN.actualAnimationName = "Exhausted_Anim_01";
            StartCoroutine(setAnimationStat());
        }
        MealChartPanel.SetActive(true);
        MainManager.MAIN_MANAGER.crimeRate.PauseAi(false);
        // currentLife is 0 at this point, so the close button is hidden and the player cannot
        // dismiss the chart without eating.
        closeBttnStat();
        yield return new WaitForSeconds(0.5f);
    }
    private IEnumerator setAnimationStat()
    {
        yield return new WaitForSeconds(0.5f);
        setSeconStage();
    }
    /// <summary>
    /// Recovery sequence after eating on foot: third exhausted pose after 0.5 s, energetic pose
    /// after another 0.5 s, and back to idle after 1.3 s more, 2.3 s in total.
    /// </summary>
    private IEnumerator setAnimationStatThree()
    {
        yield return new WaitForSeconds(0.5f);
        setThirdStage();
        yield return new WaitForSeconds(0.5f);
        setForthStage();
        yield return new WaitForSeconds(1.3f);
        Pedestrian.MAIN_PEDESTRIAN.pedState = Pedestrian.cPedState.idle;

    }
    public void setSeconStage()
    {
        Pedestrian.MAIN_PEDESTRIAN.actualAnimationName = "Exhausted_Anim_02";
    }
    public void setThirdStage()
    {
        Pedestrian.MAIN_PEDESTRIAN.actualAnimationName = "Exhausted_Anim_03";
    }
    public void setForthStage()
    {
        Pedestrian.MAIN_PEDESTRIAN.actualAnimationName = "Feelin_Energetic";
    }
    [SerializeField]
    private GameObject closeButton;
    /// <summary>
    /// Shows the meal chart's close button only while some stamina remains.
    /// </summary>
    public void closeBttnStat()
    {
        if (currentLife <= 0)
        {
            closeButton.SetActive(false);
        }
        else
        {
            closeButton.SetActive(true);
        }
    }
    [SerializeField]
    private GameObject FinalDealOnMeal;
    [SerializeField]
    private GameObject RateUsPanel;
    /// <summary>
    /// Called by meal buttons with the meal's display name. An unmatched name sets energy to 0 and
    /// leaves mealPrice unchanged.
    /// </summary>
    public void GetHealth(string mealType)
    {
        MainManager.MAIN_MANAGER.soundManager.clickSound();
        closeBttnStat();
        switch (mealType)
        {
            case "FRENCH FRIES":
                mealPrice = 100;
                energy = 20; mealIndex = 0;
                break;
            case "SANDWICH":
                mealPrice = 250;
                energy = 40; mealIndex = 1;
                break;
            case "TOCO":
                mealPrice = 500;
                energy = 50; mealIndex = 2;
                break;
            case "HOT DOG":
                mealPrice = 750;
                energy = 70; mealIndex = 3;
                break;
            case "BURGER":
                mealPrice = 1000;
                energy = 80; mealIndex = 4;
                break;
            case "PIZZA":
                mealPrice = 1500;
                energy = 100; mealIndex = 5;
                break;
            default:
                energy = 0;
                break;

        }
        // With enough cash, the confirm panel opens only if stamina is below 100. At full stamina
        // nothing opens.
        if(ConfigSaver.CONFIG_SAVER.parameters.actualTotalCash >= mealPrice)
        {
            if (currentLife < 100)
            {
                FinalDealOnMeal.SetActive(true);
            }
            
        }
        else
        {
            // When cash is short, it offers a rewarded video if one is ready and falls back to the
            // rating panel otherwise.
            if (IronSource.Agent.isRewardedVideoAvailable())
            {
                videoAdPanel.SetActive(true);
            }
            else
            {
                RateUsPanel.SetActive(true);
            }
        }

    }
    public void MealChartToggle(bool toggleState)
    {
        MealChart = toggleState;
    }

    /// <summary>
    /// Refills stamina to 100 with the feeding sound and no charge.
    /// </summary>
    public void getLifeFull()
    {
        MainManager.MAIN_MANAGER.soundManager.FoodFeed();
        currentLife = 100;
    }

    /// <summary>
    /// Gathers ButtonValue children in hierarchy order and appends them, so each call adds them
    /// again. Entry i of the meal data, mealSprite and the collected buttons is paired with chart
    /// slot i, so each must have at least m_mealChartPropertise.Length entries.
    /// </summary>
    public void setChartValues()
    {
        foreach (Transform child in MealChartPanel.transform)
        {

            if (child.GetComponent<ButtonValue>())
            {
                _buttonValue.Add(child.GetComponent<ButtonValue>());
            }


        }

        for (int i = 0; i < m_mealChartPropertise.Length; i++)
        {
            m_mealChartPropertise[i].MealName = MealStatic.mealNameContainer[i];
            m_mealChartPropertise[i].MealPrice = MealStatic.mealPriceContainer[i];
            m_mealChartPropertise[i].MealCalorie = MealStatic.mealEnergy[i];
            m_mealChartPropertise[i].mealSprite = mealSprite[i];
            _buttonValue[i].SetMealChart(m_mealChartPropertise[i]);

        }
    }

    /// <summary>
    /// Example: at 70 stamina, a burger adds 80, which clamps to 100 while still charging the full
    /// 1000 cash. From 0, pizza gives exactly 100.
    /// </summary>
    public void FinalDeal()
    {
        currentLife = Mathf.Clamp(currentLife + energy, 0, 100);
        ConfigSaver.CONFIG_SAVER.parameters.actualTotalCash -= mealPrice;
        // Cash is saved before the UI refresh, so the stored total matches what is shown.
        ConfigSaver.CONFIG_SAVER.SaveConfig();
        UIManager.Instance.UpdateCash();
        MainManager.MAIN_MANAGER.soundManager.FoodFeed();
        // On foot, the recovery animation runs and the idle state returns after 2.3 s. In a
        // vehicle, the idle state returns at once, which lets Update drain again.
        if (MainManager.MAIN_MANAGER.lastRealVehicle == null)
        {
            StartCoroutine(setAnimationStatThree());
        }
        else
        {
            Pedestrian.MAIN_PEDESTRIAN.pedState = Pedestrian.cPedState.idle;
        }
        FinalDealOnMeal.SetActive(false);
        MealChartPanel.SetActive(false);
        MealChart = false;
        MainManager.MAIN_MANAGER.crimeRate.PauseAi(true);
    }
   
}
