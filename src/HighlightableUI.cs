using ZalviZo;

/// <summary>
/// The UI layer that can highlight HUD elements and board cells for the tutorial. Its presence is
/// what lets BoardTutorialRunner point at HUD buttons.
/// </summary>
public class HighlightableUI : Singleton<HighlightableUI>
{
}
