/*
 * Each frame, shows the player name saved in PlayerPrefs in this object's GUIText.
 */
using UnityEngine;

[System.Serializable]
public class Debugger : MonoBehaviour {
	public virtual void  Start (){}
	
	public virtual void  Update (){
		guiText.text=PlayerPrefs.GetString("PlayerName");
	}
	
	public virtual void  Main (){}
}
