// Stand-in for 2D Toolkit's tk2dTextMesh: holds the text and colour set on it, nothing is drawn;
// written for this project, not the toolkit's code.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    [SerializeField]
    private string m_text = "";

    [SerializeField]
    private Color m_color = Color.white;

    public string text
    {
        get { return m_text; }
        set { m_text = value; }
    }

    public Color color
    {
        get { return m_color; }
        set { m_color = value; }
    }

    // Host: how often Commit() was called.
    public int CommitCount { get; private set; }

    public void Commit()
    {
        CommitCount++;
    }
}
