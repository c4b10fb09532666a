/*
 * A touch-driven button on a GUITexture that runs a menu or pause action chosen by its
 * GameObject's name when a touch begins over it. Update scans every active touch each frame and
 * calls Action on a touch that begins inside the texture, remembering that finger in lastFingerId.
 * Reset clears that finger when it lifts, is cancelled, or is seen outside the texture. Action
 * calls into the GUIMenu, GameManager and AndroidManager singletons, and several branches act only
 * when GUIMenu.currentState matches the screen they belong to.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(GUITexture))]
public class ButtonMenu : MonoBehaviour
{
	public virtual void Awake()
	{
		// The GUITexture is cached once here; Update calls HitTest on it every frame that has
		// touches, and RequireComponent asks Unity to keep one on this object.
		this.gui = (GUITexture)base.GetComponent("GUITexture");
	}

	public virtual void Update()
	{
		int touchCount = Input.touchCount;
		// With no touches the loop is skipped entirely; mouse clicks are not read here.
		if (touchCount != 0)
		{
			for (int i = 0; i < Input.touchCount; i++)
			{
				Touch touch = Input.GetTouch(i);
				// HitTest compares the touch's screen position with the texture's on-screen
				// rectangle.
				if (this.gui.HitTest(touch.position))
				{
					// Action fires only in the Began phase, so a held finger triggers once per
					// press, not once per frame.
					if (touch.phase == TouchPhase.Began)
					{
						this.lastFingerId = touch.fingerId;
						this.Action();
					}
					// Only the finger that pressed the button clears the tracking; other fingers
					// ending over it leave lastFingerId as it is.
					if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
					{
						if (this.lastFingerId == touch.fingerId)
						{
							this.Reset();
						}
					}
				}
				else
				{
					// A tracked finger that slides off the texture stops being tracked; Action
					// cannot fire again until a new touch begins inside.
					if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
					{
						if (this.lastFingerId == touch.fingerId)
						{
							this.Reset();
						}
					}
					if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
					{
						if (this.lastFingerId == touch.fingerId)
						{
							this.Reset();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Each branch compares the exact, case-sensitive object name, so an object whose name matches
	/// no branch does nothing when pressed.
	/// </summary>
	public virtual void Action()
	{
		if (this.gameObject.name == "newGameButton")
		{
			GUIMenu.Instance.PlaySound(GUIMenu.Instance.buttonEnter);
			GUIMenu.Instance.StartCoroutine(GUIMenu.Instance.EnterState(0, 1, GUIMenu.Instance.state1Group, true));
		}
		if (this.gameObject.name == "continueButton")
		{
			GUIMenu.Instance.PlaySound(GUIMenu.Instance.buttonEnter);
			GameManager.Instance.StartCoroutine(GameManager.Instance.Continue());
		}
		if (this.gameObject.name == "storyMode")
		{
			// Outside currentState 1 the press is ignored silently, with no sound.
			if (GUIMenu.Instance.currentState == 1)
			{
				GUIMenu.Instance.PlaySound(GUIMenu.Instance.buttonEnter);
				// These three coroutines all start in the same frame, so the exit and enter
				// transitions run side by side rather than one after another.
				GUIMenu.Instance.StartCoroutine(GUIMenu.Instance.ExitState(1, 1, GUIMenu.Instance.state0CGroup, false));
				GUIMenu.Instance.StartCoroutine(GUIMenu.Instance.ExitState(1, 1, GUIMenu.Instance.state1Group, false));
				GUIMenu.Instance.StartCoroutine(GUIMenu.Instance.EnterState(1, 2, GUIMenu.Instance.state2Group, false));
				GUIMenu.Instance.ActiveCameras(true);
				GUIMenu.Instance.BlurBackground(true);
				GameManager.Instance.StoryModeSelected();
				GUIMenu.Instance.ResetSelection();
				// Overwrite is only called when saved data exists, after story mode has already
				// been selected.
				if (GameManager.Instance.hasDataSaved)
				{
					AndroidManager.Instance.Overwrite();
				}
			}
		}
		if (this.gameObject.name == "survivalMode")
		{
			if (GUIMenu.Instance.currentState == 1)
			{
				// While unlockStages is 0, survival mode cannot be entered and the press does
				// nothing.
				if (!(GameManager.Instance.unlockStages == 0))
				{
					GUIMenu.Instance.PlaySound(GUIMenu.Instance.buttonEnter);
					GUIMenu.Instance.StartCoroutine(GUIMenu.Instance.ExitState(1, 1, GUIMenu.Instance.state0CGroup, false));
					GUIMenu.Instance.StartCoroutine(GUIMenu.Instance.ExitState(1, 1, GUIMenu.Instance.state1Group, false));
					GUIMenu.Instance.StartCoroutine(GUIMenu.Instance.EnterState(1, 3, GUIMenu.Instance.state3Group, false));
					GUIMenu.Instance.BlurBackground(true);
					GUIMenu.Instance.UpdateTextRecord();
					GUIMenu.Instance.ActiveCameraStage(true);
					GameManager.Instance.survivalModeSelected();
				}
			}
		}
		if (this.gameObject.name == "selectCharacter")
		{
			if (GUIMenu.Instance.currentState == 3)
			{
				// A stage is playable when its index is at most unlockStages; with unlockStages 2,
				// stage 2 goes on to character selection and stage 3 calls LockedStage.
				if (GameManager.Instance.selectedStage <= GameManager.Instance.unlockStages)
				{
					GUIMenu.Instance.PlaySound(GUIMenu.Instance.buttonEnter);
					GUIMenu.Instance.StartCoroutine(GUIMenu.Instance.ExitState(3, 3, GUIMenu.Instance.state3Group, false));
					// Character selection here enters state 4, reusing state2Group, the group
					// story mode shows.
					GUIMenu.Instance.StartCoroutine(GUIMenu.Instance.EnterState(3, 4, GUIMenu.Instance.state2Group, false));
					GUIMenu.Instance.ActiveCameras(true);
					GUIMenu.Instance.BlurBackground(true);
					GUIMenu.Instance.ActiveCameraStage(false);
					GUIMenu.Instance.recordText.Hide();
					GUIMenu.Instance.ResetSelection();
				}
				else
				{
					AndroidManager.Instance.LockedStage();
				}
			}
		}
		if (this.gameObject.name == "nextStage")
		{
			GUIMenu.Instance.PlaySound(GUIMenu.Instance.buttonEnter);
			GUIMenu.Instance.selectNextStage();
		}
		if (this.gameObject.name == "previousStage")
		{
			GUIMenu.Instance.PlaySound(GUIMenu.Instance.buttonEnter);
			GUIMenu.Instance.selectPreviousStage();
		}
		if (this.gameObject.name == "exitButton")
		{
			GUIMenu.Instance.PlaySound(GUIMenu.Instance.buttonExit);
			AndroidManager.Instance.ExitGame();
		}
		if (this.gameObject.name == "ducanArea")
		{
			GUIMenu.Instance.PlaySound(GUIMenu.Instance.buttonEnter);
			GUIMenu.Instance.DuncanSelected();
		}
		if (this.gameObject.name == "katyArea")
		{
			GUIMenu.Instance.PlaySound(GUIMenu.Instance.buttonEnter);
			GUIMenu.Instance.KatySelected();
		}
		if (this.gameObject.name == "back")
		{
			GUIMenu.Instance.PlaySound(GUIMenu.Instance.buttonExit);
			GUIMenu.Instance.Back();
		}
		if (this.gameObject.name == "play")
		{
			// The sound plays only when a player is selected, but Play is called in either case.
			if (!(GameManager.Instance.selectedPlayer == null))
			{
				GUIMenu.Instance.PlaySound(GUIMenu.Instance.buttonEnter);
			}
			GUIMenu.Instance.Play();
		}
		if (this.gameObject.name == "pauseButton")
		{
			GameManager.Instance.TooglePause();
		}
		if (this.gameObject.name == "pauseResume")
		{
			GameManager.Instance.TooglePause();
		}
		if (this.gameObject.name == "pauseExit")
		{
			AndroidManager.Instance.ExitToMenuOption();
		}
	}

	/// <summary>
	/// -1 marks that no finger is being tracked.
	/// </summary>
	public virtual void Reset()
	{
		this.lastFingerId = -1;
	}

	private GUITexture gui;

	private Vector2 centerTextureOffset;

	private int lastFingerId = -1;
}
