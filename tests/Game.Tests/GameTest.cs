using System.Linq;
using ChartboostSDK;
using com.adjust.sdk;
using Facebook.Unity;
using Helpshift;
using Holoville.HOTween;
using Parse;
using UnityEngine;
using WingroveAudio;

/// <summary>
/// Base of every test: each starts from a clean engine and clean SDK stand-ins, and the game's own
/// statics back at their start values. The helpers every area's tests share are here too.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        EngineHost.Reset();
        HOTween.Reset();
        ParseServer.Reset();
        WingroveRoot.Reset();
        AppStore.Reset();
        FB.Reset();
        Adjust.Reset();
        HelpshiftSdk.Reset();
        Chartboost.Reset();
        AdColony.Reset();
        EtceteraAndroid.Reset();
        ActivePiece.s_lastMovedNum = 0;
        WinterSpecialComboReaction.s_forceNextSpin = false;
        WinterSpecialComboReaction.s_forceNextSpinIndex = 0;
        Configuration.Current = new Configuration();
        Random.InitState(1);
    }

    // Frames of 1/30 s, as the example runs them.
    public static void Step(int frames = 1)
    {
        for (int i = 0; i < frames; i++)
        {
            EngineHost.Step(1f / 30f);
        }
    }

    // Fills serialized fields as the editor would: name, value, name, value...
    public static T Set<T>(T target, params object[] fields) => Popups.Set(target, fields);

    // Fills the language's named texts as the scene would: name, text, name, text...
    public static void Texts(params string[] namesAndTexts)
    {
        Set(ZalviZo.LanguageProvider.Instance, "m_namedTexts", Enumerable.Range(0, namesAndTexts.Length / 2)
            .Select(i => new ZalviZo.LanguageProvider.NamedTextEntry { m_name = namesAndTexts[2 * i], m_text = namesAndTexts[2 * i + 1] }).ToArray());
    }

    // Whether the analytics event was sent (its line in the log).
    public static bool Sent(string analyticsEvent) => EngineHost.LogMessages.Any(m => m.message.StartsWith("[AmplitudeAnalytics] " + analyticsEvent + "("));

    // An inactive holder of prefabs, kept across scene loads.
    public static GameObject Prefabs()
    {
        GameObject holder = Popups.Prefabs(null);
        Object.DontDestroyOnLoad(holder);
        return holder;
    }

    // The name of the popup on top, without "(Clone)"; null when none shows.
    public static string Popup()
    {
        UIPopUp popup = UIPopupManager.Instance.CurrentPopup;
        return popup == null ? null : popup.name.Replace("(Clone)", "");
    }
}
