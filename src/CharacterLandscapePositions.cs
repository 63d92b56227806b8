/// <summary>
/// Where the tutorial character stands on a landscape screen. Stored by value in tutorial assets,
/// so new entries go at the end.
/// </summary>
public enum CharacterLandscapePositions
{
    Left,
    Centre,
    Right
}
