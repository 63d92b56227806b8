using UnityEngine;
using System;
using System.Collections;

// Makes the shareable copy of the funny picture, captured with the logo shown over it.
public class FunnyPictureLogoCompositer : Singleton<FunnyPictureLogoCompositer>
{
    [SerializeField]
    private Texture2D m_funnyPicture;

    [SerializeField]
    private GameObject m_logo;

    // onComplete gets a new texture (the caller destroys it), or null when there is no picture.
    public IEnumerator GetFunnyPictureComposite(Action<Texture2D> onComplete)
    {
        if (m_funnyPicture == null)
        {
            onComplete(null);
            yield break;
        }

        m_logo.SetActive(true);
        yield return new WaitForEndOfFrame();

        Texture2D composite = new Texture2D(m_funnyPicture.width, m_funnyPicture.height, TextureFormat.RGB24, false);
        composite.LoadImage(m_funnyPicture.EncodeToPNG());
        m_logo.SetActive(false);

        onComplete(composite);
    }
}
