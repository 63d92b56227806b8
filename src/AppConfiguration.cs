using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

// The app's remote key/value configuration (from SetConfiguration); a missing key reads as null.
public class AppConfiguration : Singleton<AppConfiguration>
{
    private Dictionary<string, object> m_values = new Dictionary<string, object>();
    private bool m_initialised;

    public bool Initialised
    {
        get
        {
            return m_initialised;
        }
    }

    public void SetConfiguration(IDictionary<string, object> values)
    {
        m_values = new Dictionary<string, object>(values);
        m_initialised = true;
    }

    // Numbers are converted and text parsed; null when the value is not a number.
    public int? GetConfigurationInteger(string key)
    {
        object value = GetValue(key);
        if (value == null || value is bool)
        {
            return null;
        }

        try
        {
            return Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
            return null;
        }
    }

    // Text "true"/"false" is parsed; null when the value is not a bool.
    public bool? GetConfigurationBool(string key)
    {
        object value = GetValue(key);
        bool parsed;
        if (value is bool)
        {
            return (bool)value;
        }
        if (value is string && bool.TryParse((string)value, out parsed))
        {
            return parsed;
        }

        return null;
    }

    public string GetConfigurationString(string key)
    {
        object value = GetValue(key);
        return value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : null;
    }

    private object GetValue(string key)
    {
        object value;
        m_values.TryGetValue(key, out value);
        return value;
    }
}
