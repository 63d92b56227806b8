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
        m_values = values != null ? new Dictionary<string, object>(values) : new Dictionary<string, object>();
        m_initialised = true;
    }

    // Numbers are converted and text parsed; null when the value is not a number.
    public int? GetConfigurationInteger(string key)
    {
        object value;
        if (!m_values.TryGetValue(key, out value) || value == null)
        {
            return null;
        }

        if (value is string)
        {
            int parsed;
            if (int.TryParse((string)value, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed))
            {
                return parsed;
            }
            return null;
        }

        if (value is IConvertible && !(value is bool))
        {
            try
            {
                return Convert.ToInt32(value, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return null;
            }
        }

        return null;
    }

    // Text "true"/"false" is parsed; null when the value is not a bool.
    public bool? GetConfigurationBool(string key)
    {
        object value;
        if (!m_values.TryGetValue(key, out value) || value == null)
        {
            return null;
        }

        if (value is bool)
        {
            return (bool)value;
        }

        if (value is string)
        {
            bool parsed;
            if (bool.TryParse((string)value, out parsed))
            {
                return parsed;
            }
        }

        return null;
    }

    public string GetConfigurationString(string key)
    {
        object value;
        if (!m_values.TryGetValue(key, out value) || value == null)
        {
            return null;
        }

        if (value is IFormattable)
        {
            return ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
        }

        return value.ToString();
    }
}
