using System.Collections;
using UnityEngine;

// Shows a level's stars.
public class ScoreDisplay : MonoBehaviour
{
    [SerializeField] private GameObject[] m_stars;
    [SerializeField] private float m_delayBetweenStars = 0.2f;

    // The stars earned on the board's level (the selected one), switched on one after another.
    public IEnumerator DisplayStars(BoardTemplate board)
    {
        LevelReference level = Singleton<SelectedLevel>.Instance.Get();
        int stars = level != null ? Singleton<SaveData>.Instance.ProgressModel.GetStarsForLevel(level) : 0;
        foreach (GameObject star in m_stars)
        {
            star.SetActive(false);
        }

        for (int i = 0; i < stars && i < m_stars.Length; i++)
        {
            yield return new WaitForSeconds(m_delayBetweenStars);
            m_stars[i].SetActive(true);
        }
    }
}
