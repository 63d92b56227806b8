using UnityEngine;

// The popup of a message; its accept button hands it to MessageManager once.
public class Message : UIPopUp
{
    [SerializeField]
    private tk2dUIItem m_acceptButton;

    private bool m_accepted;

    private void Awake()
    {
        if (m_acceptButton != null)
        {
            m_acceptButton.OnClick += Accept;
        }
    }

    public override void SetupPopup(UIPopupData data)
    {
        base.SetupPopup(data);

        MessageData messageData = data as MessageData;
        if (messageData != null && messageData.OnMessageShown != null)
        {
            messageData.OnMessageShown(this);
        }
    }

    // A message consumed while it shows (e.g. taken back by the server) closes.
    private void Update()
    {
        if (!MessageManager.Instance.IsRegistered(Data as MessageData))
        {
            DismissPopup();
        }
    }

    public void Accept()
    {
        if (!m_accepted)
        {
            m_accepted = true;
            MessageManager.Instance.AcceptMessage(Data as MessageData);
        }
    }
}
