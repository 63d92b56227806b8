using UnityEngine;
using ZalviZo;

    //
    // @description    This popup class is responsible for asking the user to allow push
    //                 notifications (also holds a static method for checking if the user allowed
    //                 push notifications).
    //
public class PushNotificationPopup : MonoBehaviour
{
    [SerializeField] private tk2dUIItem m_acceptButton;
    [SerializeField] private tk2dUIItem m_declineButton;
    [SerializeField] private tk2dTextMesh m_bodyTextMesh;

    /// <summary>
    /// PlayerPrefs key set to 1 once the player accepts.
    /// </summary>
    private static string s_dialogPlayerPrefsKey = "NativeDialogWasShown";

    public void Setup(string namedTextKey)
    {
        m_bodyTextMesh.text = Singleton<LanguageProvider>.Instance.GetNamedTextImmediate(namedTextKey);
    }

    private void Start()
    {
        m_acceptButton.OnClick += HandleAccept;
        m_declineButton.OnClick += HandleDecline;

		Singleton<AmplitudeAnalytics>.Instance.ShowAskForNotificationPermissionPrompt();
    }

    /// <summary>
    /// Only acceptance is stored; declining writes nothing, so the popup can ask again later.
    /// </summary>
    private void HandleAccept()
    {
        // No more native dialogs - the player consented
        SetHasEnabledNotifications();

        Singleton<AmplitudeAnalytics>.Instance.RespondToAskForNotificationPermissions(true);

        Singleton<UIPopupManager>.Instance.DismissCurrentPopup();
    } 

    private void HandleDecline()
    {
        Singleton<AmplitudeAnalytics>.Instance.RespondToAskForNotificationPermissions(false);

        Singleton<UIPopupManager>.Instance.DismissCurrentPopup();
    }

    private void OnDestroy()
    {
        m_acceptButton.OnClick -= HandleAccept;
        m_declineButton.OnClick -= HandleDecline;
    }

    //
    // Methods for checking if player already wants push notifications.
    //
    public static bool GetHasEnabledNotifications()
    {
        //fix for not showing push notification popup in iOS: override iOS support
        bool hasEnabledNotifications = true;

        return hasEnabledNotifications;
    }

    private static void SetHasEnabledNotifications()
    {
        PlayerPrefsWrapper.SetInt(s_dialogPlayerPrefsKey, 1);
        PlayerPrefsWrapper.Save();
    }
}
