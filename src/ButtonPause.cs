/*
 * A GUITexture button that calls GameManager.TooglePause each time a touch begins over it. It
 * tracks the pressing finger in lastFingerId and clears it when that finger lifts, is cancelled,
 * or moves outside the texture.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(GUITexture))]
public class ButtonPause : MonoBehaviour
{
	public virtual void Awake()
	{
		this.gui = (GUITexture)base.GetComponent("GUITexture");
	}

	public virtual void Update()
	{
		int touchCount = Input.touchCount;
		if (touchCount != 0)
		{
			for (int i = 0; i < Input.touchCount; i++)
			{
				Touch touch = Input.GetTouch(i);
				if (this.gui.HitTest(touch.position))
				{
					if (touch.phase == TouchPhase.Began)
					{
						this.lastFingerId = touch.fingerId;
						// Toggles on every new press inside, so two presses pause and then
						// unpause.
						GameManager.Instance.TooglePause();
					}
					if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
					{
						if (this.lastFingerId == touch.fingerId)
						{
							this.lastFingerId = -1;
						}
					}
				}
				else
				{
					if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
					{
						if (this.lastFingerId == touch.fingerId)
						{
							this.lastFingerId = -1;
						}
					}
					if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
					{
						if (this.lastFingerId == touch.fingerId)
						{
							this.lastFingerId = -1;
						}
					}
				}
			}
		}
	}

	public virtual void Reset()
	{
		this.lastFingerId = -1;
	}

	private GUITexture gui;

	private Vector2 centerTextureOffset;

	private int lastFingerId = -1;
}
