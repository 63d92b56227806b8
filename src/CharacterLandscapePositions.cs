// Stored by value in tutorial assets: new entries go at the end.
public enum CharacterLandscapePositions
{
    Left,
    Centre,
    Right
}
