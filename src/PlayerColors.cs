/// <summary>
/// In the order of GameManager's path parents and of the players' places in the session.
/// </summary>
public enum PlayerColors
{
    Blue,
    Green,
    Yellow,
    Red
}
