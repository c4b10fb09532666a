/*
 * Each frame, shows the joystick's horizontal position as on-screen text and logs it to the
 * console.
 */
using UnityEngine;

[System.Serializable]
public class TextDebug : MonoBehaviour
{
    public GUIText gText;
    public JoystickC1 joystick;

    public virtual void Start()
    {
        gText = (GUIText)GetComponent(typeof(GUIText));
    }

    public virtual void Update()
    {
        var joystickVal = joystick.position.x;

        gText.text = joystickVal.ToString();

        Debug.Log(joystickVal);



    }

}
