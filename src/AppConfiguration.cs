using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The app's remote key/value configuration. Values arrive through SetConfiguration, after which
/// Initialised is true. A missing key reads as null.
/// </summary>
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

    /// <summary>
    /// Replaces every value with the given ones and marks the configuration initialised.
    /// </summary>
    public void SetConfiguration(IDictionary<string, object> values)
    {
        m_values = values != null ? new Dictionary<string, object>(values) : new Dictionary<string, object>();
        m_initialised = true;
    }

    /// <summary>
    /// The value as a whole number (numbers are converted, text is parsed); null when the key is
    /// missing or the value is not a number.
    /// </summary>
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

    /// <summary>
    /// The value as a bool (text "true"/"false" is parsed); null when the key is missing or the
    /// value is not a bool.
    /// </summary>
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

    /// <summary>
    /// The value as text; null when the key is missing.
    /// </summary>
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
