using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System;

/// <summary>
/// Arrays kept in PlayerPrefs, each as one string under its own key, so PlayerPrefs.HasKey sees
/// it. Ints are joined with ';'. Each string is written as its length, ':' and its text, or as
/// '-' when it is null, so any text and a null both read back as they were saved.
/// </summary>
public class PlayerPrefsX
{
	public static void SetIntArray(string key, int[] array)
	{
		string[] parts = new string[array.Length];
		for (int i = 0; i < array.Length; i++)
		{
			parts[i] = array[i].ToString(CultureInfo.InvariantCulture);
		}
		PlayerPrefs.SetString(key, string.Join(";", parts));
	}
	
	public static int[] GetIntArray(string key)
	{
		string text = PlayerPrefs.GetString(key);
		if (string.IsNullOrEmpty(text))
		{
			return new int[0];
		}
		string[] parts = text.Split(';');
		int[] array = new int[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			array[i] = int.Parse(parts[i], CultureInfo.InvariantCulture);
		}
		return array;
	}
	
	public static void SetStringArray(string key, string[] array)
	{
		StringBuilder text = new StringBuilder();
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i] == null)
			{
				text.Append('-');
			}
			else
			{
				text.Append(array[i].Length.ToString(CultureInfo.InvariantCulture)).Append(':').Append(array[i]);
			}
		}
		PlayerPrefs.SetString(key, text.ToString());
	}
	
	public static string[] GetStringArray(string key)
	{
		string text = PlayerPrefs.GetString(key);
		List<string> array = new List<string>();
		int i = 0;
		while (text != null && i < text.Length)
		{
			if (text[i] == '-')
			{
				array.Add(null);
				i++;
			}
			else
			{
				int colon = text.IndexOf(':', i);
				int length = int.Parse(text.Substring(i, colon - i), CultureInfo.InvariantCulture);
				array.Add(text.Substring(colon + 1, length));
				i = colon + 1 + length;
			}
		}
		return array.ToArray();
	}
}
