/*
 * Serializable record of one dialogue entry: text, speaking character and an integer line.
 */
using UnityEngine;

[System.Serializable]
public class Dialogue {
	
	
	[System.Serializable]
	public enum Character { Katy, Duncan, Professor, King, Gerald, Princess }
	
	public string text;
	public Character character = Character.Katy;
	public int line;
	
	
}
