// The names double as the sprite names of their icons.
public enum BoostType
{
    RemovePiece,
    Swapsie
}
