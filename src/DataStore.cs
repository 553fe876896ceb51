using UnityEngine;


/// <summary>
/// DataStore is a class for storing locally generated data
/// </summary>
public class DataStore
{

    /// <summary>
    /// Sets the string value of a key 
    /// </summary>
    /// <param name="key">Key to edit</param>
    /// <param name="value">Value to save to the key</param>
    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    /// <summary>
    /// Sets the long value of a key
    /// </summary>
    /// <param name="key">Key to edit</param>
    /// <param name="value">Value to save to the key</param>
	public static void SetLong(string key, long value)
	{
		// PlayerPrefs has no long type, so longs are stored as decimal strings and parsed back by
		// GetLong.
		PlayerPrefs.SetString(key, value.ToString());
	}

    /// <summary>
    /// Sets the int value of a key
    /// </summary>
    /// <param name="key">Key to edit</param>
    /// <param name="value">Value to save to the key</param>
	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

    /// <summary>
    /// Clears all the data stored
    /// </summary>
    public static void Clear()
    {
        // Removes every PlayerPrefs key of the application, not only keys written through this
        // class.
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// Sets the float value of a key
    /// </summary>
    /// <param name="key">Key to edit</param>
    /// <param name="value">Value to save to the key</param>
	public static void SetFloat(string key, float value)
	{
		PlayerPrefs.SetFloat(key, value);
	}

    /// <summary>
    /// Gets the string value of a key
    /// </summary>
    /// <param name="key">Key to get the string from</param>
    /// <returns>Returns a string value associated with the key</returns>
    public static string GetString(string key)
    {
        // A missing key yields null.
        return GetString(key, null);
    }

    /// <summary>
    /// Gets the long value of a key
    /// </summary>
    /// <param name="key">Key to get the long from</param>
    /// <returns>Returns a long value associated with the key</returns>
    public static long GetLong(string key)
    {
        // A missing key parses "0" and yields 0. A key holding non-numeric text makes long.Parse
        // throw FormatException.
        return long.Parse(DataStore.GetString(key, "0"));
    }

    /// <summary>
    /// Gets the int value of a key
    /// </summary>
    /// <param name="key">Key to get the int from</param>
    /// <returns>Returns an int value associated with the key</returns>
    public static int GetInt(string key)
    {
        // A missing key yields 0.
        return DataStore.GetInt(key, 0);
    }

    /// <summary>
    /// Gets the float value of a key
    /// </summary>
    /// <param name="key">Key to get the float from</param>
    /// <returns>Returns a float value associated with the key</returns>
    public static float GetFloat(string key)
    {
        // A missing key yields 0.
        return DataStore.GetFloat(key, 0);
    }

    /// <summary>
    /// Gets the string value of a key with a default value
    /// </summary>
    /// <param name="key">Key to get the string from</param>
    /// <param name="defaultValue">The default string to assume</param>
    /// <returns>Returns a string value associated with the key</returns>
    public static string GetString(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    /// <summary>
    /// Gets the int value of a key with a default value
    /// </summary>
    /// <param name="key">Key to get the int from</param>
    /// <param name="defaultValue">The default int to assume</param>
    /// <returns>Returns an int value associated with the key</returns>
    public static int GetInt(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    /// <summary>
    /// Gets the float value of a key with a default value
    /// </summary>
    /// <param name="key">Key to get the float from</param>
    /// <param name="defaultValue">The default float to assume</param>
    /// <returns>Returns a float value associated with the key</returns>
    public static float GetFloat(string key, float defaultValue)
    {
        return PlayerPrefs.GetFloat(key, defaultValue);
    }
}
