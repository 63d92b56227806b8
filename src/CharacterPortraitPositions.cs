/// <summary>
/// Where the tutorial character stands on a portrait screen. Stored by value in tutorial assets, so
/// new entries go at the end.
/// </summary>
public enum CharacterPortraitPositions
{
    Bottom,
    Middle,
    Top
}
