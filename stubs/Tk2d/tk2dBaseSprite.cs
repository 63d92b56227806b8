// Stand-in for 2D Toolkit's sprites (tk2dBaseSprite, tk2dSprite): they hold the sprite chosen and
// the colour set on them, nothing is drawn; written for this project, not the toolkit's code.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    [SerializeField]
    private Color m_color = Color.white;

    [SerializeField]
    private int m_spriteId = -1;

    [SerializeField]
    private string m_spriteName;

    public Color color
    {
        get { return m_color; }
        set { m_color = value; }
    }

    public int spriteId
    {
        get { return m_spriteId; }
        set { SetSprite(value); }
    }

    // Host: the name given to SetSprite(string) (null after SetSprite(int)).
    public string CurrentSpriteName
    {
        get { return m_spriteName; }
    }

    public void SetSprite(int newSpriteId)
    {
        m_spriteId = newSpriteId;
        m_spriteName = null;
    }

    // There is no sprite collection here, so every name is taken.
    public bool SetSprite(string spriteName)
    {
        m_spriteId = -1;
        m_spriteName = spriteName;
        return true;
    }
}

public class tk2dSprite : tk2dBaseSprite
{
}
