using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's texts in English, Spanish and French, and the current language, English at first.
/// </summary>
public class I18NManager {

	private static I18NManager instance;

	// Each key's text in English, Spanish and French, in that order.
	private static readonly Dictionary<string, string[]> texts = new Dictionary<string, string[]> {
		{ "GameTitle", new[] { "Drop the balls into the pools", "Echa las bolas en las piscinas", "Lâche les balles dans les piscines" } },
		{ "English", new[] { "English", "Inglés", "Anglais" } },
		{ "Spanish", new[] { "Spanish", "Español", "Espagnol" } },
		{ "French", new[] { "French", "Francés", "Français" } },
		{ "ExitGameTitle", new[] { "Exit", "Salir", "Quitter" } },
		{ "ExitGameText", new[] { "Do you want to leave the game?", "¿Quieres salir del juego?", "Veux-tu quitter le jeu ?" } },
		{ "YesButton", new[] { "Yes", "Sí", "Oui" } },
		{ "NoButton", new[] { "No", "No", "Non" } },
		{ "LoadingTitle", new[] { "Loading", "Cargando", "Chargement" } },
		{ "LoadingText", new[] { "Please wait...", "Espera, por favor...", "Patiente, s'il te plaît..." } },
		{ "Record", new[] { "Record", "Récord", "Record" } },
		{ "GameOver", new[] { "Game over", "Fin del juego", "Partie terminée" } },
		{ "Paused", new[] { "Paused", "En pausa", "En pause" } },
		{ "Level", new[] { "Level", "Nivel", "Niveau" } },
		{ "Ball", new[] { "Ball", "Bola", "Balle" } },
		{ "Balls", new[] { "Balls", "Bolas", "Balles" } },
		{ "Cup", new[] { "Cup", "Vaso", "Gobelet" } },
		{ "Cups", new[] { "Cups", "Vasos", "Gobelets" } },
	};

	public static I18NManager Instance {
		get {
			if (instance == null)
				instance = new I18NManager ();
			return instance;
		}
	}

	public SystemLanguage CurrentLanguage { get; set; } = SystemLanguage.English;

	public string GetText(string key){
		switch (CurrentLanguage) {
		case SystemLanguage.Spanish:
			return texts [key] [1];
		case SystemLanguage.French:
			return texts [key] [2];
		default:
			return texts [key] [0];
		}
	}

	/// <summary>
	/// Sets the Text at an absolute path.
	/// </summary>
	public void TranslateTextElement(string path, string key){
		GameObject.Find (path).GetComponent<Text> ().text = GetText (key);
	}

	/// <summary>
	/// Sets the Text at a path under parent, which may be inactive.
	/// </summary>
	public void TranslateTextElement(string path, string key, GameObject parent){
		parent.transform.Find (path).GetComponent<Text> ().text = GetText (key);
	}

}
