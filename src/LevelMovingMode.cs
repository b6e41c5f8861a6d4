/// <summary>
/// Moving modes for a level; FreeMove is the only one.
/// </summary>
public enum LevelMovingMode
{
    FreeMove
}
