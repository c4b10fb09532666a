/*
 * Builds and switches the on-screen HUD for a touch game. Awake stores this object in the static
 * Instance and picks font sets by screen height. The layout methods switch GameObjects on or off,
 * then call setTexture or setBar so each element is sized and placed. Dialogue runs in this order:
 * ActivateDialogue word-wraps the input into paragraphs with FormatDialogue, FowardText steps
 * through them and hands cinematic actions to StageManager, and DisableDialogue resets the state.
 * The shutter coroutines drive a ShutterEffect between 0 and 1 from frame to frame.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class GUIManager : MonoBehaviour {
	[NonSerialized]
	public static GUIManager Instance;
	public TextureGUI areaBottom = new TextureGUI(0.98f, 0.425f, false, 0.01f, 0.005f, false);
	public TextureGUI joystickBackgound = new TextureGUI(0.3f, 0, true, 0, 0, false);
	public TextureGUI joystick = new TextureGUI(0.5f, 0, true, 0, 0, true);
	public TextureGUI buttonBackground = new TextureGUI(0.3f, 0, true, 0, 0, false);
	public TextureGUI buttonA = new TextureGUI(0.5f, 0, true, 0, 0, false);
	public TextureGUI buttonB = new TextureGUI(0.5f, 0, true, 0, 0, false);
	public TextOverTexture secondaryCounter;
	public TextureGUI areaBars = new TextureGUI(0.4f, 0.6f, false, 0, -0.1f, false);
	public TextureGUI areaLifeBar = new TextureGUI(0.9f, 0.4f, false, 0, -0.05f, false);
	public TextureGUI areaChargeBar = new TextureGUI(0.9f, 0.4f, false, 0, 0.05f, false);
	public TextureGUI areaTop = new TextureGUI(0.98f, 0.15f, false, 0.01f, -0.005f, false);
	public TextureGUI areaRocketBar = new TextureGUI(0.5f, 1, false, 0, 0, false);
	public TextOverTexture pointsCounter;
	public BarMarker marker1;
	public BarMarker marker2;
	public TextureGUI pauseButton = new TextureGUI(0.1f, 1, false, 0, 0, false);
	public TextureGUI helpButton = new TextureGUI(0.1f, 1, false, 0.15f, 0, false);
	public BarGUI lifeBar;
	public BarGUI chargeBar;
	public BarGUI rocketBar;
	public Texture[] rocketBarTextures;
	public BarGUI bossLifeBar;
	public TextureGUI blackBackgroundPause = new TextureGUI(1, 1, false, 0, 0, false);
	public TextureGUI pauseLogo = new TextureGUI(0.75f, 0.3f, false, 0, 0, false);
	public TextureGUI pauseResume = new TextureGUI(0.75f, 0.3f, false, 0, 0, false);
	public TextureGUI pauseExit = new TextureGUI(0.75f, 0.3f, false, 0, 0, false);
	public FontCustom fontLowRes;
	public FontCustom fontMedRes;
	public FontCustom fontHighRes;
	/// <summary>
	/// Chosen in Awake from the three resolution fonts; used for dialogue text and the secondary
	/// counter.
	/// </summary>
	public FontCustom currentFont;
	public FontCustom fontCounterLowRes;
	public FontCustom fontCounterMedRes;
	public FontCustom fontCounterHighRes;
	/// <summary>
	/// Chosen in Awake alongside currentFont; used only by the points counter.
	/// </summary>
	public FontCustom currentCounterFont;
	public DialogueGUI dialogueBox;
	/// <summary>
	/// Output of FormatDialogue; each entry is one screen of at most three lines and keeps the
	/// index of the input entry it came from.
	/// </summary>
	public Dialogue[] dialogueFormat;
	/// <summary>
	/// Index into dialogueFormat of the paragraph on screen; only DisableDialogue sets it back to
	/// 0.
	/// </summary>
	public int currentDialogeText;
	/// <summary>
	/// Gate for FowardText; set by ActivateDialogue and cleared by DisableDialogue.
	/// </summary>
	public bool displayingDialogue;
	public ShutterEffect shutter;
	public float fadeTime = 0.25f;
	/// <summary>
	/// Smooth time passed to Mathf.SmoothDamp by both shutter coroutines; larger values give a
	/// slower shutter.
	/// </summary>
	public float shutterSpeed = 0.25f;
	public GameObject stageManager;
	private float heightPixels;
	private float widthPixels;
	private float heightCm;
	private float widthCm;
	private float dpi;
	private float dpcm;
	public virtual void Awake()
	{
		Instance = this;
		heightPixels = Screen.height;
		widthPixels = Screen.width;
		dpi = Screen.dpi;
		// Converts dots per inch to dots per centimetre (2.54 cm per inch), so 254 dpi gives 100
		// and an 800 px height gives 8 cm; if Screen.dpi reports 0, float division makes both
		// centimetre values infinite.
		dpcm = dpi / 2.54f;
		heightCm = heightPixels / dpcm;
		widthCm = widthPixels / dpcm;
		Debug.Log(Screen.height);
		// Heights of 320 or less use the low-res fonts, 321 to 480 use the medium fonts, and
		// anything above 480 uses the high-res fonts.
		if(Screen.height <= 320)
		{
			currentFont = fontLowRes;
			currentCounterFont = fontCounterLowRes;
		}
		if(Screen.height > 320 && Screen.height <= 480)
		{
			currentFont = fontMedRes;
			currentCounterFont = fontCounterMedRes;
		}
		if(Screen.height > 480)
		{
			currentFont = fontHighRes;
			currentCounterFont = fontCounterHighRes;
		}
		// Prepared here so that OpenShutter and CloseShutter can drive it on their first frame.
		shutter.PreloadShutter();
	}
	public virtual void Start()
	{
	}
	/// <summary>
	/// Calls joystick.setTexture first, so the width and offset read next are current.
	/// globalOffsetX centres the stick inside its background: a background 100 wide and a stick 60
	/// wide give 50 - 30 = 20. It needs joystickBackgound placed first, as EnableGamingLayout does.
	/// </summary>
	public virtual void JoystickPlacement()
	{
		var joystickSize = default(float);
		var joystickOffsetX = default(float);
		var joystickOffsetY = default(float);
		var globalOffsetX = default(float);
		joystick.setTexture();
		joystickSize = joystick.width;
		joystickOffsetX = joystick.offset.x;
		joystickOffsetY = joystick.offset.y;
		globalOffsetX = joystickBackgound.width * 0.5f - (joystick.width * 0.5f);
		((JoystickC1)(joystick.texture).GetComponent(typeof(JoystickC1))).ManagerPlacement(joystickSize,joystickOffsetX,joystickOffsetY,globalOffsetX);
	}
	public virtual void EnableGamingLayout(int mode)
	{
		// Each container is switched on with its whole hierarchy, then only its root object is set
		// inactive, which leaves the children active.
		joystickBackgound.texture.gameObject.SetActiveRecursively(true);
		buttonBackground.texture.gameObject.SetActiveRecursively(true);
		buttonBackground.texture.gameObject.active = false;
		areaLifeBar.texture.gameObject.SetActiveRecursively(true);
		areaLifeBar.texture.gameObject.active = false;
		areaChargeBar.texture.gameObject.SetActiveRecursively(true);
		areaChargeBar.texture.gameObject.active = false;
		areaRocketBar.texture.gameObject.SetActiveRecursively(true);
		areaRocketBar.texture.gameObject.active = false;
		// Mode 0 hides the boss bar and mode 1 hides the rocket bar and its markers; mode 2 hides
		// neither here.
		if(mode == 0)
		{
			bossLifeBar.logo.texture.gameObject.active = false;
			bossLifeBar.barBackground.texture.gameObject.active = false;
			bossLifeBar.barFill.texture.gameObject.active = false;
		}
		if(mode == 1)
		{
			rocketBar.logo.texture.gameObject.active = false;
			rocketBar.barBackground.texture.gameObject.active = false;
			rocketBar.barFill.texture.gameObject.active = false;
			marker1.marker.texture.gameObject.active = false;
			marker2.marker.texture.gameObject.active = false;
		}
		pauseButton.texture.gameObject.active = true;
		helpButton.texture.gameObject.active = true;
		// Order matters: each area texture is placed before the bar drawn in it, and the joystick
		// background before JoystickPlacement.
		areaBottom.setTexture();
		joystickBackgound.setTexture();
		JoystickPlacement();
		buttonBackground.setTexture();
		buttonA.setTexture();
		buttonB.setTexture();
		areaBars.setTexture();
		areaLifeBar.setTexture();
		lifeBar.setBar();
		areaChargeBar.setTexture();
		chargeBar.setBar();
		// The charge bar always starts empty, whatever its earlier value.
		chargeBar.setPercentage(0);
		areaTop.setTexture();
		areaRocketBar.setTexture();
		if(mode == 0)
		{
			rocketBar.setBar();
			rocketBar.setPercentage(0);
			marker1.setMarker();
			marker2.setMarker();
		}
		if(mode == 1)
		{
			bossLifeBar.setBar();
			bossLifeBar.setPercentage(100);
		}
		// Only mode 2 resets the points counter, to "0".
		if(mode == 2)
		pointsCounter.setText("0",currentCounterFont,currentCounterFont.material);
		pauseButton.setTexture();
	}
	/// <summary>
	/// Hides more than HideControls: the rocket area, the pause button and the help button too.
	/// </summary>
	public virtual void EnableCinematicLayout()
	{
		joystickBackgound.texture.gameObject.SetActiveRecursively(false);
		buttonBackground.texture.gameObject.SetActiveRecursively(false);
		areaLifeBar.texture.gameObject.SetActiveRecursively(false);
		areaChargeBar.texture.gameObject.SetActiveRecursively(false);
		areaRocketBar.texture.gameObject.SetActiveRecursively(false);
		pauseButton.texture.gameObject.active = false;
		helpButton.texture.gameObject.active = false;
	}
	/// <summary>
	/// Leaves the rocket bar area, the pause button and the help button visible.
	/// </summary>
	public virtual void HideControls()
	{
		joystickBackgound.texture.gameObject.SetActiveRecursively(false);
		buttonBackground.texture.gameObject.SetActiveRecursively(false);
		areaLifeBar.texture.gameObject.SetActiveRecursively(false);
		areaLifeBar.texture.gameObject.active = false;
		areaChargeBar.texture.gameObject.SetActiveRecursively(false);
		areaChargeBar.texture.gameObject.active = false;
	}
	/// <summary>
	/// Repeats the activation pattern of EnableGamingLayout but does not re-place anything, so
	/// earlier positions stay. The secondary counter is hidden when Weapon reports no active
	/// secondary weapon (-1).
	/// </summary>
	public virtual void ShowControls()
	{
		joystickBackgound.texture.gameObject.SetActiveRecursively(true);
		buttonBackground.texture.gameObject.SetActiveRecursively(true);
		buttonBackground.texture.gameObject.active = false;
		areaLifeBar.texture.gameObject.SetActiveRecursively(true);
		areaLifeBar.texture.gameObject.active = false;
		areaChargeBar.texture.gameObject.SetActiveRecursively(true);
		areaChargeBar.texture.gameObject.active = false;
		areaRocketBar.texture.gameObject.SetActiveRecursively(true);
		areaRocketBar.texture.gameObject.active = false;
		pauseButton.texture.gameObject.active = true;
		helpButton.texture.gameObject.active = true;
		if(Weapon.Instance.activeSecondaryWeaponID == -1)
		secondaryCounter.Hide();
	}
	public virtual void SetSecondaryCounter(int number)
	{
		secondaryCounter.setText(number.ToString(),currentFont,currentFont.materialSecondaryCounter);
	}
	public virtual void DisableControls()
	{
		((JoystickC1)joystick.texture.GetComponent(typeof(JoystickC1))).enabled = false;
		((ButtonA)buttonA.texture.GetComponent(typeof(ButtonA))).enabled = false;
		((ButtonB)buttonB.texture.GetComponent(typeof(ButtonB))).enabled = false;
	}
	/// <summary>
	/// The joystick is Reset after it is enabled so no input held before the disable carries over.
	/// </summary>
	public virtual void EnableControls()
	{
		((JoystickC1)joystick.texture.GetComponent(typeof(JoystickC1))).enabled = true;
		((JoystickC1)joystick.texture.GetComponent(typeof(JoystickC1))).Reset();
		((ButtonA)buttonA.texture.GetComponent(typeof(ButtonA))).enabled = true;
		((ButtonB)buttonB.texture.GetComponent(typeof(ButtonB))).enabled = true;
	}
	public virtual void HideDialogue()
	{
		dialogueBox.DisableAll();
	}
	public virtual void ShowDialogue()
	{
		dialogueBox.EnableAll();
	}
	/// <summary>
	/// Each element is activated before setTexture so it is placed while visible.
	/// </summary>
	public virtual void EnablePause()
	{
		blackBackgroundPause.texture.gameObject.active = true;
		blackBackgroundPause.setTexture();
		pauseLogo.texture.gameObject.active = true;
		pauseLogo.setTexture();
		pauseResume.texture.gameObject.active = true;
		pauseResume.setTexture();
		pauseExit.texture.gameObject.active = true;
		pauseExit.setTexture();
	}
	public virtual void DisablePause()
	{
		blackBackgroundPause.texture.gameObject.active = false;
		blackBackgroundPause.setTexture();
		pauseLogo.texture.gameObject.active = false;
		pauseLogo.setTexture();
		pauseResume.texture.gameObject.active = false;
		pauseResume.setTexture();
		pauseExit.texture.gameObject.active = false;
		pauseExit.setTexture();
	}
	/// <summary>
	/// Word-wraps each input entry into lines no wider than maxWidth, then groups the lines into
	/// paragraphs of maxLinesOfText. A word's width is estimated as its length times
	/// font.averageWidth plus font.spaceWidth. The widths are summed cumulatively, and at each
	/// break the earlier total is subtracted so that later words are measured from the new row's
	/// start. For example, with averageWidth 10, spaceWidth 5 and maxWidth 100, the words "aaaa
	/// bbbbb cc" give 45, 100 and 125; the break falls after word 1 and "cc" becomes 25.
	/// </summary>
	public virtual Dialogue[] FormatDialogue(Dialogue[] input, int maxWidth, int maxLinesOfText, FontCustom font)
	{
		var wordBreakpoints = (int[])null;
		var numberOfRows = default(int);
		var words = (string[])null;
		var wordsAccumulatedWidth = (float[])null;
		var linhas = (string[])null;
		var numberOfParagraphs = default(int);
		UnityScript.Lang.Array paragraphs = new UnityScript.Lang.Array();
		UnityScript.Lang.Array paragraphLine = new UnityScript.Lang.Array();
		UnityScript.Lang.Array paragraphCharacter = new UnityScript.Lang.Array();
		Dialogue[] result = null;
		for(var i = 0; i < input.Length; i++)
		{
			var j = default(int);
			var k = default(int);
			// Splits on single spaces only, so consecutive spaces produce empty words that still
			// count one space width each.
			words = input[i].text.Split(" "[0]);
			wordsAccumulatedWidth = new float[words.Length];
			for(j = 0; j < wordsAccumulatedWidth.Length; j++)
			{
				wordsAccumulatedWidth[j] = words[j].Length * font.averageWidth + font.spaceWidth;
				if(j != 0)
				{
					wordsAccumulatedWidth[j] = wordsAccumulatedWidth[j] + wordsAccumulatedWidth[j - 1];
				}
			}
			numberOfRows = 1;
			UnityScript.Lang.Array rows = new UnityScript.Lang.Array();
			for(j = 0; j < wordsAccumulatedWidth.Length; j++)
			{
				if(!(wordsAccumulatedWidth[j] <= maxWidth))
				{
					if(numberOfRows == 1)
					{
						rows.Add(j - 1);
						numberOfRows++;
					}
					else
					{
						rows.Add(j - 1);
						numberOfRows++;
					}
					var cutAt = (int)wordsAccumulatedWidth[j - 1];
					k = j;
					for(; k < wordsAccumulatedWidth.Length; k++)
					{
						wordsAccumulatedWidth[k] = wordsAccumulatedWidth[k] - cutAt;
					}
				}
			}
			// Closes the final row at the last word, giving breakpoints [1, 2] in the example
			// above.
			if(rows.length == 0 || !RuntimeServices.EqualityOperator(rows[rows.length - 1],words.Length))
			{
				rows.Add(words.Length - 1);
			}
			wordBreakpoints = (int[])rows.ToBuiltin(typeof(int));
			linhas = new string[numberOfRows];
			var startLine = default(int);
			for(j = 0; j < numberOfRows; j++)
			{
				if(j == 0)
				startLine = 0;
				else
				startLine = wordBreakpoints[j - 1] + 1;
				for(k = startLine; k < wordBreakpoints[j] + 1; k++)
				{
					// Every word is followed by a space, and each row except the entry's last ends
					// with a newline.
					linhas[j] = linhas[j] + (words[k] + " ");
				}
				if(j != numberOfRows - 1)
				{
					linhas[j] = linhas[j] + "\n";
				}
			}
			// Rounds up, so 7 lines at 3 per paragraph give 3 paragraphs.
			numberOfParagraphs = Mathf.CeilToInt(UnityBuiltins.parseFloat(linhas.Length) / UnityBuiltins.parseFloat(maxLinesOfText));
			var LineIterator = 0;
			for(j = 0; j < numberOfParagraphs; j++)
			{
				string paragraph = null;
				if(j == numberOfParagraphs - 1)
				{
					if(linhas.Length % maxLinesOfText == 0)
					{
						for(k = LineIterator; k < (j + 1) * maxLinesOfText; k++)
						{
							paragraph = paragraph + linhas[k];
							LineIterator = k + 1;
						}
						paragraphs.Add(paragraph);
						paragraphCharacter.Add(input[i].character);
						paragraphLine.Add(i);
					}
					else
					{
						for(k = LineIterator; k < ((j + 1) * maxLinesOfText) - (maxLinesOfText - linhas.Length % maxLinesOfText); k++)
						{
							paragraph = paragraph + linhas[k];
							LineIterator = k + 1;
						}
						paragraphs.Add(paragraph);
						paragraphCharacter.Add(input[i].character);
						paragraphLine.Add(i);
					}
				}
				else
				{
					for(k = LineIterator; k < (j + 1) * maxLinesOfText; k++)
					{
						paragraph = paragraph + linhas[k];
						LineIterator = k + 1;
					}
					paragraphs.Add(paragraph);
					paragraphCharacter.Add(input[i].character);
					paragraphLine.Add(i);
				}
			}
		}
		// The three parallel arrays are combined into Dialogue objects; line carries the input
		// index that FowardText passes to CheckCinematicAction.
		result = new Dialogue[paragraphs.length];
		for(var i = 0; i < paragraphs.length; i++)
		{
			result[i] = new Dialogue();
			result[i].text = (string)RuntimeServices.Coerce(paragraphs[i],typeof(string));
			result[i].character = (Dialogue.Character)paragraphCharacter[i];
			result[i].line = RuntimeServices.UnboxInt32(paragraphLine[i]);
		}
		return result;
	}
	/// <summary>
	/// Maps the paragraph's Dialogue.Character onto the matching DialogueGUI.Character; a value
	/// outside the six tested ones leaves the box unchanged.
	/// </summary>
	public virtual void setFormatedDialogue(int number, FontCustom font)
	{
		if(dialogueFormat[number].character == Dialogue.Character.Katy)
		dialogueBox.setText(DialogueGUI.Character.Katy,dialogueFormat[number].text,font);
		if(dialogueFormat[number].character == Dialogue.Character.Duncan)
		dialogueBox.setText(DialogueGUI.Character.Duncan,dialogueFormat[number].text,font);
		if(dialogueFormat[number].character == Dialogue.Character.Professor)
		dialogueBox.setText(DialogueGUI.Character.Professor,dialogueFormat[number].text,font);
		if(dialogueFormat[number].character == Dialogue.Character.King)
		dialogueBox.setText(DialogueGUI.Character.King,dialogueFormat[number].text,font);
		if(dialogueFormat[number].character == Dialogue.Character.Gerald)
		dialogueBox.setText(DialogueGUI.Character.Gerald,dialogueFormat[number].text,font);
		if(dialogueFormat[number].character == Dialogue.Character.Princess)
		dialogueBox.setText(DialogueGUI.Character.Princess,dialogueFormat[number].text,font);
	}
	/// <summary>
	/// Does nothing while the game is paused or no dialogue is shown. At the last paragraph, it
	/// starts StageManager's EndDialogue and clears the dialogue. Otherwise it shows the next
	/// paragraph and starts CheckCinematicAction for that paragraph's source entry. Both coroutines
	/// run on StageManager, not on this object.
	/// </summary>
	public virtual void FowardText()
	{
		if(displayingDialogue && !GameManager.Instance.pause)
		{
			if(currentDialogeText == dialogueFormat.Length - 1)
			{
				StageManager.Instance.StartCoroutine_Auto(StageManager.Instance.EndDialogue());
				DisableDialogue();
			}
			else
			{
				currentDialogeText++;
				setFormatedDialogue(currentDialogeText,currentFont);
				StageManager.Instance.StartCoroutine_Auto(StageManager.Instance.CheckCinematicAction(dialogueFormat[currentDialogeText].line));
			}
		}
	}
	/// <summary>
	/// The bottom area and the text area are computed first, because FormatDialogue takes the text
	/// area's pixel width as its wrap width; paragraphs are limited to 3 lines.
	/// </summary>
	public virtual void ActivateDialogue(Dialogue[] inputDialogue)
	{
		areaBottom.setTexture();
		dialogueBox.CalculateTextArea();
		dialogueFormat = FormatDialogue(inputDialogue,(int)dialogueBox.textArea.texture.pixelInset.width,3,currentFont);
		dialogueBox.setDialogueBox();
		setFormatedDialogue(0,currentFont);
		displayingDialogue = true;
	}
	/// <summary>
	/// Resetting the index here is what makes the next ActivateDialogue start at the first
	/// paragraph.
	/// </summary>
	public virtual void DisableDialogue()
	{
		dialogueBox.DisableAll();
		currentDialogeText = 0;
		displayingDialogue = false;
	}
	public virtual IEnumerator OpenShutter()
	{
		float percentage = 0;
		var perVel = default(float);
		shutter.SetShutter(percentage);
		while(percentage < 1)
		{
			// The target is 1.1 rather than 1 because SmoothDamp only approaches its target, so
			// the loop could otherwise run without end; the final value passed to SetShutter may
			// be slightly above 1.
			percentage = Mathf.SmoothDamp(percentage,1.1f,ref perVel,shutterSpeed);
			shutter.SetShutter(percentage);
			yield return null;
		}
		shutter.DisableAll();
	}
	public virtual IEnumerator CloseShutter()
	{
		float percentage = 1;
		var perVel = default(float);
		shutter.SetShutter(percentage);
		while(percentage > 0)
		{
			// The target is -0.1 for the same reason, so percentage does pass below 0 and the loop
			// ends.
			percentage = Mathf.SmoothDamp(percentage,-0.1f,ref perVel,shutterSpeed);
			shutter.SetShutter(percentage);
			yield return null;
		}
		shutter.DisableAll();
	}
	public virtual void ShutterPercentage(float percentage)
	{
		shutter.SetShutter(percentage);
	}
	public virtual void UpdateRocketBarLogo(int logo)
	{
		// logo indexes rocketBarTextures directly and must lie within its bounds.
		rocketBar.logo.texture.texture = rocketBarTextures[logo];
	}
	public virtual void UpdatePointsCounter(int points)
	{
		pointsCounter.setText(points.ToString(),currentCounterFont,currentCounterFont.material);
	}
	public virtual void Main()
	{
	}
}
