/*
 * Shows this overlay with or without its message child, or hides the whole overlay.
 */
using UnityEngine;

public class BetPanelCover : MonoBehaviour {
    public GameObject m_pobjMessage;
    public void Show(bool bMessage)
    {
        gameObject.SetActive(true);
        if (bMessage) m_pobjMessage.SetActive(true);
        else m_pobjMessage.SetActive(false);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
