/// <summary>
/// Moments of the game at which rule-driven popups may be shown.
/// </summary>
public enum GameEventType
{
    OnStartScreenClose
}
