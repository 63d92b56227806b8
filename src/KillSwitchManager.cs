/*
 * Loads a JSON dictionary of named on/off switches through AssetVersionCatalogue and answers
 * queries about them by callback. Callers register a key and a callback with GetIsEnabled. If the
 * model is already loaded they are answered at once, and every registration is also kept so it is
 * answered again each time a new model arrives. Keys absent from the data read as enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using ZalviZo;

/// <summary>
/// Boolean values that switch system behaviour.
/// </summary>
public class KillSwitchManager : Singleton<KillSwitchManager>
{
    private class RegisteredCallback
    {
        public string m_key;
        public IsEnabledCallback m_callback;
    }

    public delegate void IsEnabledCallback(bool isEnabled);
    
    private KillSwitchModel m_killSwitchModel;

    private bool m_isLoaded = false;
    /// <summary>
    /// Asset name registered with AssetVersionCatalogue.
    /// </summary>
    private string m_fileIdentifier = "KillSwitchData";

    private List<RegisteredCallback> m_callbackList = new List<RegisteredCallback>();
    
    private void Start()
    {
        AssetVersionCatalogue.Instance.RegisterForAsset(m_fileIdentifier, GotKillSwitchData, null);
    }

    /// <summary>
    /// Returns true only when the text parses into a KillSwitchModel and all callbacks have run;
    /// any exception, including one thrown by a callback, is logged and reported as false.
    /// </summary>
    private bool GotKillSwitchData(DownloadableAsset da)
    {
        DebugLog.Log("[KillSwitchManager] Got that kill switch data: version " + da.FileVersion);

        bool identified = false;
        try
        {
            string killSwitchDataJSONLoaded = da.GetText();
            KillSwitchModel killSwitchModel = JsonConvert.DeserializeObject<KillSwitchModel>(killSwitchDataJSONLoaded);

            KillSwitchManager.Instance.HandleModelLoaded(killSwitchModel);

            identified = true;
        }
        catch
        {
            DebugLog.LogError("[KillSwitchManager] Failed to load kill switch!");
            identified = false;
        }

        return identified;
    }

    public void HandleModelLoaded(KillSwitchModel killSwitchModel)
    {
        m_killSwitchModel = killSwitchModel;

        // Every registered callback is re-invoked with the new model, so callers see updated
        // values after each download.
        foreach(RegisteredCallback callback in m_callbackList)
        {
            callback.m_callback(m_killSwitchModel.GetIsEnabled(callback.m_key));
        }
    }

    public void GetIsEnabled(string key, IsEnabledCallback callback)
    {
        if(m_killSwitchModel != null)
        {
            callback(m_killSwitchModel.GetIsEnabled(key));
        }

        // Registration happens even after an immediate answer, so one callback can fire twice for
        // the same load, and duplicate registrations are not filtered.
        RegisteredCallback registeredCallback = new RegisteredCallback();
        registeredCallback.m_callback = callback;
        registeredCallback.m_key = key;
        m_callbackList.Add(registeredCallback);
    }
}
