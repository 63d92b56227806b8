/*
 * Reads every model from its JSON file once in Awake and keeps the models in memory for callers to
 * change through the properties. SaveModels writes them all back, and so does a pause. The status
 * model is stored locally only as its ObjectId, name, FacebookId and high scores, and it can also
 * be sent to the server through its own SaveAsync. Initialised gates writing, so a save requested
 * before the files are read cannot overwrite them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Newtonsoft.Json;

// The player's saved data, each model a JSON file under Application.persistentDataPath, read back when
// SaveData wakes (Initialised from then on; a new session is counted).
public class SaveData : Singleton<SaveData>
{
    public enum SaveType
    {
        LocalOnly,
        // The public status is sent to the server too.
        SyncUpToServer
    }

    private const string k_progressFileName = "ProgressModel.json";
    private const string k_settingsFileName = "SettingsModel.json";
    private const string k_boostFileName = "BoostModel.json";
    private const string k_tutorialProgressFileName = "TutorialProgressModel.json";
    private const string k_statusFileName = "StatusModel.json";

    /// <summary>
    /// The part of the status written to disk. Other status fields are not kept locally, and
    /// CurrentLevel is recomputed from progress on each read.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    private class SavedStatus
    {
        [JsonProperty]
        public string ObjectId;

        [JsonProperty]
        public string PlayerName;

        [JsonProperty]
        public string FacebookId;

        [JsonProperty]
        public IDictionary<string, object> HighScores;
    }

    /// <summary>
    /// Utc makes saved dates read back as UTC. Replace makes deserialised collections replace the
    /// fields' initialisers instead of adding to them.
    /// </summary>
    private static readonly JsonSerializerSettings s_jsonSettings = new JsonSerializerSettings
    {
        DateTimeZoneHandling = DateTimeZoneHandling.Utc,
        ObjectCreationHandling = ObjectCreationHandling.Replace,
        Formatting = Formatting.Indented
    };

    private bool m_initialised;

    private PlayerProgressModel m_progressModel = new PlayerProgressModel();
    /// <summary>
    /// Null until Awake or the first StatusModel read builds it.
    /// </summary>
    private PlayerStatusModel m_statusModel;
    private PlayerSettingsModel m_settingsModel = new PlayerSettingsModel();
    private PlayerBoostModel m_boostModel = new PlayerBoostModel();
    private PlayerTutorialProgressModel m_tutorialProgressModel = new PlayerTutorialProgressModel();

    public bool Initialised
    {
        get
        {
            return m_initialised;
        }
    }

    public PlayerProgressModel ProgressModel
    {
        get
        {
            return m_progressModel;
        }
    }

    // The public profile (the one friends see). Its CurrentLevel follows the progress of the main level set
    // (whose data may arrive after the save is read).
    public PlayerStatusModel StatusModel
    {
        get
        {
            if (m_statusModel == null)
            {
                m_statusModel = new PlayerStatusModel();
            }
            AreaDataManager areaDataManager = AreaDataManager.Instance;
            // Each read recomputes CurrentLevel; without an AreaDataManager, the null set name
            // resolves to the current set.
            m_statusModel.CurrentLevel = m_progressModel.GetNextLevelToComplete(areaDataManager != null ? areaDataManager.GetDefaultLevelSet() : null);
            return m_statusModel;
        }
    }

    public PlayerSettingsModel SettingsModel
    {
        get
        {
            return m_settingsModel;
        }
    }

    public PlayerBoostModel BoostModel
    {
        get
        {
            return m_boostModel;
        }
    }

    public PlayerTutorialProgressModel TutorialProgressModel
    {
        get
        {
            return m_tutorialProgressModel;
        }
    }

    private void Awake()
    {
        m_progressModel = LoadModel<PlayerProgressModel>(k_progressFileName);
        m_settingsModel = LoadModel<PlayerSettingsModel>(k_settingsFileName);
        m_boostModel = LoadModel<PlayerBoostModel>(k_boostFileName);
        m_tutorialProgressModel = LoadModel<PlayerTutorialProgressModel>(k_tutorialProgressFileName);

        // Never null, since LoadModel falls back to a new instance.
        SavedStatus savedStatus = LoadModel<SavedStatus>(k_statusFileName);
        m_statusModel = new PlayerStatusModel();
        m_statusModel.ObjectId = savedStatus.ObjectId;
        m_statusModel.PlayerName = savedStatus.PlayerName;
        m_statusModel.FacebookId = savedStatus.FacebookId;
        m_statusModel.HighScores = savedStatus.HighScores;

        // Progress is loaded first, so the session count and first-session facts apply to the
        // saved data and not to a fresh model.
        m_progressModel.BeginNewSession(DateTime.UtcNow);

        // Set last, so SaveModels writes nothing (unless forced) until every model is in memory.
        m_initialised = true;
    }

    // A missing or unreadable file leaves that model fresh.
    private T LoadModel<T>(string fileName) where T : class, new()
    {
        string path = GetPath(fileName);

        try
        {
            if (FileSystem.Provider.Exists(path, FileSystem.FileType.SaveData))
            {
                T model = JsonConvert.DeserializeObject<T>(FileSystem.Provider.ReadAllText(path, FileSystem.FileType.SaveData), s_jsonSettings);
                // A file holding JSON null deserialises to null and also falls back to a fresh
                // model.
                if (model != null)
                {
                    return model;
                }
            }
        }
        catch (Exception e)
        {
            DebugLog.LogError("[SaveData] Could not read " + fileName + ": " + e.Message);
        }

        return new T();
    }

    // Before the saved data has been read nothing is written (empty models must not replace the player's
    // files) unless forced. onComplete gets whether everything was written.
    public void SaveModels(SaveType saveType, bool force, Action<bool> onComplete = null)
    {
        if (!m_initialised && !force)
        {
            DebugLog.LogWarning("[SaveData] Save skipped: the saved data has not been read yet");
            if (onComplete != null)
            {
                onComplete(false);
            }
            return;
        }

        bool success = true;

        // The server send runs before the local writes, and its failure does not stop them.
        if (saveType == SaveType.SyncUpToServer)
        {
            success &= SyncStatusModelUpToServer();
        }

        // The &= operator on bool does not short-circuit, so every file is attempted even after a
        // failure; success ends false if any step failed.
        success &= SaveModel(k_progressFileName, m_progressModel);
        success &= SaveModel(k_settingsFileName, m_settingsModel);
        success &= SaveModel(k_boostFileName, m_boostModel);
        success &= SaveModel(k_tutorialProgressFileName, m_tutorialProgressModel);
        // Built through StatusModel, which creates the status model if it is missing.
        success &= SaveModel(k_statusFileName, MakeSavedStatus());

        if (onComplete != null)
        {
            onComplete(success);
        }
    }

    private bool SyncStatusModelUpToServer()
    {
        try
        {
            // Only a task that is already faulted or cancelled at this point, or a thrown
            // exception, counts as failure; the send itself is not awaited.
            Task saveTask = StatusModel.SaveAsync();
            if (saveTask.IsFaulted || saveTask.IsCanceled)
            {
                DebugLog.LogError("[SaveData] The status could not be sent to the server");
                return false;
            }
            return true;
        }
        catch (Exception e)
        {
            DebugLog.LogError("[SaveData] The status could not be sent to the server: " + e.Message);
            return false;
        }
    }

    private SavedStatus MakeSavedStatus()
    {
        PlayerStatusModel status = StatusModel;
        SavedStatus savedStatus = new SavedStatus();
        savedStatus.ObjectId = status.ObjectId;
        savedStatus.PlayerName = status.PlayerName;
        savedStatus.FacebookId = status.FacebookId;
        savedStatus.HighScores = status.HighScores;
        return savedStatus;
    }

    /// <summary>
    /// Logs and returns false on any write failure instead of throwing, so SaveModels can combine
    /// the results.
    /// </summary>
    private bool SaveModel(string fileName, object model)
    {
        try
        {
            FileSystem.Provider.WriteAllText(GetPath(fileName), FileSystem.FileType.SaveData, JsonConvert.SerializeObject(model, s_jsonSettings));
            return true;
        }
        catch (Exception e)
        {
            DebugLog.LogError("[SaveData] Could not write " + fileName + ": " + e.Message);
            return false;
        }
    }

    private static string GetPath(string fileName)
    {
        // Example: "ProgressModel.json" becomes persistentDataPath + "/ProgressModel.json".
        return Application.persistentDataPath + "/" + fileName;
    }

    private void OnApplicationPause(bool pause)
    {
        // Only the pause transition saves, locally and unforced, so nothing is written before
        // Awake has read the files.
        if (pause)
        {
            SaveModels(SaveType.LocalOnly, false);
        }
    }
}
