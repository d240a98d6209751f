/// <summary>
/// The meal chart: names, prices and energy, in the order of Health.GetHealth's cases.
/// </summary>
public static class MealStatic
{
    public static string[] mealNameContainer = { "FRENCH FRIES", "SANDWICH", "TOCO", "HOT DOG", "BURGER", "PIZZA" };
    public static int[] mealPriceContainer = { 100, 250, 500, 750, 1000, 1500 };
    public static int[] mealEnergy = { 20, 40, 50, 70, 80, 100 };
}
