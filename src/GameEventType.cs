/// <summary>
/// Game events by name; the start screen closing is the only one.
/// </summary>
public enum GameEventType
{
    OnStartScreenClose
}
