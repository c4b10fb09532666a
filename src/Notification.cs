using UnityEngine;

[System.Serializable]
public class Notification {
	//This class contains all of the information necessary to send a notificiation through the NotificationCenter
	public object sender;
	public string name;
	public object data;
 	
 	/// <summary>
 	/// With this constructor, data stays null.
 	/// </summary>
 	public Notification (object aSender, string aName): base() {
		sender = aSender;
 	   name = aName;
		data = null;
 	}
 	
 	public Notification	(object aSender, string aName, object aData): base() {
		sender = aSender;
	    name = aName;
		data = aData;
 	}

}
