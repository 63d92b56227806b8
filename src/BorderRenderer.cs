using UnityEngine;

// One cell of the board's outline, at a grid position from -1 to width (and -1 to height). A cell
// outside the playing area shows an edge towards each side that has a playing space, and an outer
// corner towards each diagonal playing space whose two sides have none.
public class BorderRenderer : MonoBehaviour
{
    public class FilledMapWrapper
    {
        public bool[,] filledMap;
    }

    [SerializeField]
    private GameObject m_edgeTop;
    [SerializeField]
    private GameObject m_edgeBottom;
    [SerializeField]
    private GameObject m_edgeLeft;
    [SerializeField]
    private GameObject m_edgeRight;
    [SerializeField]
    private GameObject m_cornerTopLeft;
    [SerializeField]
    private GameObject m_cornerTopRight;
    [SerializeField]
    private GameObject m_cornerBottomLeft;
    [SerializeField]
    private GameObject m_cornerBottomRight;

    private int m_width;
    private int m_height;
    private FilledMapWrapper m_filledMap;

    public void SetUp(int x, int y, FilledMapWrapper filledMap, int width, int height)
    {
        m_filledMap = filledMap;
        m_width = width;
        m_height = height;

        bool self = IsFilled(x, y);

        bool top = !self && IsFilled(x, y + 1);
        bool bottom = !self && IsFilled(x, y - 1);
        bool left = !self && IsFilled(x - 1, y);
        bool right = !self && IsFilled(x + 1, y);

        SetShown(m_edgeTop, top);
        SetShown(m_edgeBottom, bottom);
        SetShown(m_edgeLeft, left);
        SetShown(m_edgeRight, right);

        SetShown(m_cornerTopLeft, !self && !top && !left && IsFilled(x - 1, y + 1));
        SetShown(m_cornerTopRight, !self && !top && !right && IsFilled(x + 1, y + 1));
        SetShown(m_cornerBottomLeft, !self && !bottom && !left && IsFilled(x - 1, y - 1));
        SetShown(m_cornerBottomRight, !self && !bottom && !right && IsFilled(x + 1, y - 1));
    }

    private bool IsFilled(int x, int y)
    {
        return x >= 0 && y >= 0 && x < m_width && y < m_height && m_filledMap.filledMap[x, y];
    }

    private static void SetShown(GameObject go, bool shown)
    {
        if (go != null)
        {
            go.SetActive(shown);
        }
    }
}
