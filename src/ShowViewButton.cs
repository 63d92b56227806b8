/*
 * Deactivates its game object when it starts, so the button is hidden from its first frame.
 */
using UnityEngine;

public class ShowViewButton : MonoBehaviour
{
    [SerializeField]
    private tk2dUIItem m_uiItem;

    private void Start()
    {
        gameObject.SetActive(false);
    }

    private void HandleOnClick()
    {

    }
}
