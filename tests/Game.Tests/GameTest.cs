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
/// statics back at their start values.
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
        Random.InitState(1);
    }
}
