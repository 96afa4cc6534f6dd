/*
 * Checks state that outlives one level or one scene load. The music and sound switches and each
 * level's record survive a prefs reload and a fresh load of scene 0. The ad banner and the
 * interstitial print their show and load events, which the tests read back from Output.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Records, settings and ads, across the game.
/// </summary>
public class AcrossTests : GameTest {

	[Fact]
	public void RecordsAndSettingsLast(){
		Do ("click SwitchMusic", "click SwitchSoundEffects");
		StartLevel (1);
		Do ("enter sphere1 Pool1", "leave sphere1 Pool1", "anim Pool1 CheckBallsEvent", "click MainMenuButton", "wait 0.2");
		StartLevel (2);
		Do ("enter sphere1 Pool1", "enter sphere1 Pool1");
		// Every ball falls, and the score of 2 from the two entries above becomes the level 2
		// record read after the reload.
		for (int i = 1; i <= 100; i++)
			Do ("floor sphere" + i);
		// sphere1 was in a cup, so its first fall in the loop brings it back; only this second
		// fall loses it and leaves no ball.
		Do ("floor sphere1");
		// The next start of the program.
		Engine.ReloadPrefs ();
		Engine.Load (0);
		Assert.Equal ("Sprites/icon_music_off", Find ("/Canvas/OptionsButton/MusicButton").GetComponent<Image> ().sprite.name);
		Assert.Equal ("Sprites/icon_sound_off", Find ("/Canvas/OptionsButton/SoundButton").GetComponent<Image> ().sprite.name);
		Do ("click NewGameButton 1", "wait 0.2");
		Assert.Equal ("1", Text ("/Canvas/Record"));
		Do ("click MainMenuButton", "wait 0.2", "click NewGameButton 2", "wait 0.2");
		Assert.Equal ("2", Text ("/Canvas/Record"));
	}

	[Fact]
	public void AdsStandIn(){
		Assert.NotNull (AdmobManager.Instance.BannerView);
		StartLevel (1);
		Assert.Contains ("banner hidden", Output ());
		Do ("click MainMenuButton", "wait 0.2");
		Assert.Contains ("banner shown", Output ());
		StartLevel (1);
		// The interstitial is shown a second after game over when one is loaded, else one is asked for.
		bool loaded = AdmobManager.Instance.Interstitial != null && AdmobManager.Instance.Interstitial.IsLoaded ();
		// At 0.98 s after game over nothing about the interstitial has printed yet; the next 0.02
		// s reaches the one-second mark.
		Do ("anim Pool1 CheckBallsEvent", "wait 0.98");
		Assert.DoesNotContain ("interstitial", Output ());
		Do ("wait 0.02");
		Assert.Contains (loaded ? "interstitial shown" : "interstitial loaded", Output ());
		Do ("click ReloadButton", "wait 0.2", "wait 5", "anim Pool1 CheckBallsEvent", "wait 1");
		Assert.Contains (loaded ? "interstitial loaded" : "interstitial shown", Output ());
	}

}
