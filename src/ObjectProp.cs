/// <summary>
/// What an object is made of; only plastic ones answer the magnet.
/// </summary>
public enum ObjectProp
{
    plastic,
    metal
}
