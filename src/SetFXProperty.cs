/*
 * Tints the listed sprites and the listed renderers' materials with a colour chosen by the effect
 * colour, and writes the associated value through a format string onto every listed text mesh.
 * SetProperties does both in one call, and the text is written even when no tint applies.
 */
using UnityEngine;

// Tints an effect's parts in the effect colour and shows its associated value on its texts.
public class SetFXProperty : MonoBehaviour
{
    //------------------------------------------------------------------------
    // Tint by BoardEffects.EffectColor; None leaves the parts as they are.
    [SerializeField]
    private Color[] m_colours =
    {
        Color.white, new Color(1f, 0.2f, 0.2f), new Color(1f, 0.55f, 0.1f), new Color(1f, 0.9f, 0.2f),
        new Color(0.3f, 0.9f, 0.3f), new Color(0.25f, 0.5f, 1f), new Color(0.7f, 0.3f, 0.9f),
    };
    [SerializeField]
    private tk2dBaseSprite[] m_sprites = new tk2dBaseSprite[0];
    [SerializeField]
    private Renderer[] m_renderers = new Renderer[0];
    [SerializeField]
    private tk2dTextMesh[] m_valueTexts = new tk2dTextMesh[0];
    // e.g. "+{0}" shows "+5" for five moves awarded.
    [SerializeField]
    private string m_valueFormat = "+{0}";

    //------------------------------------------------------------------------
    public void SetProperties(BoardEffects.EffectColor fxColour, int associatedValue)
    {
        // The enum's integer value indexes m_colours, so a value past the array's end is skipped
        // instead of throwing; None also skips and leaves the current tint.
        if (fxColour != BoardEffects.EffectColor.None && (int)fxColour < m_colours.Length)
        {
            Color colour = m_colours[(int)fxColour];
            for (int i = 0; i < m_sprites.Length; ++i)
            {
                m_sprites[i].color = colour;
            }
            for (int i = 0; i < m_renderers.Length; ++i)
            {
                // Going through material gives each renderer its own material instance, so other
                // users of the shared material keep their colour.
                m_renderers[i].material.color = colour;
            }
        }

        for (int i = 0; i < m_valueTexts.Length; ++i)
        {
            m_valueTexts[i].text = string.Format(m_valueFormat, associatedValue);
            m_valueTexts[i].Commit();
        }
    }
    //------------------------------------------------------------------------
}
