/// <summary>
/// What kind of road object a prop is.
/// </summary>
public enum RoadObjectTag
{
    bannerPole
}
