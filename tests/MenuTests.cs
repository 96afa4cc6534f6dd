/*
 * Checks the main menu scene on a fresh install and after choices. It covers the texts in each
 * language, which language marker is shown, and the music and sound icons with the audio they
 * print. It also covers the loading panel before a level opens and the exit panel with its delayed
 * quit. The constants hold the scene paths that several tests reuse.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The main menu.
/// </summary>
public class MenuTests : GameTest {

	const string English = "/Canvas/LanguageButton/English/SelectedBackground";
	const string Spanish = "/Canvas/LanguageButton/Spanish/SelectedBackground";
	const string French = "/Canvas/LanguageButton/French/SelectedBackground";
	const string ExitPanel = "/FrontCanvas/ExitPanel";

	static string Sprite(string path){
		return Find (path).GetComponent<Image> ().sprite.name;
	}

	[Fact]
	public void MenuOpens(){
		// A fresh install starts in English with music and sound on, as the icons and the printed
		// play show.
		Assert.Equal ("Drop the balls into the pools", Text ("/Canvas/TitleText"));
		Assert.Equal ("French", Text ("/Canvas/LanguageButton/French/Text"));
		Assert.Equal ("Yes", Text (ExitPanel + "/Table/Footer/btn_yes/Text"));
		Assert.Equal ("Loading", Text ("/FrontCanvas/LoadingPanel/Table/Header/Text"));
		Assert.False (Active (ExitPanel));
		Assert.False (Active ("/FrontCanvas/LoadingPanel"));
		Assert.True (Active (English));
		Assert.False (Active (Spanish));
		Assert.Equal ("Sprites/icon_music_on", Sprite ("/Canvas/OptionsButton/MusicButton"));
		Assert.Equal ("Sprites/icon_sound_on", Sprite ("/Canvas/OptionsButton/SoundButton"));
		Assert.Contains ("MusicAudio: play", Output ());
		Assert.NotNull (AdmobManager.Instance.BannerView);
	}

	[Fact]
	public void ChooseALanguage(){
		// Index 1 selects Spanish and index 2 French, going by the marked backgrounds and the
		// texts.
		Do ("click SelectLanguage 1");
		Assert.True (Active (Spanish));
		Assert.False (Active (English));
		Assert.Equal ("Echa las bolas en las piscinas", Text ("/Canvas/TitleText"));
		Assert.Equal ("Salir", Text (ExitPanel + "/Table/Header/Text"));
		Do ("click SelectLanguage 2");
		Assert.True (Active (French));
		Assert.False (Active (Spanish));
		Assert.Equal ("Chargement", Text ("/FrontCanvas/LoadingPanel/Table/Header/Text"));
		// The French choice carries into both levels and back to the menu.
		StartLevel (1);
		Assert.Equal ("Niveau 1", Text ("/Canvas/Level"));
		Assert.Equal ("En pause", Text ("/Canvas_Front/PausedPanel/PausedText"));
		Do ("click MainMenuButton", "wait 0.2");
		Assert.True (Active (French));
		StartLevel (2);
		Assert.Equal ("100 Balles", Text ("/Canvas/Balls"));
		Assert.Equal ("10 Gobelets", Text ("/Canvas/Cups"));
	}

	[Fact]
	public void MusicOnOff(){
		// Output is cleared here so only what the switch prints is checked.
		Output ();
		Do ("click SwitchMusic");
		Assert.Equal ("Sprites/icon_music_off", Sprite ("/Canvas/OptionsButton/MusicButton"));
		Assert.Contains ("MusicAudio: stop", Output ());
		// The next start of the program.
		Engine.ReloadPrefs ();
		Engine.Load (0);
		Assert.Equal ("Sprites/icon_music_off", Sprite ("/Canvas/OptionsButton/MusicButton"));
		// With music stored as off, loading the menu starts no playback.
		Assert.DoesNotContain ("MusicAudio: play", Output ());
		Do ("click SwitchMusic");
		Assert.Equal ("Sprites/icon_music_on", Sprite ("/Canvas/OptionsButton/MusicButton"));
		Assert.Contains ("MusicAudio: play", Output ());
	}

	[Fact]
	public void SoundEffectsOnOff(){
		Output ();
		// From here to the return to the menu, no click, drop, bonus or crash may print a sound
		// effect.
		Do ("click SwitchSoundEffects", "click ExitButton", "click CloseExitPanel");
		Assert.Equal ("Sprites/icon_sound_off", Sprite ("/Canvas/OptionsButton/SoundButton"));
		StartLevel (1);
		Do ("enter sphere1 Pool1", "anim Pool1 UpateTurns", "leave sphere1 Pool1", "anim Pool1 CheckBallsEvent");
		Do ("click MainMenuButton", "wait 0.2");
		Assert.DoesNotContain ("SoundEffects:", Output ());
		Assert.Equal ("Sprites/icon_sound_off", Sprite ("/Canvas/OptionsButton/SoundButton"));
		// Switching sound back on plays the click at once.
		Do ("click SwitchSoundEffects");
		Assert.Contains ("SoundEffects: Sounds/click", Output ());
		StartLevel (1);
		Do ("enter sphere1 Pool1", "anim Pool1 UpateTurns", "leave sphere1 Pool1", "anim Pool1 CheckBallsEvent");
		string sounds = Output ();
		Assert.Contains ("SoundEffects: Sounds/drop", sounds);
		Assert.Contains ("SoundEffects: Sounds/bonus", sounds);
		Assert.Contains ("SoundEffects: Sounds/crash", sounds);
	}

	[Fact]
	public void StartAGame(){
		Output ();
		// The level loads 0.2 s after the click, and the loading panel shows in the meantime; at
		// 0.18 s the menu is still there.
		Do ("click NewGameButton 2");
		Assert.True (Active ("/FrontCanvas/LoadingPanel"));
		Assert.Contains ("SoundEffects: Sounds/click", Output ());
		Do ("wait 0.18");
		Assert.NotNull (Find ("/MainMenu"));
		Do ("wait 0.02");
		Assert.NotNull (Find ("/Level").GetComponent<Level2Behaviour> ());
	}

	[Fact]
	public void Leave(){
		// Escape opens the exit panel and a second escape closes it, as the close button does.
		Do ("escape");
		Assert.True (Active (ExitPanel));
		Do ("escape");
		Assert.False (Active (ExitPanel));
		Do ("click ExitButton");
		Assert.True (Active (ExitPanel));
		Do ("click CloseExitPanel");
		Assert.False (Active (ExitPanel));
		// The quit flag is set 0.2 s after the exit is accepted: still false at 0.18 s and true at
		// 0.2 s.
		Do ("click AcceptExit", "wait 0.18");
		Assert.False (Engine.Quit);
		Do ("wait 0.02");
		Assert.True (Engine.Quit);
	}

}
