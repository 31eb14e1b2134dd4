using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The saved game: settings and progress kept through PlayerPrefs. A key that was never saved
/// reads as 0, except the two volumes, which start at full.
/// </summary>
public static class GameData
{
	/// <summary>
	/// The keys of the volume sliders (their gameDataLink).
	/// </summary>
	public const string SFXVOLUME = "sfxvolume";
	public const string MUSICVOLUME = "musicvolume";

	public static int GetInt(string key)
	{
		return PlayerPrefs.GetInt(key);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	public static float GetFloat(string key)
	{
		return PlayerPrefs.GetFloat(key, key == SFXVOLUME || key == MUSICVOLUME ? 1 : 0);
	}

	public static void SetFloat(string key, float value)
	{
		PlayerPrefs.SetFloat(key, value);
	}

	/// <summary>
	/// A saved text as it is, a saved number as text, or "0" for a key never saved.
	/// </summary>
	public static string GetAnyString(string key)
	{
		string s = PlayerPrefs.GetString(key);
		if (s.Length > 0)
			return s;

		float f = PlayerPrefs.GetFloat(key, float.NaN);
		if (!float.IsNaN(f))
			return f.ToString(CultureInfo.InvariantCulture);

		return GetInt(key).ToString(CultureInfo.InvariantCulture);
	}

	public static float GetSFXVolume()
	{
		return GetFloat(SFXVOLUME);
	}

	public static float GetMusicVolume()
	{
		return GetFloat(MUSICVOLUME);
	}

	/// <summary>
	/// "Joe", "Jim" or "Both"; the choice is saved and applies to the game at once.
	/// </summary>
	public static void SetCharacter(string character)
	{
		PlayerType p = (PlayerType)Enum.Parse(typeof(PlayerType), character, true);
		SetInt("character", (int)p);
		if (Game.script)
			Game.script.character = p;
	}

	/// <summary>
	/// A level's best score, saved under its name followed by " score".
	/// </summary>
	public static long GetScore(string level)
	{
		return GetInt(level + " score");
	}

	/// <summary>
	/// A level is unlocked when the value under its name is 1.
	/// </summary>
	public static void SetLevelUnlocked(string level, int unlocked)
	{
		SetInt(level, unlocked);
	}

	public static void ResetData()
	{
		PlayerPrefs.DeleteAll();
	}
}
