/*
 * Copies one meal's sprite, price, name and calorie count from a serializable data record into the
 * UI Image and Text fields of a ButtonValue component; SetMealChart simply forwards to setValue.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class mealPropertise
{
	public Image mealImage;
	public Text mealPrice;
	public Text mealName;
	public Text mealCalorie;

	public void setValue(mealChartPropertise mcp)
	{
		mealImage.sprite = mcp.mealSprite;
		// The integer price gets a leading " $ ", so 12 shows as " $ 12".
		mealPrice.text = " $ " + mcp.MealPrice;
		mealName.text = mcp.MealName;
		mealCalorie.text = mcp.MealCalorie.ToString();
	}
}

[System.Serializable]
public class mealChartPropertise
{
	public Sprite mealSprite;
	public int MealPrice;
	public string MealName;
	public int MealCalorie;
}

public class ButtonValue : MonoBehaviour {
	public mealPropertise meal1 = new mealPropertise();

	public void SetMealChart(mealChartPropertise mcp)
	{
		meal1.setValue(mcp);
	}
}
