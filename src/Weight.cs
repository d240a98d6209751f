/// <summary>
/// Weight classes, lightest first; objPropertise maps them to 50, 100, 200, 500, 1000 and 2000.
/// </summary>
public enum Weight
{
    veryLight,
    light,
    medium,
    heavy,
    veryHeavy,
    extraHeavy
}
