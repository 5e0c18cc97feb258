/// <summary>
/// Stages of a friends match as MatchController sets them, idle to Running.
/// </summary>
public enum MatchStatus
{
    idle,
    searching,
    Found,
    Running
}
