/*
 * Fills this StageManager at startup with the tables the rest of the class reads: weight arrays
 * for enemies, items and weapons, scripted dialogue sequences, and two three-entry per-bar number
 * arrays. Awake first chooses the survival weight tables from GameManager.Instance.unlockStages.
 * It then runs the block that matches the stage field, which builds the dialogue arrays in
 * English, overwrites their text when the system language is Spanish, and sets the per-bar tables.
 * Every value lands on this object, either directly or through Instance, which Awake points at
 * this object before anything else. The AudioSource lookup and GetWaypoints run last, once every
 * table is in place.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

public partial class StageManager : MonoBehaviour
{
	/// <summary>
	/// Runs once, when Unity loads the component. All work here is plain assignment with no
	/// randomness, so the result depends only on unlockStages, stage and the system language.
	/// GameManager.Instance must already be assigned when this runs, because it is read before any
	/// other check. Any stage value other than 1 to 4 skips every stage block, which leaves the
	/// dialogue arrays and per-bar tables with whatever values they held before Awake.
	/// </summary>
	public virtual void Awake()
	{
		// Instance is assigned first so that the Instance-prefixed writes further down reach this
		// same object's fields. The code mixes the prefixed and unprefixed forms, but both forms
		// target one object once this line has run.
		Instance = this;
		// A single loop counter shared by every fill loop below. Each for statement resets it to
		// 0, so no value carries over from one array to the next.
		int i = 0;
		// Locals for one row per bar, three bars for each of the three kinds of table. Only a
		// stage block assigns them, and each stage block wraps its three rows into one nested
		// Array on the matching per-bar field.
		UnityScript.Lang.Array enemiesBar1;
		UnityScript.Lang.Array enemiesBar2;
		UnityScript.Lang.Array enemiesBar3;
		// Item rows, sixteen entries each, one row per bar.
		UnityScript.Lang.Array itemsBar1;
		UnityScript.Lang.Array itemsBar2;
		UnityScript.Lang.Array itemsBar3;
		// Weapon rows, eighteen entries each, one row per bar.
		UnityScript.Lang.Array weaponsBar1;
		UnityScript.Lang.Array weaponsBar2;
		UnityScript.Lang.Array weaponsBar3;
		// Default survival tables, written before any unlockStages check. Any unlockStages value
		// that matches none of the four checks below keeps these. The enemy row has ten entries,
		// and only indices 0, 1, 2 and 7 carry weight: 16.66 + 22.22 + 33.33 + 27.77 = 99.98.
		enemiesFrecuenciesSurvival = (new UnityScript.Lang.Array(new float[] {16.66f, 22.22f, 33.33f, 0, 0, 0, 0, 27.77f, 0, 0}));
		// Default survival item weights, sixteen entries. Index 14 is 0 here and in every other
		// item table this method sets.
		itemsFrecuenciesSurvival = (new UnityScript.Lang.Array(new float[] {41.67f, 20.83f, 8.33f, 2.08f, 1.67f, 1.25f, 0.83f, 0.42f, 4.17f, 4.17f, 2.08f, 1.04f, 4.17f, 2.08f, 0, 1.04f}));
		// Default survival weapon weights, eighteen entries. Six indices (1, 2, 3, 5, 10, 14) each
		// get 16.67, which sums to 100.02, and every other index is 0. Index 0 is 0 in every
		// weapon table this method sets.
		weaponsFrecuenciesSurvival = (new UnityScript.Lang.Array(new float[] {0f, 16.67f, 16.67f, 16.67f, 0f, 16.67f, 0f, 0f, 0f, 0f, 16.67f, 0f, 0f, 0f, 16.67f, 0f, 0f, 0f}));
		// The four unlockStages checks are separate ifs, not else-ifs. Since unlockStages is a
		// single value, at most one of them matches, and a match replaces all three survival
		// tables together.
		if (GameManager.Instance.unlockStages == 1)
		{
			// These values equal the defaults set just above. As a result, unlockStages 1 and any
			// value outside 1 to 4 end with identical survival tables.
			enemiesFrecuenciesSurvival = (new UnityScript.Lang.Array(new float[] {16.66f, 22.22f, 33.33f, 0, 0, 0, 0, 27.77f, 0, 0}));
			itemsFrecuenciesSurvival = (new UnityScript.Lang.Array(new float[] {41.67f, 20.83f, 8.33f, 2.08f, 1.67f, 1.25f, 0.83f, 0.42f, 4.17f, 4.17f, 2.08f, 1.04f, 4.17f, 2.08f, 0, 1.04f}));
			weaponsFrecuenciesSurvival = (new UnityScript.Lang.Array(new float[] {0f, 16.67f, 16.67f, 16.67f, 0f, 16.67f, 0f, 0f, 0f, 0f, 16.67f, 0f, 0f, 0f, 16.67f, 0f, 0f, 0f}));
		}
		// The second unlock tier moves enemy weight toward higher indices.
		if (GameManager.Instance.unlockStages == 2)
		{
			// Enemy survival weights for tier 2. Indices 3, 4 and 8 are now nonzero, and the row
			// adds to 2.94 + 5.88 + 17.65 + 23.53 + 14.71 + 17.65 + 17.65 = 100.01. This row is
			// identical to the third per-bar enemy row of stage 2.
			enemiesFrecuenciesSurvival = (new UnityScript.Lang.Array(new float[] {2.94f, 5.88f, 17.65f, 23.53f, 14.71f, 0f, 0f, 17.65f, 17.65f, 0f}));
			// Item survival weights for tier 2. Indices 1 and 2 take the largest share at 23.39
			// each, and index 14 stays 0.
			itemsFrecuenciesSurvival = (new UnityScript.Lang.Array(new float[] {2.92f, 23.39f, 23.39f, 14.62f, 2.92f, 2.92f, 2.92f, 0.58f, 2.92f, 5.85f, 2.92f, 2.92f, 2.92f, 2.92f, 0, 2.92f}));
			// Seven weapon indices (2, 3, 5, 6, 11, 14, 16) get 14.29 each, for a total of 100.03.
			// Indices 1 and 10, which carried weight in the tier 1 table, drop to 0.
			weaponsFrecuenciesSurvival = (new UnityScript.Lang.Array(new float[] {0f, 0f, 14.29f, 14.29f, 0f, 14.29f, 14.29f, 0f, 0f, 0f, 0f, 14.29f, 0f, 0f, 14.29f, 0f, 14.29f, 0f}));
		}
		// The third unlock tier is the first one that gives every enemy index a nonzero weight.
		if (GameManager.Instance.unlockStages == 3)
		{
			// Tier 3 enemy survival weights: 2.44 × 3 + 7.32 + 17.07 × 2 + 14.63 + 13.41 + 18.29 +
			// 4.8 = 99.91. This row is identical to the third per-bar enemy row of stage 3.
			enemiesFrecuenciesSurvival = (new UnityScript.Lang.Array(new float[] {2.44f, 2.44f, 2.44f, 7.32f, 17.07f, 17.07f, 14.63f, 13.41f, 18.29f, 4.8f}));
			// Tier 3 item weights. Index 3 now has the largest share at 17.39.
			itemsFrecuenciesSurvival = (new UnityScript.Lang.Array(new float[] {2.17f, 13.04f, 15.22f, 17.39f, 8.7f, 6.52f, 4.35f, 2.17f, 2.17f, 4.35f, 4.35f, 4.35f, 4.35f, 2.17f, 0, 4.35f}));
			// Eight weapon indices (3, 6, 7, 11, 12, 14, 16, 17) get 12.5 each, for exactly 100.
			weaponsFrecuenciesSurvival = (new UnityScript.Lang.Array(new float[] {0f, 0f, 0f, 12.5f, 0f, 0f, 12.5f, 12.5f, 0f, 0f, 0f, 12.5f, 12.5f, 0f, 12.5f, 0f, 12.5f, 12.5f}));
		}
		// The fourth unlock tier spreads enemy weight evenly and uses two weight levels for
		// weapons.
		if (GameManager.Instance.unlockStages == 4)
		{
			// All ten enemy indices get the same value, 9.43, so no index is favoured over
			// another.
			enemiesFrecuenciesSurvival = (new UnityScript.Lang.Array(new float[] {9.43f, 9.43f, 9.43f, 9.43f, 9.43f, 9.43f, 9.43f, 9.43f, 9.43f, 9.43f}));
			// Tier 4 item weights. Index 4 has the largest share at 14.04, and index 14 stays 0.
			itemsFrecuenciesSurvival = (new UnityScript.Lang.Array(new float[] {1.75f, 8.77f, 10.53f, 12.28f, 14.04f, 10.53f, 5.26f, 3.51f, 1.75f, 5.26f, 5.26f, 3.51f, 3.51f, 3.51f, 0, 5.2f}));
			// Weapon weights in this table take only two nonzero levels: 3.57 for indices 1, 2, 5,
			// 6 and 7, and 7.14 for index 3, index 4 and indices 8 to 17. Index 0 stays 0.
			weaponsFrecuenciesSurvival = (new UnityScript.Lang.Array(new float[] {0f, 3.57f, 3.57f, 7.14f, 7.14f, 3.57f, 3.57f, 3.57f, 7.14f, 7.14f, 7.14f, 7.14f, 7.14f, 7.14f, 7.14f, 7.14f, 7.14f, 7.14f}));
		}
		// Stage 1 block. It builds three dialogue sequences, four single-line advice messages, the
		// three per-bar weight rows for each kind, and the two three-entry per-bar number arrays.
		if (stage == 1)
		{
			// Nine-line intro sequence. Each entry pairs a text string with a Dialogue.Character
			// value that names the speaker.
			dialogueIntro = new Dialogue[9];
			// A new array of Dialogue starts with every slot at its default value. This loop puts
			// a fresh Dialogue in each slot before any text or character field is written.
			for (i = 0; i < dialogueIntro.Length; i++) dialogueIntro[i] = new Dialogue();
			// The English text is always written first. The Spanish branch below then replaces it
			// in place, so any system language other than Spanish keeps the English lines.
			dialogueIntro[0].text = "Hello Katy!";
			dialogueIntro[0].character = Dialogue.Character.Duncan;
			dialogueIntro[1].text = "Duncan!, What are you doing here so early?";
			dialogueIntro[1].character = Dialogue.Character.Katy;
			dialogueIntro[2].text = "I came to see your father, the mad professor.I laugh a lot with his paranoid investigations about aliens!";
			dialogueIntro[2].character = Dialogue.Character.Duncan;
			dialogueIntro[3].text = "They are not paranoid!, My father is about to make a breakthrough, I'm sure! Not crazy at all.";
			dialogueIntro[3].character = Dialogue.Character.Katy;
			dialogueIntro[4].text = "AHHHHHHGG!!!";
			dialogueIntro[4].character = Dialogue.Character.Professor;
			dialogueIntro[5].text = "Guys! Watch out! An alien squadron is approaching.";
			dialogueIntro[5].character = Dialogue.Character.Professor;
			dialogueIntro[6].text = "Good thing it was not paranoid and he was not crazy.";
			dialogueIntro[6].character = Dialogue.Character.Duncan;
			dialogueIntro[7].text = "...";
			dialogueIntro[7].character = Dialogue.Character.Katy;
			dialogueIntro[8].text = "Contrary to what I thought, they not seems to be very peaceful as they come armed to the teeth!. Listen, keep them entertained while I think a plan! I'll be helping you from the airplane!";
			dialogueIntro[8].character = Dialogue.Character.Professor;
			// Only an exact SystemLanguage.Spanish match switches the text. The branch rewrites
			// every index of the array with the same speakers, so entry count and speaker order
			// are identical in both languages.
			if (Application.systemLanguage == SystemLanguage.Spanish)
			{
				dialogueIntro[0].text = "¡Hola Katy!";
				dialogueIntro[0].character = Dialogue.Character.Duncan;
				dialogueIntro[1].text = "¡Duncan!, que estas haciendo aquí tan temprano?";
				dialogueIntro[1].character = Dialogue.Character.Katy;
				dialogueIntro[2].text = "He venido a ver a tu padre, el profesor chiflado... me rio mucho con sus investigaciones paranoicas sobre extraterrestres!";
				dialogueIntro[2].character = Dialogue.Character.Duncan;
				dialogueIntro[3].text = "¡No son paranoicas!, mi padre está a punto de hacer un gran descubrimiento... ¡seguro! No está para nada chiflado...";
				dialogueIntro[3].character = Dialogue.Character.Katy;
				dialogueIntro[4].text = "AHHHHHHGG!!!";
				dialogueIntro[4].character = Dialogue.Character.Professor;
				dialogueIntro[5].text = "¡¡Chicos!! ¡Cuidado! ¡Se aproxima un escuadrón alienígena!";
				dialogueIntro[5].character = Dialogue.Character.Professor;
				dialogueIntro[6].text = "Menos mal que no era paranoide... y que no estaba chiflado.";
				dialogueIntro[6].character = Dialogue.Character.Duncan;
				dialogueIntro[7].text = "...";
				dialogueIntro[7].character = Dialogue.Character.Katy;
				dialogueIntro[8].text = "Al contrario de lo que pensaba, no parecen ser muy pacificos ya que vienen armados hasta los dientes. Escuchadme, mantenedlos entretenidos mientras yo ideo un plan. Os estaré ayudando desde el avión!";
				dialogueIntro[8].character = Dialogue.Character.Professor;
			}
			// Five-line sequence stored in dialogueBossStart, built with the same
			// fill-then-localise steps as the intro.
			dialogueBossStart = new Dialogue[5];
			for (i = 0; i < dialogueBossStart.Length; i++) dialogueBossStart[i] = new Dialogue();
			dialogueBossStart[0].text = "Well done! the UFO is fuming everywhere.";
			dialogueBossStart[0].character = Dialogue.Character.Duncan;
			dialogueBossStart[1].text = "Yeah, I think that's enough and he will flee from here.";
			dialogueBossStart[1].character = Dialogue.Character.Katy;
			dialogueBossStart[2].text = "I´m sure it will never come back.";
			dialogueBossStart[2].character = Dialogue.Character.Duncan;
			dialogueBossStart[3].text = "Take off from there! It is going to crash!";
			dialogueBossStart[3].character = Dialogue.Character.Professor;
			dialogueBossStart[4].text = "There was a robot inside the UFO! Watch out, he looks pissed.";
			dialogueBossStart[4].character = Dialogue.Character.Professor;
			if (Application.systemLanguage == SystemLanguage.Spanish)
			{
				dialogueBossStart[0].text = "Bien hecho! Va echando humo por todas partes!";
				dialogueBossStart[0].character = Dialogue.Character.Duncan;
				dialogueBossStart[1].text = "Si, creo que con eso es suficiente y se irá de aquí.";
				dialogueBossStart[1].character = Dialogue.Character.Katy;
				dialogueBossStart[2].text = "Seguro que huye y no vuelve más.";
				dialogueBossStart[2].character = Dialogue.Character.Duncan;
				dialogueBossStart[3].text = "Quitaos de ahi!!! Se va a estrellar!!";
				dialogueBossStart[3].character = Dialogue.Character.Professor;
				dialogueBossStart[4].text = "El OVNI tenía un robot dentro! Cuidado chicos parece cabreado.";
				dialogueBossStart[4].character = Dialogue.Character.Professor;
			}
			// Seven-line sequence stored in dialogueBossEnd. The array is sized to exactly the
			// number of lines assigned below, from index 0 to index 6.
			dialogueBossEnd = new Dialogue[7];
			for (i = 0; i < dialogueBossEnd.Length; i++) dialogueBossEnd[i] = new Dialogue();
			dialogueBossEnd[0].text = "¿Are you OK?";
			dialogueBossEnd[0].character = Dialogue.Character.Professor;
			dialogueBossEnd[1].text = "Yes dad.";
			dialogueBossEnd[1].character = Dialogue.Character.Katy;
			dialogueBossEnd[2].text = "But what on earth was that robot?";
			dialogueBossEnd[2].character = Dialogue.Character.Duncan;
			dialogueBossEnd[3].text = "Must be alien technology. I am very concerned about this, I think now they're heading down the floating village.";
			dialogueBossEnd[3].character = Dialogue.Character.Professor;
			dialogueBossEnd[4].text = "Oh, no. We must do something!";
			dialogueBossEnd[4].character = Dialogue.Character.Katy;
			dialogueBossEnd[5].text = "Let's kick aliens´ asses!";
			dialogueBossEnd[5].character = Dialogue.Character.Duncan;
			dialogueBossEnd[6].text = "I'll alert the villagers immediately and we will go there.";
			dialogueBossEnd[6].character = Dialogue.Character.Professor;
			if (Application.systemLanguage == SystemLanguage.Spanish)
			{
				dialogueBossEnd[0].text = "¿Estáis bien?";
				dialogueBossEnd[0].character = Dialogue.Character.Professor;
				dialogueBossEnd[1].text = "Si papá.";
				dialogueBossEnd[1].character = Dialogue.Character.Katy;
				dialogueBossEnd[2].text = "¿Pero qué narices era ese robot?";
				dialogueBossEnd[2].character = Dialogue.Character.Duncan;
				dialogueBossEnd[3].text = "Debe ser tecnología alienígena. Estoy muy preocupado, creo que ahora se dirigen hacia el pueblo flotante.";
				dialogueBossEnd[3].character = Dialogue.Character.Professor;
				dialogueBossEnd[4].text = "Oh, no ¡Debemos hacer algo!";
				dialogueBossEnd[4].character = Dialogue.Character.Katy;
				dialogueBossEnd[5].text = "¡Vayamos a patearle el culo a esos extraterrestres!";
				dialogueBossEnd[5].character = Dialogue.Character.Duncan;
				dialogueBossEnd[6].text = "Avisaré a la gente del pueblo para que se refugien de inmediato y nos dirigiremos hacia allí!";
				dialogueBossEnd[6].character = Dialogue.Character.Professor;
			}
			// advise1 holds a single entry. Its English and Spanish text are identical in all four
			// stage blocks.
			advise1 = new Dialogue[1];
			for (i = 0; i < advise1.Length; i++) advise1[i] = new Dialogue();
			advise1[0].text = "Press the red button to attack and the blue button to use the secondary weapons. If you keep the red button pressed you can make a special attack. Defeat the aliens to fill the rocket bar.";
			advise1[0].character = Dialogue.Character.Professor;
			if (Application.systemLanguage == SystemLanguage.Spanish)
			{
				advise1[0].text = "Pulsa el botón rojo para atacar y el azul para usar las armas secundarias. Si mantienes pulsado el botón rojo puedes hacer un ataque especial. Vence e a los extraterrestres para llenar la barra del cohete.";
				advise1[0].character = Dialogue.Character.Professor;
			}
			// advisebar1, advisebar2 and advisebar3 each hold one line. Their text is also
			// identical across all four stages; only the surrounding tables change.
			advisebar1 = new Dialogue[1];
			for (i = 0; i < advisebar1.Length; i++) advisebar1[i] = new Dialogue();
			advisebar1[0].text = "I left you a special weapon in the heliport. Shoot it as soon as you can.";
			advisebar1[0].character = Dialogue.Character.Professor;
			if (Application.systemLanguage == SystemLanguage.Spanish)
			{
				advisebar1[0].text = "Te he dejado un arma especial en el helipuerto. Dispárala tan pronto como puedas.";
				advisebar1[0].character = Dialogue.Character.Professor;
			}
			// The second one-line advice message, built the same way as advisebar1.
			advisebar2 = new Dialogue[1];
			for (i = 0; i < advisebar2.Length; i++) advisebar2[i] = new Dialogue();
			advisebar2[0].text = "Well done. Now you have another rocket ready. Keep fighting.";
			advisebar2[0].character = Dialogue.Character.Professor;
			if (Application.systemLanguage == SystemLanguage.Spanish)
			{
				advisebar2[0].text = "¡Bien hecho! Ya tienes otro cohete preparado. Sigue así.";
				advisebar2[0].character = Dialogue.Character.Professor;
			}
			// The third one-line advice message, built the same way as the other two.
			advisebar3 = new Dialogue[1];
			for (i = 0; i < advisebar3.Length; i++) advisebar3[i] = new Dialogue();
			advisebar3[0].text = "Now you have the last rocket ready. The UFO is about to fall.";
			advisebar3[0].character = Dialogue.Character.Professor;
			if (Application.systemLanguage == SystemLanguage.Spanish)
			{
				advisebar3[0].text = "Ya tienes el último cohete listo. El platillo volante está a punto de caer.";
				advisebar3[0].character = Dialogue.Character.Professor;
			}
			// Stage 1, first-bar enemy row. Only indices 0 and 7 are nonzero, at 80 and 20, which
			// sum to 100.
			enemiesBar1 = (new UnityScript.Lang.Array(new int[] {80, 0, 0, 0, 0, 0, 0, 20, 0, 0}));
			// Second-bar enemy row: 42.85 + 21.42 + 14.28 + 21.42 = 99.97, spread over indices 0,
			// 1, 2 and 7.
			enemiesBar2 = (new UnityScript.Lang.Array(new float[] {42.85f, 21.42f, 14.28f, 0, 0, 0, 0, 21.42f, 0, 0}));
			// The third-bar enemy row has the same values as the unlockStages 1 survival enemy
			// table.
			enemiesBar3 = (new UnityScript.Lang.Array(new float[] {16.66f, 22.22f, 33.33f, 0, 0, 0, 0, 27.77f, 0, 0}));
			// Wraps the three rows as one nested Array, so bar index 0, 1 or 2 selects a row and
			// the second index selects an entry inside that row. Enemy rows have ten entries.
			Instance.enemiesFrecuenciesPerBar = (new UnityScript.Lang.Array(enemiesBar1, enemiesBar2, enemiesBar3));
			// Item rows for the three bars of stage 1. The weight at index 0 falls from 19.23 to
			// 13.56 to 11.94 as the bar advances.
			itemsBar1 = (new UnityScript.Lang.Array(new float[] {19.23f, 15.38f, 11.54f, 9.62f, 7.69f, 5.77f, 3.85f, 1.92f, 3.85f, 5.77f, 3.85f, 1.92f, 3.85f, 1.92f, 0, 1.92f}));
			itemsBar2 = (new UnityScript.Lang.Array(new float[] {13.56f, 16.95f, 13.56f, 10.17f, 8.47f, 6.78f, 5.08f, 3.39f, 3.39f, 5.08f, 3.39f, 1.69f, 3.39f, 1.69f, 0, 1.69f}));
			itemsBar3 = (new UnityScript.Lang.Array(new float[] {11.94f, 13.43f, 13.43f, 8.96f, 7.46f, 5.97f, 4.48f, 2.99f, 4.48f, 5.97f, 4.48f, 2.99f, 4.48f, 2.99f, 0, 2.9f}));
			// Stored as a nested Array of three item rows, with sixteen entries per row.
			Instance.itemsFrecuenciesPerBar = (new UnityScript.Lang.Array(itemsBar1, itemsBar2, itemsBar3));
			// First-bar weapon row: 16.63 + 10.69 + 2.16 + 10.69 + 16.63 + 16.2 + 16.2 + 10.8 =
			// 100.0. Indices 15 to 17 have weight here, although the unlockStages 1 survival
			// weapon table leaves them at 0.
			weaponsBar1 = (new UnityScript.Lang.Array(new float[] {0f, 16.63f, 10.69f, 2.16f, 0f, 0f, 0f, 0f, 0f, 0f, 10.69f, 0f, 0f, 0f, 16.63f, 16.2f, 16.2f, 10.8f}));
			weaponsBar2 = (new UnityScript.Lang.Array(new float[] {0f, 9.42f, 13.32f, 4.76f, 0f, 2.86f, 0f, 0f, 0f, 0f, 12.56f, 0f, 0f, 0f, 19.02f, 14.27f, 14.27f, 9.51f}));
			weaponsBar3 = (new UnityScript.Lang.Array(new float[] {0f, 6.73f, 13.47f, 8.98f, 1.13f, 6.73f, 4.49f, 0f, 0f, 0f, 13.57f, 0f, 0f, 0f, 16.84f, 11.22f, 11.22f, 5.6f}));
			// Stored as a nested Array of three weapon rows, with eighteen entries per row.
			Instance.weaponsFrecuenciesPerBar = (new UnityScript.Lang.Array(weaponsBar1, weaponsBar2, weaponsBar3));
			// This writes into an existing array and does not create one. specialSpawnInBarNumber
			// must already hold at least three slots, or the assignment throws. Stage 1 stores 4,
			// 5 and 7.
			specialSpawnInBarNumber[0] = 4;
			specialSpawnInBarNumber[1] = 5;
			specialSpawnInBarNumber[2] = 7;
			// rocketBarMaxPointsNumber must also already hold at least three slots. Stage 1 stores
			// 150, 250 and 300, which grow from bar to bar; later stages start from higher values.
			rocketBarMaxPointsNumber[0] = 150;
			rocketBarMaxPointsNumber[1] = 250;
			rocketBarMaxPointsNumber[2] = 300;
		}
		// Stage 2 block. It has the same layout as stage 1: three dialogue sequences, four advice
		// lines, nested weight rows and per-bar numbers.
		if (stage == 2)
		{
			// Seven-line intro for stage 2, filled and localised the same way as the stage 1
			// intro.
			dialogueIntro = new Dialogue[7];
			for (i = 0; i < dialogueIntro.Length; i++) dialogueIntro[i] = new Dialogue();
			dialogueIntro[0].text = "Wow, this town is deserted.";
			dialogueIntro[0].character = Dialogue.Character.Katy;
			dialogueIntro[1].text = "Yeah, I never thought people would believe to your father when he said we were being attacked by aliens.";
			dialogueIntro[1].character = Dialogue.Character.Duncan;
			dialogueIntro[2].text = "...";
			dialogueIntro[2].character = Dialogue.Character.Katy;
			dialogueIntro[3].text = "Well, it seems that for now the villagers are safe. What these creatures want?";
			dialogueIntro[3].character = Dialogue.Character.Professor;
			dialogueIntro[4].text = "Duncan has always been a little thug. I would not be surprised if they come for him.";
			dialogueIntro[4].character = Dialogue.Character.Katy;
			dialogueIntro[5].text = "I have not done anything wrong... I think.";
			dialogueIntro[5].character = Dialogue.Character.Duncan;
			dialogueIntro[6].text = "Guys, no more jokes. Here they come again.";
			dialogueIntro[6].character = Dialogue.Character.Professor;
			if (Application.systemLanguage == SystemLanguage.Spanish)
			{
				dialogueIntro[0].text = "¡Vaya! El pueblo está desierto.";
				dialogueIntro[0].character = Dialogue.Character.Katy;
				dialogueIntro[1].text = "Sí, jamás pense que la gente creería a tu padre cuando les dijo que nos atacaban los extraterrestres.";
				dialogueIntro[1].character = Dialogue.Character.Duncan;
				dialogueIntro[2].text = "...";
				dialogueIntro[2].character = Dialogue.Character.Katy;
				dialogueIntro[3].text = "Bueno parece que por ahora la gente del pueblo está a salvo. ¿Que querrán esos seres de nosotros?";
				dialogueIntro[3].character = Dialogue.Character.Professor;
				dialogueIntro[4].text = "Duncan siempre ha sido un poco gamberro. No me extrañaría que hubiesen venido a por él.";
				dialogueIntro[4].character = Dialogue.Character.Katy;
				dialogueIntro[5].text = "Yo no he echo nada... Creo.";
				dialogueIntro[5].character = Dialogue.Character.Duncan;
				dialogueIntro[6].text = "Chicos dejaos de bromas. Ahí vienen de nuevo.";
				dialogueIntro[6].character = Dialogue.Character.Professor;
			}
			// The boss-start sequence here has four lines. The array is resized to match, so its
			// length depends on the stage.
			dialogueBossStart = new Dialogue[4];
			for (i = 0; i < dialogueBossStart.Length; i++) dialogueBossStart[i] = new Dialogue();
			dialogueBossStart[0].text = "They are getting stronger!";
			dialogueBossStart[0].character = Dialogue.Character.Katy;
			dialogueBossStart[1].text = "Yes, but we win again, I'm sure that they will not come back.";
			dialogueBossStart[1].character = Dialogue.Character.Duncan;
			dialogueBossStart[2].text = "Duncan, what were you saying?";
			dialogueBossStart[2].character = Dialogue.Character.Katy;
			dialogueBossStart[3].text = "...";
			dialogueBossStart[3].character = Dialogue.Character.Duncan;
			if (Application.systemLanguage == SystemLanguage.Spanish)
			{
				dialogueBossStart[0].text = "¡Cada vez son más fuertes!";
				dialogueBossStart[0].character = Dialogue.Character.Katy;
				dialogueBossStart[1].text = "Si, pero hemos vuelto a vencer, seguro que no se atreven a volver por aquí.";
				dialogueBossStart[1].character = Dialogue.Character.Duncan;
				dialogueBossStart[2].text = "¿Qué decías Duncan?";
				dialogueBossStart[2].character = Dialogue.Character.Katy;
				dialogueBossStart[3].text = "...";
				dialogueBossStart[3].character = Dialogue.Character.Duncan;
			}
			// Eight-line boss-end sequence for stage 2.
			dialogueBossEnd = new Dialogue[8];
			for (i = 0; i < dialogueBossEnd.Length; i++) dialogueBossEnd[i] = new Dialogue();
			dialogueBossEnd[0].text = "That robot was much more sophisticated and strong!";
			dialogueBossEnd[0].character = Dialogue.Character.Duncan;
			dialogueBossEnd[1].text = "You know where they are going now, Dad?";
			dialogueBossEnd[1].character = Dialogue.Character.Katy;
			dialogueBossEnd[2].text = "By my calculations, they are heading to the tropical island.";
			dialogueBossEnd[2].character = Dialogue.Character.Professor;
			dialogueBossEnd[3].text = "Yeah, let's go to tropical island, sunbathing, swimming in the beach and eat some ice cream would be great.";
			dialogueBossEnd[3].character = Dialogue.Character.Katy;
			dialogueBossEnd[4].text = "Katy, we're not talking about vacations but stop these aliens.";
			dialogueBossEnd[4].character = Dialogue.Character.Duncan;
			dialogueBossEnd[5].text = "...";
			dialogueBossEnd[5].character = Dialogue.Character.Katy;
			dialogueBossEnd[6].text = "We must hurry, I want to know what they are doing.";
			dialogueBossEnd[6].character = Dialogue.Character.Professor;
			dialogueBossEnd[7].text = "Let's finish them!";
			dialogueBossEnd[7].character = Dialogue.Character.Duncan;
			if (Application.systemLanguage == SystemLanguage.Spanish)
			{
				dialogueBossEnd[0].text = "¡Ese robot era mucho mas sofisticado y fuerte!";
				dialogueBossEnd[0].character = Dialogue.Character.Duncan;
				dialogueBossEnd[1].text = "¿Sabes hacia dónde se dirigen ahora papá?";
				dialogueBossEnd[1].character = Dialogue.Character.Katy;
				dialogueBossEnd[2].text = "Según mis cálculos van hacia la isla tropical.";
				dialogueBossEnd[2].character = Dialogue.Character.Professor;
				dialogueBossEnd[3].text = "Si!, vamos a la isla tropical, tomar el sol, bañarse en la playa y comer helado. ¡Sería genial!";
				dialogueBossEnd[3].character = Dialogue.Character.Katy;
				dialogueBossEnd[4].text = "Katy, no estamos hablando de vacaciones sino de acabar con esos bichos.";
				dialogueBossEnd[4].character = Dialogue.Character.Duncan;
				dialogueBossEnd[5].text = "...";
				dialogueBossEnd[5].character = Dialogue.Character.Katy;
				dialogueBossEnd[6].text = "Debemos darnos prisa, a saber que es lo próximo que nos tienen preparado.";
				dialogueBossEnd[6].character = Dialogue.Character.Professor;
				dialogueBossEnd[7].text = "¡Vamos a por ellos!";
				dialogueBossEnd[7].character = Dialogue.Character.Duncan;
			}
			// The advice messages repeat the stage 1 text word for word in both languages.
			advise1 = new Dialogue[1];
			for (i = 0; i < advise1.Length; i++) advise1[i] = new Dialogue();
			advise1[0].text = "Press the red button to attack and the blue button to use the secondary weapons. If you keep the red button pressed you can make a special attack. Defeat the aliens to fill the rocket bar.";
			advise1[0].character = Dialogue.Character.Professor;
			if (Application.systemLanguage == SystemLanguage.Spanish)
			{
				advise1[0].text = "Pulsa el botón rojo para atacar y el azul para usar las armas secundarias. Si mantienes pulsado el botón rojo puedes hacer un ataque especial. Vence e a los extraterrestres para llenar la barra del cohete.";
				advise1[0].character = Dialogue.Character.Professor;
			}
			advisebar1 = new Dialogue[1];
			for (i = 0; i < advisebar1.Length; i++) advisebar1[i] = new Dialogue();
			advisebar1[0].text = "I left you a special weapon in the heliport. Shoot it as soon as you can.";
			advisebar1[0].character = Dialogue.Character.Professor;
			if (Application.systemLanguage == SystemLanguage.Spanish)
			{
				advisebar1[0].text = "Te he dejado un arma especial en el helipuerto. Dispárala tan pronto como puedas.";
				advisebar1[0].character = Dialogue.Character.Professor;
			}
			advisebar2 = new Dialogue[1];
			for (i = 0; i < advisebar2.Length; i++) advisebar2[i] = new Dialogue();
			advisebar2[0].text = "Well done. Now you have another rocket ready. Keep fighting.";
			advisebar2[0].character = Dialogue.Character.Professor;
			if (Application.systemLanguage == SystemLanguage.Spanish)
			{
				advisebar2[0].text = "¡Bien hecho! Ya tienes otro cohete preparado. Sigue así.";
				advisebar2[0].character = Dialogue.Character.Professor;
			}
			advisebar3 = new Dialogue[1];
			for (i = 0; i < advisebar3.Length; i++) advisebar3[i] = new Dialogue();
			advisebar3[0].text = "Now you have the last rocket ready. The UFO is about to fall.";
			advisebar3[0].character = Dialogue.Character.Professor;
			if (Application.systemLanguage == SystemLanguage.Spanish)
			{
				advisebar3[0].text = "Ya tienes el último cohete listo. El platillo volante está a punto de caer.";
				advisebar3[0].character = Dialogue.Character.Professor;
			}
			// Stage 2 enemy rows begin giving weight to indices 3, 4 and 8, which stage 1 left at
			// 0. First bar: 6.25 + 15.63 + 25 + 15.63 + 6.25 + 23.44 + 7.81 = 100.01.
			enemiesBar1 = (new UnityScript.Lang.Array(new float[] {6.25f, 15.63f, 25f, 15.63f, 6.25f, 0f, 0f, 23.44f, 7.81f, 0f}));
			enemiesBar2 = (new UnityScript.Lang.Array(new float[] {2.44f, 9.76f, 21.95f, 21.95f, 9.76f, 0f, 0f, 21.95f, 12.2f, 0f}));
			// The third-bar enemy row matches the unlockStages 2 survival enemy table entry for
			// entry.
			enemiesBar3 = (new UnityScript.Lang.Array(new float[] {2.94f, 5.88f, 17.65f, 23.53f, 14.71f, 0f, 0f, 17.65f, 17.65f, 0f}));
			// Nested enemy rows for stage 2, indexed by bar first.
			Instance.enemiesFrecuenciesPerBar = (new UnityScript.Lang.Array(enemiesBar1, enemiesBar2, enemiesBar3));
			itemsBar1 = (new UnityScript.Lang.Array(new float[] {13.56f, 16.95f, 13.56f, 10.17f, 8.47f, 6.78f, 5.08f, 3.39f, 3.39f, 5.08f, 3.39f, 1.69f, 3.39f, 1.69f, 0, 1.69f}));
			itemsBar2 = (new UnityScript.Lang.Array(new float[] {11.94f, 13.43f, 13.43f, 8.96f, 7.46f, 5.97f, 4.48f, 2.99f, 4.48f, 5.97f, 4.48f, 2.99f, 4.48f, 2.99f, 0, 2.99f}));
			itemsBar3 = (new UnityScript.Lang.Array(new float[] {10.77f, 12.31f, 13.85f, 9.23f, 7.69f, 6.15f, 4.62f, 3.08f, 4.62f, 6.15f, 4.62f, 3.08f, 4.62f, 3.08f, 0, 3.08f}));
			// Nested item rows for stage 2. The first row has the same values as stage 1's second
			// row.
			Instance.itemsFrecuenciesPerBar = (new UnityScript.Lang.Array(itemsBar1, itemsBar2, itemsBar3));
			// First-bar weapon row for stage 2: 6.25 + 10 + 10 + 1.25 + 7.5 + 5 + 10 + 2.5 + 18.75
			// + 11.25 + 11.25 + 6.25 = 100.
			weaponsBar1 = (new UnityScript.Lang.Array(new float[] {0f, 6.25f, 10f, 10f, 1.25f, 7.5f, 5f, 0f, 0f, 0f, 10f, 2.5f, 0f, 0f, 18.75f, 11.25f, 11.25f, 6.25f}));
			weaponsBar2 = (new UnityScript.Lang.Array(new float[] {0f, 3.68f, 7.36f, 12.27f, 1.84f, 8.59f, 6.13f, 1.23f, 0f, 0f, 6.13f, 6.13f, 0f, 0f, 18.4f, 11.04f, 11.04f, 6.13f}));
			weaponsBar3 = (new UnityScript.Lang.Array(new float[] {0f, 0f, 5.48f, 16.44f, 2.74f, 10.96f, 8.22f, 2.74f, 0f, 0f, 2.74f, 12.33f, 0f, 0f, 16.44f, 9.59f, 9.59f, 2.74f}));
			// Nested weapon rows for stage 2. Across the bars, index 1 falls from 6.25 to 0 while
			// index 11 rises from 2.5 to 12.33.
			Instance.weaponsFrecuenciesPerBar = (new UnityScript.Lang.Array(weaponsBar1, weaponsBar2, weaponsBar3));
			// Stages 2, 3 and 4 all store 5, 6 and 8 here. This is one higher than stage 1 for the
			// first two bars and higher by one step for the third.
			specialSpawnInBarNumber[0] = 5;
			specialSpawnInBarNumber[1] = 6;
			specialSpawnInBarNumber[2] = 8;
			// Stage 2 values are 450, 500 and 550, each above stage 1's largest value of 300.
			rocketBarMaxPointsNumber[0] = 450;
			rocketBarMaxPointsNumber[1] = 500;
			rocketBarMaxPointsNumber[2] = 550;
		}
		// Stage 3 block, with the same layout as the earlier stages.
		if (stage == 3)
		{
			// Six-line intro for stage 3.
			dialogueIntro = new Dialogue[6];
			for (i = 0; i < dialogueIntro.Length; i++) dialogueIntro[i] = new Dialogue();
			dialogueIntro[0].text = "At last! We're at the beach!... to defeat these evil aliens, I mean.";
			dialogueIntro[0].character = Dialogue.Character.Katy;
			dialogueIntro[1].text = "Be careful and do not enter the water, I heard that this full of jelly beans.";
			dialogueIntro[1].character = Dialogue.Character.Duncan;
			dialogueIntro[2].text = "You mean jellyfish.";
			dialogueIntro[2].character = Dialogue.Character.Professor;
			dialogueIntro[3].text = "Sure, that's what I said.";
			dialogueIntro[3].character = Dialogue.Character.Duncan;
			dialogueIntro[4].text = "This place is so beautiful, why do they have to come to bother?";
			dialogueIntro[4].character = Dialogue.Character.Katy;
			dialogueIntro[5].text = "Speaking of the devil. They're here!";
			dialogueIntro[5].character = Dialogue.Character.Professor;
			if (Application.systemLanguage == SystemLanguage.Spanish)
			{
				dialogueIntro[0].text = "¡Por fin! ¡Ya estamos en la playa! Ejem, para derrotar a esos malvados alienígenas, quiero decir.";
				dialogueIntro[0].character = Dialogue.Character.Katy;
				dialogueIntro[1].text = "Hay que tener cuidado y no entrar en el agua, he oído que está infectado de merluzas.";
				dialogueIntro[1].character = Dialogue.Character.Duncan;
				dialogueIntro[2].text = "Querrás decir medusas.";
				dialogueIntro[2].character = Dialogue.Character.Professor;
				dialogueIntro[3].text = "Claro. Medusas, si es lo que he dicho.";
				dialogueIntro[3].character = Dialogue.Character.Duncan;
				dialogueIntro[4].text = "Con lo bonito que es este lugar, ¿por qué tienen que venir a fastidiarnos?";
				dialogueIntro[4].character = Dialogue.Character.Katy;
				dialogueIntro[5].text = "Hablando del rey de Roma. !Ya estan aquí!";
				dialogueIntro[5].character = Dialogue.Character.Professor;
			}
			// Five-line boss-start sequence for stage 3.
			dialogueBossStart = new Dialogue[5];
			for (i = 0; i < dialogueBossStart.Length; i++) dialogueBossStart[i] = new Dialogue();
			dialogueBossStart[0].text = "We have defeated them.";
			dialogueBossStart[0].character = Dialogue.Character.Professor;
			dialogueBossStart[1].text = "I'm sure that now something happens and a robot appears.";
			dialogueBossStart[1].character = Dialogue.Character.Duncan;
			dialogueBossStart[2].text = "What are you saying, Duncan? Do not be jinxed!";
			dialogueBossStart[2].character = Dialogue.Character.Katy;
			dialogueBossStart[3].text = "!!!";
			dialogueBossStart[3].character = Dialogue.Character.Katy;
			dialogueBossStart[4].text = "See? I told you.";
			dialogueBossStart[4].character = Dialogue.Character.Duncan;
			if (Application.systemLanguage == SystemLanguage.Spanish)
			{
				dialogueBossStart[0].text = "Hemos acabado con ellos.";
				dialogueBossStart[0].character = Dialogue.Character.Professor;
				dialogueBossStart[1].text = "Seguro ahora pasa algo y aparece un robot.";
				dialogueBossStart[1].character = Dialogue.Character.Duncan;
				dialogueBossStart[2].text = "¿Pero qué dices Duncan? ¡No seas gafe!";
				dialogueBossStart[2].character = Dialogue.Character.Katy;
				dialogueBossStart[3].text = "!!!";
				dialogueBossStart[3].character = Dialogue.Character.Katy;
				dialogueBossStart[4].text = "¿Ves? Te lo dije.";
				dialogueBossStart[4].character = Dialogue.Character.Duncan;
			}
			// Seventeen-line boss-end sequence, the longest array in the method, filled from index
			// 0 to index 16. Some lines use the King speaker value, which earlier stages do not
			// use.
			dialogueBossEnd = new Dialogue[17];
			for (i = 0; i < dialogueBossEnd.Length; i++) dialogueBossEnd[i] = new Dialogue();
			dialogueBossEnd[0].text = "What's wrong with that robot?";
			dialogueBossEnd[0].character = Dialogue.Character.Duncan;
			dialogueBossEnd[1].text = "Oh no! There was another one inside the robot!";
			dialogueBossEnd[1].character = Dialogue.Character.Katy;
			dialogueBossEnd[2].text = "I'm fed up with this...";
			dialogueBossEnd[2].character = Dialogue.Character.Duncan;
			dialogueBossEnd[3].text = "No please, I do not want to fight!";
			dialogueBossEnd[3].character = Dialogue.Character.King;
			dialogueBossEnd[4].text = "Oh! You can speak. Interesting.";
			dialogueBossEnd[4].character = Dialogue.Character.Professor;
			dialogueBossEnd[5].text = "Of course I know how to speak!";
			dialogueBossEnd[5].character = Dialogue.Character.King;
			dialogueBossEnd[6].text = "Who are you? Why are you on our planet?";
			dialogueBossEnd[6].character = Dialogue.Character.Katy;
			dialogueBossEnd[7].text = "I am the king Moonstar, I come from a distant galaxy, it was never my intention to attack you. I need your help!";
			dialogueBossEnd[7].character = Dialogue.Character.King;
			dialogueBossEnd[8].text = "You did not want to attack us? you're trying to fool us!";
			dialogueBossEnd[8].character = Dialogue.Character.Duncan;
			dialogueBossEnd[9].text = "No please, believe me. A strange scientist brought me and my people to this planet with the purpose to clone and create his own army to conquer the Earth. I did not want to collaborate with him and he locked me in the robot, the worst part is that my daughter has been kidnapped.";
			dialogueBossEnd[9].character = Dialogue.Character.King;
			dialogueBossEnd[10].text = "What is the name of that evil scientist?";
			dialogueBossEnd[10].character = Dialogue.Character.Professor;
			dialogueBossEnd[11].text = "Professor Gerald Honda. You must help me, my daughter is in danger.";
			dialogueBossEnd[11].character = Dialogue.Character.King;
			dialogueBossEnd[12].text = "Gerald Honda is guilty of this?! I will never forgive him! science should not be used for things like that.";
			dialogueBossEnd[12].character = Dialogue.Character.Professor;
			dialogueBossEnd[13].text = "Dad, do you know him?";
			dialogueBossEnd[13].character = Dialogue.Character.Katy;
			dialogueBossEnd[14].text = "We were teammates and opponents in college, that maniac of robotics is a envious.";
			dialogueBossEnd[14].character = Dialogue.Character.Professor;
			dialogueBossEnd[15].text = "Let's go to his lab!";
			dialogueBossEnd[15].character = Dialogue.Character.Duncan;
			dialogueBossEnd[16].text = "Yes!";
			dialogueBossEnd[16].character = Dialogue.Character.Katy;
			if (Application.systemLanguage == SystemLanguage.Spanish)
			{
				dialogueBossEnd[0].text = "¿Qué le pasa a este robot?";
				dialogueBossEnd[0].character = Dialogue.Character.Duncan;
				dialogueBossEnd[1].text = "¡Oh no! Había otro bicho dentro del robot.";
				dialogueBossEnd[1].character = Dialogue.Character.Katy;
				dialogueBossEnd[2].text = "¡Me teneis hasta las narices!";
				dialogueBossEnd[2].character = Dialogue.Character.Duncan;
				dialogueBossEnd[3].text = "No por favor, no quiero pelear.";
				dialogueBossEnd[3].character = Dialogue.Character.King;
				dialogueBossEnd[4].text = "¡Oh! Pero si sabe hablar. Interesante.";
				dialogueBossEnd[4].character = Dialogue.Character.Professor;
				dialogueBossEnd[5].text = "¡Claro que sé hablar!";
				dialogueBossEnd[5].character = Dialogue.Character.King;
				dialogueBossEnd[6].text = "¿Quién eres? ¿Por qué estas en nuestro planeta?";
				dialogueBossEnd[6].character = Dialogue.Character.Katy;
				dialogueBossEnd[7].text = "Soy el Rey Moonstar, vengo de una lejana galaxia, nunca fue mi intención atacaros. ¡Necesito vuestra ayuda!";
				dialogueBossEnd[7].character = Dialogue.Character.King;
				dialogueBossEnd[8].text = "¿No querías atacarnos? Seguro que nos estas intentando engañar.";
				dialogueBossEnd[8].character = Dialogue.Character.Duncan;
				dialogueBossEnd[9].text = "No por favor, creedme. Un extraño científico nos trajo a mí y a mi gente a este planeta con el propósito de clonarnos y crear su propio ejército para poder conquistar la tierra. No quise colaborar con él y me encerró en ese robot, lo peor de todo es que ha secuestrado a mi hija.";
				dialogueBossEnd[9].character = Dialogue.Character.King;
				dialogueBossEnd[10].text = "¿Cómo se llama ese malvado científico?";
				dialogueBossEnd[10].character = Dialogue.Character.Professor;
				dialogueBossEnd[11].text = "Es el profesor Gerald Honda. Debéis ayudarme mi hija está en peligro.";
				dialogueBossEnd[11].character = Dialogue.Character.King;
				dialogueBossEnd[12].text = "¡¿Gerald Honda es culpable de todo esto?! No se lo perdonaré. La ciencia no se debe usar para cosas así.";
				dialogueBossEnd[12].character = Dialogue.Character.Professor;
				dialogueBossEnd[13].text = "Papa ¿lo conoces?";
				dialogueBossEnd[13].character = Dialogue.Character.Katy;
				dialogueBossEnd[14].text = "Éramos compañeros y rivales en la universidad, ese maniático de la robótica es un envidioso.";
				dialogueBossEnd[14].character = Dialogue.Character.Professor;
				dialogueBossEnd[15].text = "¡Vamos a por él!";
				dialogueBossEnd[15].character = Dialogue.Character.Duncan;
				dialogueBossEnd[16].text = "¡Sí!";
				dialogueBossEnd[16].character = Dialogue.Character.Katy;
			}
			// Same advice text as in the earlier stages.
			advise1 = new Dialogue[1];
			for (i = 0; i < advise1.Length; i++) advise1[i] = new Dialogue();
			advise1[0].text = "Press the red button to attack and the blue button to use the secondary weapons. If you keep the red button pressed you can make a special attack. Defeat the aliens to fill the rocket bar.";
			advise1[0].character = Dialogue.Character.Professor;
			if (Application.systemLanguage == SystemLanguage.Spanish)
			{
				advise1[0].text = "Pulsa el botón rojo para atacar y el azul para usar las armas secundarias. Si mantienes pulsado el botón rojo puedes hacer un ataque especial. Vence e a los extraterrestres para llenar la barra del cohete.";
				advise1[0].character = Dialogue.Character.Professor;
			}
			advisebar1 = new Dialogue[1];
			for (i = 0; i < advisebar1.Length; i++) advisebar1[i] = new Dialogue();
			advisebar1[0].text = "I left you a special weapon in the heliport. Shoot it as soon as you can.";
			advisebar1[0].character = Dialogue.Character.Professor;
			if (Application.systemLanguage == SystemLanguage.Spanish)
			{
				advisebar1[0].text = "Te he dejado un arma especial en el helipuerto. Dispárala tan pronto como puedas.";
				advisebar1[0].character = Dialogue.Character.Professor;
			}
			advisebar2 = new Dialogue[1];
			for (i = 0; i < advisebar2.Length; i++) advisebar2[i] = new Dialogue();
			advisebar2[0].text = "Well done. Now you have another rocket ready. Keep fighting.";
			advisebar2[0].character = Dialogue.Character.Professor;
			if (Application.systemLanguage == SystemLanguage.Spanish)
			{
				advisebar2[0].text = "¡Bien hecho! Ya tienes otro cohete preparado. Sigue así.";
				advisebar2[0].character = Dialogue.Character.Professor;
			}
			advisebar3 = new Dialogue[1];
			for (i = 0; i < advisebar3.Length; i++) advisebar3[i] = new Dialogue();
			advisebar3[0].text = "Now you have the last rocket ready. The UFO is about to fall.";
			advisebar3[0].character = Dialogue.Character.Professor;
			if (Application.systemLanguage == SystemLanguage.Spanish)
			{
				advisebar3[0].text = "Ya tienes el último cohete listo. El platillo volante está a punto de caer.";
				advisebar3[0].character = Dialogue.Character.Professor;
			}
			// Stage 3 first-bar enemy row: 4.88 + 4.88 + 9.76 + 9.76 + 24.39 + 14.63 + 15.85 +
			// 15.85 = 100. Index 5 gains weight here, and index 6 stays 0 until the second bar.
			enemiesBar1 = (new UnityScript.Lang.Array(new float[] {4.88f, 4.88f, 9.76f, 9.76f, 24.39f, 14.63f, 0f, 15.85f, 15.85f, 0f}));
			enemiesBar2 = (new UnityScript.Lang.Array(new float[] {4.44f, 4.44f, 4.44f, 8.89f, 15.56f, 15.56f, 13.33f, 16.67f, 16.67f, 0f}));
			// The third-bar enemy row matches the unlockStages 3 survival enemy table, and it is
			// the first row here that gives index 9 any weight.
			enemiesBar3 = (new UnityScript.Lang.Array(new float[] {2.44f, 2.44f, 2.44f, 7.32f, 17.07f, 17.07f, 14.63f, 13.41f, 18.29f, 4.8f}));
			Instance.enemiesFrecuenciesPerBar = (new UnityScript.Lang.Array(enemiesBar1, enemiesBar2, enemiesBar3));
			itemsBar1 = (new UnityScript.Lang.Array(new float[] {10.77f, 12.31f, 13.85f, 9.23f, 7.69f, 6.15f, 4.62f, 3.08f, 4.62f, 6.15f, 4.62f, 3.08f, 4.62f, 3.08f, 0, 3.08f}));
			itemsBar2 = (new UnityScript.Lang.Array(new float[] {8.22f, 9.59f, 10.96f, 10.96f, 9.59f, 8.22f, 6.85f, 4.11f, 5.48f, 5.48f, 4.11f, 2.74f, 4.11f, 2.74f, 0, 2.74f}));
			// The item rows flatten out as the bars advance: the largest entry drops from 13.85 in
			// bar one to 12.16 in bar three.
			itemsBar3 = (new UnityScript.Lang.Array(new float[] {6.76f, 8.11f, 12.16f, 10.81f, 9.46f, 8.11f, 6.76f, 4.05f, 6.76f, 5.41f, 4.05f, 4.05f, 4.05f, 2.7f, 0, 2.7f}));
			Instance.itemsFrecuenciesPerBar = (new UnityScript.Lang.Array(itemsBar1, itemsBar2, itemsBar3));
			// Whole-number weights that add to exactly 100: 2 + 16 + 2 + 4 + 16 + 4 + 2 + 12 + 2 +
			// 10 × 4.
			weaponsBar1 = (new UnityScript.Lang.Array(new float[] {0f, 0f, 2f, 16f, 2f, 0f, 4f, 16f, 4f, 0f, 2f, 12f, 2f, 0f, 10f, 10f, 10f, 10f}));
			weaponsBar2 = (new UnityScript.Lang.Array(new float[] {0f, 0f, 1.92f, 15.38f, 1.92f, 0f, 1.92f, 11.54f, 7.69f, 0f, 1.92f, 15.38f, 3.85f, 0f, 9.62f, 9.62f, 9.62f, 9.62f}));
			weaponsBar3 = (new UnityScript.Lang.Array(new float[] {0f, 0f, 1.87f, 13.08f, 3.74f, 0f, 0f, 9.35f, 9.35f, 0.93f, 0f, 14.95f, 7.48f, 1.87f, 9.35f, 9.35f, 9.35f, 9.35f}));
			// Nested weapon rows for stage 3. Index 9 first gets weight in the third row, at 0.93.
			Instance.weaponsFrecuenciesPerBar = (new UnityScript.Lang.Array(weaponsBar1, weaponsBar2, weaponsBar3));
			// Same three counts as stage 2.
			specialSpawnInBarNumber[0] = 5;
			specialSpawnInBarNumber[1] = 6;
			specialSpawnInBarNumber[2] = 8;
			// Stage 3 values are 650, 750 and 800.
			rocketBarMaxPointsNumber[0] = 650;
			rocketBarMaxPointsNumber[1] = 750;
			rocketBarMaxPointsNumber[2] = 800;
		}
		// Stage 4 block, the last one. It sets the same fields as the earlier blocks.
		if (stage == 4)
		{
			// Nine-line intro for stage 4. It uses the Gerald speaker value alongside King.
			dialogueIntro = new Dialogue[9];
			for (i = 0; i < dialogueIntro.Length; i++) dialogueIntro[i] = new Dialogue();
			dialogueIntro[0].text = "Look what he did to my little daughter. Celeste! Celeste! Wake up!!";
			dialogueIntro[0].character = Dialogue.Character.King;
			dialogueIntro[1].text = "That's your daughter? she does not look like you at all.";
			dialogueIntro[1].character = Dialogue.Character.Duncan;
			dialogueIntro[2].text = "Celeste came to our planet when she was just a baby, she doesn't know that she is adopted.";
			dialogueIntro[2].character = Dialogue.Character.King;
			dialogueIntro[3].text = "Damn King Moonstar!, She can not hear you. HAHAHA, I use her as energy source for my experiments, she has great power!";
			dialogueIntro[3].character = Dialogue.Character.Gerald;
			dialogueIntro[4].text = "You are evil, leave her alone!";
			dialogueIntro[4].character = Dialogue.Character.Katy;
			dialogueIntro[5].text = "You've always been an idiot, but I never thought you would do something like this...";
			dialogueIntro[5].character = Dialogue.Character.Professor;
			dialogueIntro[6].text = "Shut up, astronomer! with my army of clones I'll be the master of the world and the universe! HAHAHA!";
			dialogueIntro[6].character = Dialogue.Character.Gerald;
			dialogueIntro[7].text = "And I thought your father was a Mad Scientist. This guy is a hundred times worse.";
			dialogueIntro[7].character = Dialogue.Character.Duncan;
			dialogueIntro[8].text = "And now, get out of my lab!!";
			dialogueIntro[8].character = Dialogue.Character.Gerald;
			if (Application.systemLanguage == SystemLanguage.Spanish)
			{
				dialogueIntro[0].text = "Mirad lo que le ha hecho a mi pequeña. ¡Celeste! ¡Despierta Celeste!";
				dialogueIntro[0].character = Dialogue.Character.King;
				dialogueIntro[1].text = "¿Esa es tu hija? Si no os parecéis en nada.";
				dialogueIntro[1].character = Dialogue.Character.Duncan;
				dialogueIntro[2].text = "Celeste llego a nuestro planeta cuando solo era un bebé, ella no sabe que es adoptada.";
				dialogueIntro[2].character = Dialogue.Character.King;
				dialogueIntro[3].text = "¡Maldito Rey Moonstar!, la niña no puede oírte. JAJAJA ahora la uso como fuente de energía para mis experimentos, ¡tiene un gran poder!";
				dialogueIntro[3].character = Dialogue.Character.Gerald;
				dialogueIntro[4].text = "Eres un malvado, ¡déjala en paz!";
				dialogueIntro[4].character = Dialogue.Character.Katy;
				dialogueIntro[5].text = "Siempre has sido un idiota, pero pensar que llegarías a hacer algo así...";
				dialogueIntro[5].character = Dialogue.Character.Professor;
				dialogueIntro[6].text = "Cállate astrónomo de pacotilla. Con mi ejército de clones seré el dueño del mundo y del universo. ¡JAJAJA!";
				dialogueIntro[6].character = Dialogue.Character.Gerald;
				dialogueIntro[7].text = "Y yo que pensaba que tu padre estaba chiflado. Este es cien veces peor.";
				dialogueIntro[7].character = Dialogue.Character.Duncan;
				dialogueIntro[8].text = "Y ahora ¡¡largo de mi laboratorio!!";
				dialogueIntro[8].character = Dialogue.Character.Gerald;
			}
			// Three-line boss-start sequence, the shortest of these arrays.
			dialogueBossStart = new Dialogue[3];
			for (i = 0; i < dialogueBossStart.Length; i++) dialogueBossStart[i] = new Dialogue();
			dialogueBossStart[0].text = "Stupid kids! My clones, my precious clones ! I never forgive you!";
			dialogueBossStart[0].character = Dialogue.Character.Gerald;
			dialogueBossStart[1].text = "Celeste honey, wake up, the mad professor will not bother us more.";
			dialogueBossStart[1].character = Dialogue.Character.King;
			dialogueBossStart[2].text = "You were thinking it would be so easy to beat me? HAHAHAHA!";
			dialogueBossStart[2].character = Dialogue.Character.Gerald;
			if (Application.systemLanguage == SystemLanguage.Spanish)
			{
				dialogueBossStart[0].text = "¡Malditos críos! ¡Mis clones, mis preciados clones! No os perdonare jamás.";
				dialogueBossStart[0].character = Dialogue.Character.Gerald;
				dialogueBossStart[1].text = "Celeste pequeña, despierta, ese profesor chiflado no volverá a molestarnos nunca más.";
				dialogueBossStart[1].character = Dialogue.Character.King;
				dialogueBossStart[2].text = "¿Pensabais que iba a ser tan fácil vencerme? ¡JAJAJAJA!";
				dialogueBossStart[2].character = Dialogue.Character.Gerald;
			}
			// Eleven-line boss-end sequence. Some lines use the Princess speaker value, which
			// appears only in this array.
			dialogueBossEnd = new Dialogue[11];
			for (i = 0; i < dialogueBossEnd.Length; i++) dialogueBossEnd[i] = new Dialogue();
			dialogueBossEnd[0].text = "I promise this not end here, I will come back!!";
			dialogueBossEnd[0].character = Dialogue.Character.Gerald;
			dialogueBossEnd[1].text = "HAHA. Go away, you were never a match for us.";
			dialogueBossEnd[1].character = Dialogue.Character.Professor;
			dialogueBossEnd[2].text = "It's all over? there are no more robots?";
			dialogueBossEnd[2].character = Dialogue.Character.Duncan;
			dialogueBossEnd[3].text = "Dad!";
			dialogueBossEnd[3].character = Dialogue.Character.Princess;
			dialogueBossEnd[4].text = "My little girl! You finally awakened. Are you okay?";
			dialogueBossEnd[4].character = Dialogue.Character.King;
			dialogueBossEnd[5].text = "I'm fine dad, please do not cry.";
			dialogueBossEnd[5].character = Dialogue.Character.Princess;
			dialogueBossEnd[6].text = "These good people have saved us.";
			dialogueBossEnd[6].character = Dialogue.Character.King;
			dialogueBossEnd[7].text = "Many thanks to all! I will never forget what you have done for us! At last we can return to our planet and live in peace!";
			dialogueBossEnd[7].character = Dialogue.Character.Princess;
			dialogueBossEnd[8].text = "My pleasure. I hope you have a safe trip back home!";
			dialogueBossEnd[8].character = Dialogue.Character.Duncan;
			dialogueBossEnd[9].text = "Take care!!";
			dialogueBossEnd[9].character = Dialogue.Character.Professor;
			dialogueBossEnd[10].text = "Farewell!!";
			dialogueBossEnd[10].character = Dialogue.Character.Katy;
			if (Application.systemLanguage == SystemLanguage.Spanish)
			{
				dialogueBossEnd[0].text = "Esto no quedará así, ¡¡volveré!!";
				dialogueBossEnd[0].character = Dialogue.Character.Gerald;
				dialogueBossEnd[1].text = "Vete de aquí, nunca fuiste rival para nosotros.";
				dialogueBossEnd[1].character = Dialogue.Character.Professor;
				dialogueBossEnd[2].text = "¿De verdad ha terminado todo? ¿Ya no hay más robots?";
				dialogueBossEnd[2].character = Dialogue.Character.Duncan;
				dialogueBossEnd[3].text = "¡Papá!";
				dialogueBossEnd[3].character = Dialogue.Character.Princess;
				dialogueBossEnd[4].text = "Mi pequeña. ¡Por fin has despertado! ¿Estás bien?";
				dialogueBossEnd[4].character = Dialogue.Character.King;
				dialogueBossEnd[5].text = "Estoy bien papá, no llores por favor.";
				dialogueBossEnd[5].character = Dialogue.Character.Princess;
				dialogueBossEnd[6].text = "Han sido estas buenas personas quienes nos han salvado.";
				dialogueBossEnd[6].character = Dialogue.Character.King;
				dialogueBossEnd[7].text = "Muchísimas gracias a todos. Nunca olvidaré lo que habéis hecho por nosotros. Por fin podremos volver a nuestro planeta y vivir en paz.";
				dialogueBossEnd[7].character = Dialogue.Character.Princess;
				dialogueBossEnd[8].text = "Ha sido un placer. Espero que tengáis un buen viaje de vuelta a casa.";
				dialogueBossEnd[8].character = Dialogue.Character.Duncan;
				dialogueBossEnd[9].text = "¡Cuidaros mucho!";
				dialogueBossEnd[9].character = Dialogue.Character.Professor;
				dialogueBossEnd[10].text = "¡Hasta pronto!";
				dialogueBossEnd[10].character = Dialogue.Character.Katy;
			}
			// Same advice text as in the earlier stages.
			advise1 = new Dialogue[1];
			for (i = 0; i < advise1.Length; i++) advise1[i] = new Dialogue();
			advise1[0].text = "Press the red button to attack and the blue button to use the secondary weapons. If you keep the red button pressed you can make a special attack. Defeat the aliens to fill the rocket bar.";
			advise1[0].character = Dialogue.Character.Professor;
			if (Application.systemLanguage == SystemLanguage.Spanish)
			{
				advise1[0].text = "Pulsa el botón rojo para atacar y el azul para usar las armas secundarias. Si mantienes pulsado el botón rojo puedes hacer un ataque especial. Vence e a los extraterrestres para llenar la barra del cohete.";
				advise1[0].character = Dialogue.Character.Professor;
			}
			advisebar1 = new Dialogue[1];
			for (i = 0; i < advisebar1.Length; i++) advisebar1[i] = new Dialogue();
			advisebar1[0].text = "I left you a special weapon in the heliport. Shoot it as soon as you can.";
			advisebar1[0].character = Dialogue.Character.Professor;
			if (Application.systemLanguage == SystemLanguage.Spanish)
			{
				advisebar1[0].text = "Te he dejado un arma especial en el helipuerto. Dispárala tan pronto como puedas.";
				advisebar1[0].character = Dialogue.Character.Professor;
			}
			advisebar2 = new Dialogue[1];
			for (i = 0; i < advisebar2.Length; i++) advisebar2[i] = new Dialogue();
			advisebar2[0].text = "Well done. Now you have another rocket ready. Keep fighting.";
			advisebar2[0].character = Dialogue.Character.Professor;
			if (Application.systemLanguage == SystemLanguage.Spanish)
			{
				advisebar2[0].text = "¡Bien hecho! Ya tienes otro cohete preparado. Sigue así.";
				advisebar2[0].character = Dialogue.Character.Professor;
			}
			advisebar3 = new Dialogue[1];
			for (i = 0; i < advisebar3.Length; i++) advisebar3[i] = new Dialogue();
			advisebar3[0].text = "Now you have the last rocket ready. The UFO is about to fall.";
			advisebar3[0].character = Dialogue.Character.Professor;
			if (Application.systemLanguage == SystemLanguage.Spanish)
			{
				advisebar3[0].text = "Ya tienes el último cohete listo. El platillo volante está a punto de caer.";
				advisebar3[0].character = Dialogue.Character.Professor;
			}
			// Stage 4 enemy rows give weight to all ten indices in every bar. Index 7, which led
			// in earlier stages, drops to about 3 or below.
			enemiesBar1 = (new UnityScript.Lang.Array(new float[] {3.23f, 3.23f, 3.23f, 6.45f, 16.13f, 19.35f, 19.35f, 3.23f, 12.9f, 12.9f}));
			enemiesBar2 = (new UnityScript.Lang.Array(new float[] {2.56f, 2.56f, 2.56f, 5.13f, 12.82f, 20.51f, 20.51f, 2.56f, 15.38f, 15.38f}));
			// Third-bar enemy row. Indices 5, 6 and 8 share the largest value, 17.65.
			enemiesBar3 = (new UnityScript.Lang.Array(new float[] {2.94f, 2.94f, 2.94f, 5.88f, 11.76f, 17.65f, 17.65f, 2.94f, 17.65f, 17.6f}));
			Instance.enemiesFrecuenciesPerBar = (new UnityScript.Lang.Array(enemiesBar1, enemiesBar2, enemiesBar3));
			itemsBar1 = (new UnityScript.Lang.Array(new float[] {6.76f, 8.11f, 12.16f, 10.81f, 9.46f, 8.11f, 6.76f, 4.05f, 6.76f, 5.41f, 4.05f, 4.05f, 4.05f, 2.7f, 0, 2.7f}));
			// The middle item row uses values on a step of roughly 1.33, from 2.67 up to 10.67.
			itemsBar2 = (new UnityScript.Lang.Array(new float[] {4f, 6.67f, 8f, 8f, 9.33f, 10.67f, 9.33f, 8f, 6.67f, 5.33f, 5.33f, 4f, 4f, 2.67f, 0, 4f}));
			itemsBar3 = (new UnityScript.Lang.Array(new float[] {4.17f, 5.56f, 6.94f, 6.94f, 8.33f, 8.33f, 11.11f, 9.72f, 6.94f, 5.56f, 5.56f, 5.56f, 4.17f, 2.78f, 0, 4.17f}));
			Instance.itemsFrecuenciesPerBar = (new UnityScript.Lang.Array(itemsBar1, itemsBar2, itemsBar3));
			// Stage 4 weapon rows give weight to indices 9, 12 and 13, which earlier stages mostly
			// left at 0. Index 13 grows from 12.28 to 17.39 across the bars.
			weaponsBar1 = (new UnityScript.Lang.Array(new float[] {0f, 0f, 1.75f, 8.77f, 8.77f, 0f, 0f, 3.51f, 8.77f, 3.51f, 0f, 7.02f, 10.53f, 12.28f, 8.77f, 8.77f, 8.77f, 8.77f}));
			weaponsBar2 = (new UnityScript.Lang.Array(new float[] {0f, 0f, 1.79f, 3.57f, 14.29f, 0f, 0f, 3.57f, 7.14f, 5.36f, 0f, 5.36f, 8.93f, 14.29f, 8.93f, 8.93f, 8.93f, 8.93f}));
			weaponsBar3 = (new UnityScript.Lang.Array(new float[] {0f, 0f, 2.17f, 2.17f, 19.57f, 0f, 0f, 2.17f, 4.35f, 10.87f, 0f, 2.17f, 4.35f, 17.39f, 8.7f, 8.7f, 8.7f, 8.7f}));
			// Nested weapon rows for stage 4, indexed by bar first.
			Instance.weaponsFrecuenciesPerBar = (new UnityScript.Lang.Array(weaponsBar1, weaponsBar2, weaponsBar3));
			// Same three counts as stages 2 and 3.
			specialSpawnInBarNumber[0] = 5;
			specialSpawnInBarNumber[1] = 6;
			specialSpawnInBarNumber[2] = 8;
			// Stage 4 has the largest values in the method: 800, 900 and 1000.
			rocketBarMaxPointsNumber[0] = 800;
			rocketBarMaxPointsNumber[1] = 900;
			rocketBarMaxPointsNumber[2] = 1000;
		}
		// Runs for every stage value, including ones that match no block. GetComponent returns
		// null when the GameObject has no AudioSource, and the result is stored without a check.
		audioSource = ((AudioSource)(gameObject.GetComponent(typeof(AudioSource))));
		// GetWaypoints is the last step of Awake and runs after every table and dialogue array
		// above has been set.
		GetWaypoints();
	}
}
