/*
 * Wraps PlayerPrefs reads and writes for subclasses, with typed helpers for ints, strings, floats,
 * bools stored as 1 or 0, and string arrays joined by a newline into one string. Each read takes a
 * default that is returned when the key is missing, and the array helpers split the stored string
 * back on the same newline.
 */
using UnityEngine;

public class AbsPerfs
{
    protected void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    protected int GetInt(string key, int defValue)
    {
        return PlayerPrefs.GetInt(key, defValue);
    }

    protected void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    protected string getString(string key, string defValue)
    {
        return PlayerPrefs.GetString(key, defValue);
    }

    protected void setFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }

    protected float GetFloat(string key, float defValue)
    {
        return PlayerPrefs.GetFloat(key, defValue);
    }

    /// <summary>
    /// Elements are joined with a newline, so an element that itself contains a newline comes back
    /// as two when read. Returns false, writing nothing, for an empty array or when PlayerPrefs
    /// throws.
    /// </summary>
    protected bool SetStringArray(string key, params string[] stringArray)
    {
        if (!SetStringArray(key, "\n"[0], stringArray))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// A key that exists always yields at least one element, because a stored empty string splits
    /// into one empty element. The default is used only when the key is absent.
    /// </summary>
    protected string[] GetStringArray(string key, string[] defValue)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetString(key).Split("\n"[0]);
        }
        return defValue;
    }

    protected void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
    /// <summary>
    /// Any stored int other than 1 reads as false; the default applies only when the key is
    /// missing.
    /// </summary>
    protected bool GetBool(string key, bool defValue)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetInt(key, 0) == 1;
        }
        return defValue;
    }

    private bool SetStringArray(string key, char separator, params string[] stringArray)
    {
        if (stringArray.Length == 0)
        {
            return false;
        }
        try
        {
            PlayerPrefs.SetString(key, string.Join(separator.ToString(), stringArray));
        }
        catch (System.Exception)
        {
            return false;
        }
        return true;
    }
    private string[] GetStringArray(string key, char separator)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetString(key).Split(separator);
        }
        return new string[0];
    }
    /// <summary>
    /// When the key is absent, returns a fresh array of defaultSize copies of defaultValue;
    /// defaultSize 0 gives an empty array.
    /// </summary>
    private string[] GetStringArray(string key, char separator, string defaultValue, int defaultSize)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetString(key).Split(separator);
        }
        string[] array = new string[defaultSize];
        for (int i = 0; i < defaultSize; i++)
        {
            array[i] = defaultValue;
        }
        return array;
    }
    private string[] GetStringArray(string key, string defaultValue, int defaultSize)
    {
        return GetStringArray(key, "\n"[0], defaultValue, defaultSize);
    }
}
