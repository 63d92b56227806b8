/// <summary>
/// The boosts of the game. The names double as the sprite names of their icons, so renaming a
/// member needs the sprite renamed too.
/// </summary>
public enum BoostType
{
    RemovePiece,
    Swapsie
}
