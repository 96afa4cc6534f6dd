/*
 * Registers with Engine one builder per build index, which Engine.Load calls after clearing the
 * old scene: the main menu for 0 and a shared level layout for 1 and 2, with level 2 adding its
 * cup and ball counters. Builders run while Engine marks itself as building, so behaviours added
 * here wake only after the builder returns. Register must run before the first Load, which looks
 * the index up.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds, under Unity's build indexes, only the objects each scene's behaviour looks up.
/// </summary>
public static class Scenes {

	public static void Register(){
		Engine.Register (0, BuildMainMenu);
		// Level 1's hinges stand at (-0.395, -1.5) and (0.395, -1.5), so its doors are centred at
		// x = -0.1975 and x = 0.1975.
		Engine.Register (1, () => BuildLevel (typeof(Level1Behaviour), typeof(Pool1Behaviour), 0.395f, -1.5f));
		Engine.Register (2, () => {
			BuildLevel (typeof(Level2Behaviour), typeof(Pool2Behaviour), 0.46f, 0.76f);
			Engine.Add ("/Canvas/Cups", typeof(Text));
			Engine.Add ("/Canvas/Balls", typeof(Text));
		});
	}

	static void BuildMainMenu(){
		Engine.Add ("/MainMenu", typeof(MainMenuBehaviour));
		Engine.Add ("/Canvas/TitleText", typeof(Text));
		foreach (string language in new[] { "English", "Spanish", "French" }) {
			Engine.Add ("/Canvas/LanguageButton/" + language + "/Text", typeof(Text));
			Engine.Add ("/Canvas/LanguageButton/" + language + "/SelectedBackground", typeof(Image));
		}
		Engine.Add ("/Canvas/OptionsButton/MusicButton", typeof(Image));
		Engine.Add ("/Canvas/OptionsButton/SoundButton", typeof(Image));
		foreach (string panel in new[] { "/FrontCanvas/ExitPanel", "/FrontCanvas/LoadingPanel" }) {
			Engine.Add (panel + "/Table/Header/Text", typeof(Text));
			Engine.Add (panel + "/Table/Content/Text", typeof(Text));
		}
		Engine.Add ("/FrontCanvas/ExitPanel/Table/Footer/btn_yes/Text", typeof(Text));
		Engine.Add ("/FrontCanvas/ExitPanel/Table/Footer/btn_no/Text", typeof(Text));
		Engine.Add ("/MusicAudio", typeof(AudioSource));
		Engine.Add ("/SoundEffects", typeof(AudioSource));
	}

	/// <summary>
	/// A level whose door hinges stand at (-hingeX, hingeY) and (hingeX, hingeY).
	/// </summary>
	static void BuildLevel(Type level, Type pool, float hingeX, float hingeY){
		// The level type is the only MonoBehaviour on /Level, so this returns it for the Serialize
		// call at the end.
		Component behaviour = Engine.Add ("/Level", level).GetComponent<MonoBehaviour> ();

		// Each door reaches from its hinge to the middle, where the two meet.
		Engine.Add ("/Platforms/Door1").transform.localPosition = new Vector3 (-hingeX / 2, hingeY, 0f);
		Engine.Add ("/Platforms/Door2").transform.localPosition = new Vector3 (hingeX / 2, hingeY, 0f);

		foreach (string text in new[] { "Score", "Level", "Record", "RecordText", "Bonus", "CountDown" })
			Engine.Add ("/Canvas/" + text, typeof(Text));
		// Text starts empty, so the score and the countdown get their first values here.
		GameObject.Find ("/Canvas/Score").GetComponent<Text> ().text = "0";
		GameObject.Find ("/Canvas/CountDown").GetComponent<Text> ().text = "3";
		Engine.Add ("/Canvas/PauseButton", typeof(Image));
		Engine.Add ("/Canvas_Front/GameOverPanel/GameOverText", typeof(Text));
		Engine.Add ("/Canvas_Front/PausedPanel/PausedText", typeof(Text));
		Engine.Add ("/SoundEffects", typeof(AudioSource));
		Engine.Add ("/Floor", typeof(ColliderTrigger));

		// Ten rows of ten balls above the doors, held still until the countdown ends.
		for (int i = 0; i < 100; i++) {
			GameObject sphere = Engine.Add ("/Spheres/sphere" + (i + 1), typeof(Collider), typeof(Rigidbody), typeof(Renderer));
			// Ball i sits in column i % 10 and row i / 10: sphere24 (i = 23) is at x = -0.6, y =
			// hingeY + 1.1.
			sphere.transform.localPosition = new Vector3 (-1.8f + (i % 10) * 0.4f, hingeY + 0.5f + (i / 10) * 0.3f, 0f);
			sphere.GetComponent<Rigidbody> ().isKinematic = true;
			// Resources.Load caches by type and path, so all hundred balls share one Material
			// object.
			sphere.GetComponent<Renderer> ().material = Resources.Load<Material> ("Materials/yellow_material");
		}

		// The pool prefab, handed to the behaviour as Unity's serialisation does.
		GameObject prefab = Engine.Asset ("Pool", typeof(Animator), pool);
		// Children of the prefab are made outside the scene too, since the prefab is not in it.
		Engine.Add (prefab, "TopCollider", typeof(ColliderTrigger));
		Engine.Add (prefab, "Pool", typeof(Renderer)).GetComponent<Renderer> ().materials = new[] {
			Resources.Load<Material> ("Materials/white_material"),
			Resources.Load<Material> ("Materials/PoolLevel1_2")
		};
		// The level type needs a non-public instance field of that name; otherwise GetField gives
		// null and this throws.
		Engine.Serialize (behaviour, "poolGameObject", prefab);
	}

}
