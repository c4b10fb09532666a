/*
 * Coroutines that run stage transitions: tearing down gameplay objects before a cinematic,
 * resetting the stage after the player dies, rolling the rocket bar back to a checkpoint,
 * cross-fading music, and playing scripted cinematics. The nested generator classes are
 * hand-written state machines: each MoveNext switches on _state, does one step, and Yield or
 * YieldDefault records the next state, with state 1 ending the run. Shutter close and open calls
 * bracket each teardown and rebuild. Shared StageManager state ties the steps together:
 * characterReady is polled after SetPlayer, stage picks positions, and camera clips are named by
 * index strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;

public partial class StageManager : MonoBehaviour
{
	/// <summary>
	/// After turning off the UFO view, waits one frame before destroying anything. The player
	/// objects and typed objects use DestroyImmediate, so they are gone before the next line runs.
	/// The main camera uses Destroy, which Unity defers to the end of the frame.
	/// </summary>
	public IEnumerator ClearToCinematic()
	{
		GameObject[] enemies = null;
		enemies = GameObject.FindGameObjectsWithTag("Enemy");
		if (MIRODEX_Camera.Instance.ufoView)
		{
			MIRODEX_Camera.Instance.ufoView = false;
			yield return null;
		}
		UnityEngine.Object.DestroyImmediate(aircraftInstance);
		if (ufoInstance != null)
		{
			UnityEngine.Object.DestroyImmediate(ufoInstance);
		}
		UnityEngine.Object.DestroyImmediate(characterInstance);
		UnityEngine.Object.Destroy(GameObject.Find("Main Camera"));
		DestroyAllObjectsWithTag("Enemy");
		DestroyAllObjectsWithTag("Item");
		DestroyAllObjectsWithTag("Weapon");
		DestroyAllObjectsWithTag("WeaponStrange");
		DestroyAllObjectsWithTag("Boss");
	}

	/// <summary>
	/// Removes every active Cinematic-tagged object to return from a cinematic to gameplay.
	/// </summary>
	public void ClearToGame()
	{
		DestroyAllObjectsWithTag("Cinematic");
	}

	/// <summary>
	/// The three branches are separate ifs, not else-ifs, so every branch whose condition matches
	/// runs in turn. Each one notifies enemies, waits deadWaitTime, closes the shutter and then
	/// rebuilds or leaves the stage.
	/// </summary>
	public IEnumerator PlayerDead()
	{
		GameObject[] enemies = null;
		int i = default(int);
		// Time compression is switched off before any waiting, so the death delay runs at normal
		// speed.
		GameManager.Instance.timeCompressed = false;
		if (GameManager.Instance.storyMode && gameModeStory)
		{
			// The UFO hit count is read here, before ClearToCinematic destroys the UFO instance.
			ufoHits = Ufo.Instance.hits;
			enemies = GameObject.FindGameObjectsWithTag("Enemy");
			for (i = 0; i < enemies.Length; i++)
			{
				// DontRequireReceiver lets enemies with no PlayerDead method be skipped silently.
				enemies[i].SendMessage("PlayerDead", 0, SendMessageOptions.DontRequireReceiver);
			}
			yield return new WaitForSeconds(deadWaitTime);
			yield return StartCoroutine_Auto(CloseShutter());
			GUIManager.Instance.ShutterPercentage(0f);
			yield return StartCoroutine_Auto(ClearToCinematic());
			// SetPlayer is started but not awaited. The loop below instead polls characterReady
			// until the player is ready.
			StartCoroutine_Auto(SetPlayer(storyStartPositions.player));
			Weapon.Instance.ClearSecondaryWeapon();
			GUIManager.Instance.lifeBar.setPercentage(100f);
			SetAircraft(storyStartPositions.aircraft);
			SetUfo(storyStartPositions.ufo);
			SetHits();
			// Rolls the rocket bar points back to the last third-of-bar checkpoint reached.
			CalculateRocketBarCheckPoint();
			while (!characterReady)
			{
				yield return null;
			}
			// The flag is cleared after the wait so that the next SetPlayer wait blocks again.
			characterReady = false;
			yield return StartCoroutine_Auto(OpenShutter());
		}
		if (GameManager.Instance.storyMode && gameModeBoss)
		{
			enemies = GameObject.FindGameObjectsWithTag("Enemy");
			for (i = 0; i < enemies.Length; i++)
			{
				// Unlike the other branches, this uses Unity's default RequireReceiver option, so
				// Unity logs an error for any Enemy-tagged object that lacks a PlayerDead method.
				enemies[i].SendMessage("PlayerDead", (object)0);
			}
			yield return new WaitForSeconds(deadWaitTime);
			yield return StartCoroutine_Auto(CloseShutter());
			GUIManager.Instance.ShutterPercentage(0f);
			if (stage == 4 && gameModeBoss)
			{
				// The stage 4 hand objects are found by their clone names and removed before the
				// general teardown.
				UnityEngine.Object.Destroy(GameObject.Find("handr(Clone)"));
				UnityEngine.Object.Destroy(GameObject.Find("handl(Clone)"));
			}
			yield return StartCoroutine_Auto(ClearToCinematic());
			GUIManager.Instance.EnableGamingLayout(1);
			UnityEngine.Object.Destroy(BufferCameraInstance);
			StartCoroutine_Auto(SetPlayer(bossStartPositions.player));
			if (stage == 4)
			{
				// Stage 4 rebuilds the princess and both hands from addToBossMode[0] and
				// addToBossMode[1]. Both hands are turned to a 180 degree yaw. The left hand is
				// mirrored by negating its x scale, so a scale of (1,1,1) becomes (-1,1,1). The
				// hand is a fresh instance each time, so the flip never stacks.
				SetPrincessCinematics(new Vector3(0.5f, 0f, 5.5f), new Vector3(0f, 180f, 0f));
				GameObject handr = (GameObject)UnityEngine.Object.Instantiate(addToBossMode[0], new Vector3(-7.4f, 0.9f, 6.9f), Quaternion.identity);
				Quaternion handrRotation = handr.transform.rotation;
				Vector3 handrEuler = handrRotation.eulerAngles;
				handrEuler.y = 180f;
				handrRotation.eulerAngles = handrEuler;
				handr.transform.rotation = handrRotation;
				GameObject handl = (GameObject)UnityEngine.Object.Instantiate(addToBossMode[1], new Vector3(8.6f, 0.9f, 6.9f), Quaternion.identity);
				Quaternion handlRotation = handl.transform.rotation;
				Vector3 handlEuler = handlRotation.eulerAngles;
				handlEuler.y = 180f;
				handlRotation.eulerAngles = handlEuler;
				handl.transform.rotation = handlRotation;
				Vector3 handlScale = handl.transform.localScale;
				handlScale.x = handl.transform.localScale.x * -1f;
				handl.transform.localScale = handlScale;
			}
			SetAircraft(bossStartPositions.aircraft);
			SetHits();
			SetBoss(bossStartPositions.ufo, new Vector3(0f, 180f, 0f));
			while (!characterReady)
			{
				yield return null;
			}
			characterReady = false;
			// Leaves the mode flags in boss mode, so a later death in this stage takes the boss
			// branch again.
			gameModeStory = false;
			gameModeBoss = true;
			yield return StartCoroutine_Auto(OpenShutter());
		}
		if (GameManager.Instance.survivalMode)
		{
			enemies = GameObject.FindGameObjectsWithTag("Enemy");
			for (i = 0; i < enemies.Length; i++)
			{
				enemies[i].SendMessage("PlayerDead", 0, SendMessageOptions.DontRequireReceiver);
			}
			yield return new WaitForSeconds(deadWaitTime);
			yield return StartCoroutine_Auto(CloseShutter());
			GUIManager.Instance.ShutterPercentage(0f);
			// stage is 1-based, so stage 2 writes index 1. The points are truncated, so 123.7 is
			// stored as 123.
			GameManager.Instance.survivalCurrentPoints[stage - 1] = (int)rocketBarPoints;
			// The menu load runs as a coroutine on GameManager, so it does not stop if this object
			// is destroyed.
			GameManager.Instance.StartCoroutine_Auto(GameManager.Instance.LoadMenuState(3));
		}
	}

	/// <summary>
	/// Uses DestroyImmediate so the objects are gone before the caller's next step. Unity's
	/// FindGameObjectsWithTag returns active objects only, so inactive tagged objects survive.
	/// </summary>
	public void DestroyAllObjectsWithTag(string tag)
	{
		GameObject[] tagged = GameObject.FindGameObjectsWithTag(tag);
		for (int i = 0; i < tagged.Length; i++)
		{
			UnityEngine.Object.DestroyImmediate(tagged[i]);
		}
	}

	public void DestroyObjectsInArray(GameObject[] array)
	{
		for (int i = 0; i < array.Length; i++)
		{
			UnityEngine.Object.DestroyImmediate(array[i]);
		}
	}

	/// <summary>
	/// The ratio is clamped to 0..1 and then snapped down to the checkpoint below it: 0, 0.333 or
	/// 0.666 of the maximum. The ratio is not recomputed after a branch changes the points, so only
	/// one branch fires. For example, with a maximum of 300 and 250 points, the ratio is 0.833 and
	/// the points become 199.8. With 90 points, the ratio is 0.3 and the points become 0.
	/// AddRocketBar(0) is called after each new value is set.
	/// </summary>
	public void CalculateRocketBarCheckPoint()
	{
		float ratio = Mathf.Clamp(UnityScript.Lang.UnityBuiltins.parseFloat(rocketBarPoints) / UnityScript.Lang.UnityBuiltins.parseFloat(rocketBarMaxPoints), 0f, 1f);
		if (!(ratio < 0f) && !(ratio >= 0.333f))
		{
			rocketBarPoints = 0f;
			AddRocketBar(0);
		}
		if (!(ratio < 0.333f) && !(ratio >= 0.666f))
		{
			rocketBarPoints = 0.333f * rocketBarMaxPoints;
			AddRocketBar(0);
		}
		if (!(ratio < 0.666f) && !(ratio > 1f))
		{
			rocketBarPoints = 0.666f * rocketBarMaxPoints;
			AddRocketBar(0);
		}
	}

	/// <summary>
	/// Fades out the current clip, then fades in the new one, with both fades running frame by
	/// frame through SmoothDamp. volSpd is the SmoothDamp velocity and carries over from the
	/// fade-out into the fade-in. If audio is null, the source is left stopped at volume 0.
	/// </summary>
	public IEnumerator PlaySound(AudioClipPlus audio, bool loop)
	{
		float volSpd = default(float);
		if (audioSource.isPlaying)
		{
			while (audioSource.isPlaying)
			{
				audioSource.volume = Mathf.SmoothDamp(audioSource.volume, 0f, ref volSpd, audioFadeTime);
				// SmoothDamp only approaches zero, so playback is stopped once volume drops below
				// 0.05. This ends the isPlaying loop on its next check.
				if (!(audioSource.volume >= 0.05f))
				{
					audioSource.Stop();
				}
				yield return null;
			}
		}
		audioSource.volume = 0f;
		if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(audio, null))
		{
			audioSource.clip = audio.audio;
			audioSource.loop = loop;
			audioSource.Play();
		}
		// The fade-in aims at 110% of the clip's volume so that it crosses the real target in
		// finite time. For example, with a clip volume of 0.8 the target is 0.88, and the loop
		// stops on the first frame at or above 0.8. The final volume can therefore slightly exceed
		// the clip's own value.
		while (audio != null && audioSource.volume < audio.volume)
		{
			audioSource.volume = Mathf.SmoothDamp(audioSource.volume, audio.volume * 1.1f, ref volSpd, audioFadeTime);
			yield return null;
		}
	}

	public void Main()
	{
	}

	/// <summary>
	/// Returns a fresh state machine. It registers the clips on the cinematic camera, plays the
	/// first one for a single frame, then stops it.
	/// </summary>
	public IEnumerator SetCameraAnimations(AnimationClip[] animations)
	{
		return new SetCameraAnimationsGenerator(animations, this).GetEnumerator();
	}

	/// <summary>
	/// Holds the arguments and owner so that each GetEnumerator call starts a new run over the same
	/// clips.
	/// </summary>
	[Serializable]
	internal sealed class SetCameraAnimationsGenerator : GenericGenerator<object>
	{
		internal AnimationClip[] animations;

		internal StageManager self_;

		public SetCameraAnimationsGenerator(AnimationClip[] animations, StageManager self_)
		{
			this.animations = animations;
			this.self_ = self_;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new SetCameraAnimationsEnumerator(animations, self_);
		}

		[Serializable]
		internal sealed class SetCameraAnimationsEnumerator : GenericGeneratorEnumerator<object>, IEnumerator
		{
			/// <summary>
			/// Loop counter, kept as a field because MoveNext returns between steps.
			/// </summary>
			internal int index;

			internal AnimationClip[] animations;

			internal StageManager self_;

			public SetCameraAnimationsEnumerator(AnimationClip[] animations, StageManager self_)
			{
				this.animations = animations;
				this.self_ = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					self_.cinematicCamera.animation.Stop();
					YieldDefault(1);
					return false;
				default:
					self_.CreateCinematicCamera();
					// Each clip is registered under its array index as a string ("0", "1", ...).
					// PlayAllCinematics plays the clips back by these same names.
					for (index = 0; index < animations.Length; index++)
					{
						self_.cinematicCamera.animation.AddClip(animations[index], index.ToString());
					}
					self_.cinematicCamera.animation.Play("0");
					return YieldDefault(2);
				}
			}
		}
	}

	/// <summary>
	/// Starts GUIManager's own OpenShutter coroutine and yields it once, so the caller resumes only
	/// when the GUI shutter has finished opening. The GUI coroutine belongs to GUIManager, not to
	/// this object.
	/// </summary>
	[Serializable]
	internal sealed class OpenShutterGenerator : GenericGenerator<Coroutine>
	{
		public override IEnumerator<Coroutine> GetEnumerator()
		{
			return new OpenShutterEnumerator();
		}

		[Serializable]
		internal sealed class OpenShutterEnumerator : GenericGeneratorEnumerator<Coroutine>, IEnumerator
		{
			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					YieldDefault(1);
					return false;
				default:
					return Yield(2, GUIManager.Instance.StartCoroutine_Auto(GUIManager.Instance.OpenShutter()));
				}
			}
		}
	}

	/// <summary>
	/// Mirror of OpenShutterGenerator: yields GUIManager's CloseShutter coroutine so the caller
	/// waits for the shutter to finish closing.
	/// </summary>
	[Serializable]
	internal sealed class CloseShutterGenerator : GenericGenerator<Coroutine>
	{
		public override IEnumerator<Coroutine> GetEnumerator()
		{
			return new CloseShutterEnumerator();
		}

		[Serializable]
		internal sealed class CloseShutterEnumerator : GenericGeneratorEnumerator<Coroutine>, IEnumerator
		{
			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					YieldDefault(1);
					return false;
				default:
					return Yield(2, GUIManager.Instance.StartCoroutine_Auto(GUIManager.Instance.CloseShutter()));
				}
			}
		}
	}

	/// <summary>
	/// Plays every clip on the cinematic camera in index order. When the last clip ends, it opens
	/// the closing dialogue.
	/// </summary>
	[Serializable]
	internal sealed class PlayAllCinematicsGenerator : GenericGenerator<object>
	{
		internal Dialogue[] endDialogue;

		internal StageManager self_;

		public PlayAllCinematicsGenerator(Dialogue[] endDialogue, StageManager self_)
		{
			this.endDialogue = endDialogue;
			this.self_ = self_;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new PlayAllCinematicsEnumerator(endDialogue, self_);
		}

		[Serializable]
		internal sealed class PlayAllCinematicsEnumerator : GenericGeneratorEnumerator<object>, IEnumerator
		{
			/// <summary>
			/// Clip count and current position, kept as fields so the loop can pick up again after
			/// each per-frame yield.
			/// </summary>
			internal int clipCount;

			internal int clipIndex;

			internal Dialogue[] endDialogue;

			internal StageManager self_;

			public PlayAllCinematicsEnumerator(Dialogue[] endDialogue, StageManager self_)
			{
				this.endDialogue = endDialogue;
				this.self_ = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				// Resuming skips setup and re-enters the loop with the same clipIndex.
				case 2:
					break;
				default:
					clipCount = self_.cinematicCamera.animation.GetClipCount();
					clipIndex = 0;
					// If the camera has no clips, the loop never runs and no end dialogue appears.
					if (clipIndex < clipCount)
					{
						self_.cinematicCamera.animation.Play(clipIndex.ToString());
					}
					break;
				}
				while (clipIndex < clipCount)
				{
					// A clip counts as finished at 99% of its normalized time. Until then, the
					// enumerator yields one frame and checks again. For example, with three clips
					// it plays "0", "1" and "2", and the dialogue opens once "2" reaches 0.99.
					if (self_.cinematicCamera.animation[clipIndex.ToString()].normalizedTime < 0.99f)
					{
						return YieldDefault(2);
					}
					if (clipIndex == clipCount - 1)
					{
						GUIManager.Instance.ActivateDialogue(endDialogue);
						self_.StartCoroutine_Auto(self_.CheckCinematicAction(0));
					}
					clipIndex++;
					if (clipIndex < clipCount)
					{
						self_.cinematicCamera.animation.Play(clipIndex.ToString());
					}
				}
				YieldDefault(1);
				return false;
			}
		}
	}

	/// <summary>
	/// Runs the intro cinematic. The first step places the stage's characters and waits one frame.
	/// Next it registers the intro camera clips and waits for that, then waits one more frame. It
	/// then starts the looping intro music, opens the shutter and waits, and finally starts clip
	/// playback with the intro dialogue.
	/// </summary>
	[Serializable]
	internal sealed class IntroCinematicGenerator : GenericGenerator<Coroutine>
	{
		internal StageManager self_;

		public IntroCinematicGenerator(StageManager self_)
		{
			this.self_ = self_;
		}

		public override IEnumerator<Coroutine> GetEnumerator()
		{
			return new IntroCinematicEnumerator(self_);
		}

		[Serializable]
		internal sealed class IntroCinematicEnumerator : GenericGeneratorEnumerator<Coroutine>, IEnumerator
		{
			internal StageManager self_;

			public IntroCinematicEnumerator(StageManager self_)
			{
				this.self_ = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					return Yield(3, self_.StartCoroutine_Auto(self_.SetCameraAnimations(self_.cinematicIntro)));
				case 3:
					return YieldDefault(4);
				case 4:
					// The music coroutine is not awaited, so it fades in while the shutter opens.
					self_.StartCoroutine_Auto(self_.PlaySound(self_.cinematicMusic[0], true));
					return Yield(5, self_.StartCoroutine_Auto(self_.OpenShutter()));
				case 5:
					// Playback is started but not awaited, so this coroutine ends while the clips
					// are still playing.
					self_.StartCoroutine_Auto(self_.PlayAllCinematics(self_.dialogueIntro));
					self_.currentCinematic = 0;
					YieldDefault(1);
					return false;
				default:
					GameManager.Instance.timeCompressed = false;
					GUIManager.Instance.ShutterPercentage(0f);
					// Only stages 1 to 4 place characters. Any other stage value leaves the scene
					// empty.
					if (self_.stage == 1)
					{
						self_.SetKatyCinematics(new Vector3(-2.28f, 0f, -0.87f), new Vector3(0f, 135f, 0f));
						self_.SetDuncanCinematics(new Vector3(-1.6f, 0f, -1.4f), new Vector3(0f, 315f, 0f));
						self_.katyCinematicsInstance.animation["IdleLight"].speed = 0.9f;
						self_.duncanCinematicsInstance.animation["IdleLight"].speed = 1f;
						// Starting this idle at half its cycle, at a different speed from the
						// other character's idle, keeps the two idles from moving in step.
						self_.duncanCinematicsInstance.animation["IdleLight"].normalizedTime = 0.5f;
						self_.duncanCinematicsInstance.animation.Play("Talk");
					}
					if (self_.stage == 2)
					{
						self_.SetKatyCinematics(new Vector3(0.89f, -2f, -10.3f), new Vector3(0f, -20f, 0f));
						self_.SetDuncanCinematics(new Vector3(-0.1668714f, -2f, -10.92284f), new Vector3(0f, 10.54f, 0f));
						self_.duncanCinematicsInstance.animation["IdleLight"].speed = 0.9f;
						self_.katyCinematicsInstance.animation["IdleLight"].speed = 1f;
						self_.katyCinematicsInstance.animation["IdleLight"].normalizedTime = 0.5f;
					}
					if (self_.stage == 3)
					{
						self_.SetKatyCinematics(new Vector3(-1.06f, 0f, -1.15f), new Vector3(0f, 180f, 0f));
						self_.SetDuncanCinematics(new Vector3(-0.15f, 0f, -1.46f), new Vector3(0f, 228f, 0f));
						self_.SetAvionProfesorCinematics(new Vector3(-2.5f, 0.05f, -1.5f), new Vector3(0f, 151f, 0f));
						self_.katyCinematicsInstance.animation["IdleLight"].speed = 0.9f;
						self_.duncanCinematicsInstance.animation["IdleLight"].speed = 1f;
						self_.duncanCinematicsInstance.animation["IdleLight"].normalizedTime = 0.5f;
						self_.katyCinematicsInstance.animation.Play("Talk");
					}
					if (self_.stage == 4)
					{
						self_.SetKatyCinematics(new Vector3(1.9f, 0f, 3f), new Vector3(0f, -120f, 0f));
						self_.SetDuncanCinematics(new Vector3(-1f, 0f, 3.3f), new Vector3(0f, 110f, 0f));
						self_.SetAvionProfesorCinematics(new Vector3(1.6f, 0f, 4.1f), new Vector3(0f, -115f, 0f));
						self_.SetKingMoonstarCinematics(new Vector3(-0.6f, 0f, 4f), new Vector3(0f, 64f, 0f));
						self_.SetPrincessCinematics(new Vector3(0.5f, 0f, 5.5f), new Vector3(0f, 180f, 0f));
						self_.princessActions.ChangeFace(0f);
						self_.katyCinematicsInstance.animation["IdleLight"].speed = 0.9f;
						self_.duncanCinematicsInstance.animation["IdleLight"].speed = 1f;
						self_.duncanCinematicsInstance.animation["IdleLight"].normalizedTime = 0.5f;
						self_.kingMoonstarCinematicsInstance.animation.CrossFade("walk");
					}
					return YieldDefault(2);
				}
			}
		}
	}

	/// <summary>
	/// Boss intro sequence. It saves the weapon and closes the shutter, then swaps to a cinematic
	/// scene set for the stage. It plays music and opens the shutter, waits half a second, and
	/// starts the boss-start dialogue.
	/// </summary>
	[Serializable]
	internal sealed class BossStartCinematicGenerator : GenericGenerator<YieldInstruction>
	{
		internal StageManager self_;

		public BossStartCinematicGenerator(StageManager self_)
		{
			this.self_ = self_;
		}

		public override IEnumerator<YieldInstruction> GetEnumerator()
		{
			return new BossStartCinematicEnumerator(self_);
		}

		[Serializable]
		internal sealed class BossStartCinematicEnumerator : GenericGeneratorEnumerator<YieldInstruction>, IEnumerator
		{
			internal StageManager self_;

			public BossStartCinematicEnumerator(StageManager self_)
			{
				this.self_ = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					GUIManager.Instance.ShutterPercentage(0f);
					// ClearToCinematic is started, not awaited. If it first has to leave the UFO
					// view, its destruction happens a frame later while the setup below continues.
					self_.StartCoroutine_Auto(self_.ClearToCinematic());
					self_.CreateCinematicCamera();
					if (self_.stage == 1)
					{
						self_.SetCinematicCamera(new Vector3(-0.5f, 1f, -2.5f), new Vector3(25f, 0f, 0f), 65f);
						GUIManager.Instance.EnableCinematicLayout();
						self_.SetKatyCinematics(new Vector3(-0.5f, 0f, 0f), new Vector3(0f, 110f, 0f));
						self_.SetDuncanCinematics(new Vector3(0.55f, 0f, -0.3f), new Vector3(0f, 290f, 0f));
					}
					if (self_.stage == 2)
					{
						self_.SetCinematicCamera(new Vector3(-6.38f, 0.427f, -2.42f), new Vector3(3.5f, 70.28f, 0f), 80f);
						GUIManager.Instance.EnableCinematicLayout();
						self_.SetKatyCinematics(new Vector3(-5.1f, 0f, -1.22f), new Vector3(0f, 203f, 0f));
						self_.SetDuncanCinematics(new Vector3(-4.825f, 0f, -2.27f), new Vector3(0f, 280f, 0f));
					}
					if (self_.stage == 3)
					{
						self_.SetCinematicCamera(new Vector3(4f, -0.45f, -9.28f), new Vector3(8f, -36f, 0f), 70f);
						GUIManager.Instance.EnableCinematicLayout();
						self_.SetKatyCinematics(new Vector3(3.55f, -1f, -6.9f), new Vector3(0f, 180f, 0f));
						self_.SetDuncanCinematics(new Vector3(2.65f, -1f, -7.4f), new Vector3(0f, 144f, 0f));
						self_.SetAvionProfesorCinematics(new Vector3(1.9f, -1f, -8.1f), new Vector3(0f, 102f, 0f));
					}
					if (self_.stage == 4)
					{
						GUIManager.Instance.EnableCinematicLayout();
						self_.SetCinematicCamera(new Vector3(0.5f, 2.05f, -0.37f), new Vector3(26f, 0f, 0f), 60f);
						self_.SetKatyCinematics(new Vector3(1.9f, 0f, 3f), new Vector3(0f, -120f, 0f));
						self_.SetDuncanCinematics(new Vector3(-1f, 0f, 3.3f), new Vector3(0f, 110f, 0f));
						self_.SetAvionProfesorCinematics(new Vector3(1.6f, 0f, 4.1f), new Vector3(0f, -115f, 0f));
						self_.SetKingMoonstarCinematics(new Vector3(-0.6f, 0f, 4f), new Vector3(0f, 64f, 0f));
						self_.SetPrincessCinematics(new Vector3(0.5f, 0f, 5.5f), new Vector3(0f, 180f, 0f));
						self_.katyCinematicsInstance.animation["IdleLight"].speed = 0.9f;
						self_.duncanCinematicsInstance.animation["IdleLight"].speed = 1f;
						self_.duncanCinematicsInstance.animation["IdleLight"].normalizedTime = 0.5f;
					}
					// Track 1 of cinematicMusic plays in a loop, fading in while the shutter
					// opens.
					self_.StartCoroutine_Auto(self_.PlaySound(self_.cinematicMusic[1], true));
					return Yield(3, self_.StartCoroutine_Auto(self_.OpenShutter()));
				case 3:
					return Yield(4, new WaitForSeconds(0.5f));
				case 4:
					// currentCinematic 1 marks the boss-start cinematic as the one now running.
					self_.currentCinematic = 1;
					GUIManager.Instance.ActivateDialogue(self_.dialogueBossStart);
					self_.StartCoroutine_Auto(self_.CheckCinematicAction(0));
					YieldDefault(1);
					return false;
				default:
					// Weapon ID 14 is not kept as the last weapon. The weapon that was active
					// before it is stored instead.
					if (Weapon.Instance != null)
					{
						self_.lastWeaponID = Weapon.Instance.activeWeaponID;
						if (self_.lastWeaponID == 14)
						{
							self_.lastWeaponID = Weapon.Instance.lastActiveWeaponID;
						}
					}
					GameManager.Instance.timeCompressed = false;
					return Yield(2, self_.StartCoroutine_Auto(self_.CloseShutter()));
				}
			}
		}
	}

	/// <summary>
	/// Boss outro sequence. It waits two seconds and closes the shutter, then clears the gameplay
	/// objects and stages the end scene for the current stage. It plays track 2 of cinematicMusic
	/// and opens the shutter, then after half a second shows the boss-end dialogue with
	/// currentCinematic set to 2.
	/// </summary>
	[Serializable]
	internal sealed class BossEndCinematicGenerator : GenericGenerator<YieldInstruction>
	{
		internal StageManager self_;

		public BossEndCinematicGenerator(StageManager self_)
		{
			this.self_ = self_;
		}

		public override IEnumerator<YieldInstruction> GetEnumerator()
		{
			return new BossEndCinematicEnumerator(self_);
		}

		[Serializable]
		internal sealed class BossEndCinematicEnumerator : GenericGeneratorEnumerator<YieldInstruction>, IEnumerator
		{
			internal StageManager self_;

			public BossEndCinematicEnumerator(StageManager self_)
			{
				this.self_ = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					return Yield(3, self_.StartCoroutine_Auto(self_.CloseShutter()));
				case 3:
					GUIManager.Instance.ShutterPercentage(0f);
					self_.StartCoroutine_Auto(self_.ClearToCinematic());
					self_.CreateCinematicCamera();
					if (self_.stage == 1)
					{
						self_.SetCinematicCamera(new Vector3(-4f, 1.6f, -4.8f), new Vector3(23f, 27f, 0f), 70f);
						GUIManager.Instance.EnableCinematicLayout();
						self_.SetAvionProfesorCinematics(new Vector3(-4f, 0f, -1f), new Vector3(0f, 160f, 0f));
						self_.SetKatyCinematics(new Vector3(-2f, 0f, -1.9f), new Vector3(0f, 140f, 0f));
						self_.SetDuncanCinematics(new Vector3(-1.2f, 0f, -2.55f), new Vector3(0f, -50f, 0f));
					}
					if (self_.stage == 2)
					{
						self_.SetCinematicCamera(new Vector3(-2.3f, 1f, -5.4f), new Vector3(18f, -7.6f, 0f), 60f);
						GUIManager.Instance.EnableCinematicLayout();
						self_.SetAvionProfesorCinematics(new Vector3(-4.1f, 0.05f, -2.8f), new Vector3(0f, 132f, 0f));
						self_.SetKatyCinematics(new Vector3(-2.68f, 0f, -2.2f), new Vector3(0f, 180f, 0f));
						self_.SetDuncanCinematics(new Vector3(-1.6f, 0f, -2.8f), new Vector3(0f, -133f, 0f));
					}
					if (self_.stage == 3)
					{
						self_.SetCinematicCamera(new Vector3(8.2f, -0.73f, -14.5f), new Vector3(18.45f, 23.13f, 0f), 65f);
						GUIManager.Instance.EnableCinematicLayout();
						self_.SetAvionProfesorCinematics(new Vector3(10.6f, -2f, -10f), new Vector3(0f, 240f, 0f));
						self_.SetKatyCinematics(new Vector3(10.5f, -2f, -12.3f), new Vector3(0f, -35.82f, 0f));
						self_.SetDuncanCinematics(new Vector3(10.6f, -2f, -11.5f), new Vector3(0f, 306f, 0f));
						self_.SetBossCinematics(new Vector3(8f, -2f, -10f), new Vector3(0f, 130f, 0f));
						// In stage 3 a cinematic copy of the boss is placed and posed with its
						// onGround animation.
						self_.bossCinematicsInstance.animation.Play("onGround");
					}
					if (self_.stage == 4)
					{
						self_.SetCinematicCamera(new Vector3(-1.17f, 0.58f, 1.15f), new Vector3(16f, 0f, 0f), 60f);
						GUIManager.Instance.EnableCinematicLayout();
						self_.SetAvionProfesorCinematics(new Vector3(-1.17f, 0f, 3.8f), new Vector3(0f, 180f, 0f));
						self_.SetKatyCinematics(new Vector3(-2.17f, 0f, 3.2f), new Vector3(0f, 155f, 0f));
						self_.SetDuncanCinematics(new Vector3(-0.2f, 0f, 3.2f), new Vector3(0f, 200f, 0f));
						// The stage 4 hands are removed by name, as in PlayerDead's boss branch.
						UnityEngine.Object.Destroy(GameObject.Find("handr(Clone)"));
						UnityEngine.Object.Destroy(GameObject.Find("handl(Clone)"));
					}
					self_.StartCoroutine_Auto(self_.PlaySound(self_.cinematicMusic[2], true));
					return Yield(4, self_.StartCoroutine_Auto(self_.OpenShutter()));
				case 4:
					return Yield(5, new WaitForSeconds(0.5f));
				case 5:
					self_.currentCinematic = 2;
					GUIManager.Instance.ActivateDialogue(self_.dialogueBossEnd);
					self_.StartCoroutine_Auto(self_.CheckCinematicAction(0));
					YieldDefault(1);
					return false;
				default:
					GameManager.Instance.timeCompressed = false;
					return Yield(2, new WaitForSeconds(2f));
				}
			}
		}
	}
}
