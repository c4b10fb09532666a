/*
 * Shows the system language and then, once per updateInterval seconds, the average frame rate in
 * its GUIText. With updateInterval 1 and frames of 0.02 s at timeScale 1, each frame adds 50 and
 * shows "50.00".
 */
using System;
using UnityEngine;

[Serializable]
public class FPS : MonoBehaviour
{
	public virtual void Start()
	{
		if (!this.guiText)
		{
			MonoBehaviour.print("FramesPerSecond needs a GUIText component!");
			base.enabled = false;
			return;
		}
		this.timeleft = this.updateInterval;
		this.guiText.text = Application.systemLanguage.ToString();
	}

	public virtual void Update()
	{
		this.timeleft -= Time.deltaTime;
		if (Time.deltaTime > 0f)
		{
			// Frames with zero deltaTime add nothing but still count, so they lower the average.
			this.accum += Time.timeScale / Time.deltaTime;
		}
		this.frames++;
		if (!(this.timeleft > 0f))
		{
			this.guiText.text = (this.accum / this.frames).ToString("f2");
			this.timeleft = this.updateInterval;
			this.accum = 0f;
			this.frames = 0;
		}
	}

	public int updateInterval = 1;

	private float accum;

	private int frames;

	private float timeleft;
}
