using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Bridge to the phone's own dialogs. Each method asks the current activity to show one; a dialog
/// that needs an answer is given this object's name and the method to call back, and the phone
/// answers through UnitySendMessage with the text ("yes" to confirm, or the name typed).
/// </summary>
[Serializable]
public class AndroidManager : MonoBehaviour
{
	[NonSerialized]
	public static AndroidManager Instance;
	
	public virtual void Awake()
	{
		// A copy built again with the menu scene does not replace a live instance.
		if (AndroidManager.Instance == null)
		{
			AndroidManager.Instance = this;
			GameManager.AndroidManager = this;
		}
	}
	
	private AndroidJavaObject Activity()
	{
		return new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
	}
	
	public virtual void ExitGame()
	{
		this.Activity().Call("showDialog", "ExitGame", this.gameObject.name, "OnExitGame");
	}
	
	public virtual void OnExitGame(string answer)
	{
		if (answer == "yes")
		{
			Application.Quit();
		}
	}
	
	public virtual void ExitToMenuOption()
	{
		this.Activity().Call("showDialog", "ExitToMenu", this.gameObject.name, "OnExitToMenu");
	}
	
	public virtual void OnExitToMenu(string answer)
	{
		if (answer == "yes")
		{
			GameManager.Instance.StartCoroutine(GameManager.Instance.LoadMenu());
		}
	}
	
	public virtual void InsertNameRecord()
	{
		this.Activity().Call("showInput", "NameRecord", this.gameObject.name, "OnNameRecord");
	}
	
	public virtual void OnNameRecord(string name)
	{
		GameManager.Instance.CurrentName(name);
	}
	
	public virtual void Overwrite()
	{
		this.Activity().Call("showNotice", "Overwrite");
	}
	
	public virtual void LockedStage()
	{
		this.Activity().Call("showNotice", "LockedStage");
	}
}
