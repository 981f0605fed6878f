/*
 * Thin overloads over PlayerPrefs, chosen by the type of the default or value. Strings and ints
 * pass straight through, and bools go through the int store.
 */
using UnityEngine;

// Typed access to the saved record; a bool is kept as 1 or 0.
public class DORMEZOPlayerPrefsWrapperSc
{
	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	public static string GetValue(string key, string defaultValue)
	{
		return PlayerPrefs.GetString(key, defaultValue);
	}

	public static int GetValue(string key, int defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static bool GetValue(string key, bool defaultValue)
	{
		// Any stored int other than 1 reads false, so a stored 2 gives false.
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
	}

	public static void SetValue(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
	}

	public static void SetValue(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	public static void SetValue(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}
}
