/*
 * Drives level 1 through command strings and checks the scene after each step. The steps cover the
 * countdown and ball release, the doors, scoring, and turns that raise level, speed and bonus.
 * They also cover new pools, pools that break when empty, and game over with the record colour.
 * The helpers read a ball's Rigidbody or Sphere1Behaviour under /Spheres and the bonus of the
 * visible pools.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Playing level 1, then the rules it rests on.
/// </summary>
public class Level1Tests : GameTest {

	const string GameOverPanel = "/Canvas_Front/GameOverPanel";

	static bool Kinematic(string ball){
		return Find ("/Spheres/" + ball).GetComponent<Rigidbody> ().isKinematic;
	}

	static Sphere1Behaviour Ball(string ball){
		return Find ("/Spheres/" + ball).GetComponent<Sphere1Behaviour> ();
	}

	/// <summary>
	/// The bonus of each visible pool, in the order they were made.
	/// </summary>
	static List<int> Bonuses(){
		// Only the names /Pool1 to /Pool8 are read, so the list holds at most eight bonuses, in
		// pool-number order.
		return Enumerable.Range (1, 8).Select (n => Find ("/Pool" + n)).Where (p => p.activeInHierarchy)
			.Select (p => p.GetComponent<Pool1Behaviour> ().Bonus).ToList ();
	}

	/// <summary>
	/// A pool holding one ball is emptied and breaks, the only one shown, so the game ends.
	/// </summary>
	static void ScoreOneAndBreak(){
		// The enter scores one point before the leave empties the pool, so the game ends with a
		// score of 1.
		Do ("enter sphere1 Pool1", "leave sphere1 Pool1", "anim Pool1 CheckBallsEvent");
	}

	[Fact]
	public void PlayLevel1(){
		// A record of 3 is above the score this test reaches, so at game over the record stays 3
		// and is drawn in red.
		SettingsManager.Instance.RecordLevel1 = 3;
		Do ("click NewGameButton 1", "wait 0.2");
		Assert.Contains ("banner hidden", Output ());
		Assert.Equal ("3", Text ("/Canvas/Record"));
		Assert.Equal ("3", Text ("/Canvas/CountDown"));
		// The countdown shows 3 at 0.2 s after the click, 2 after 1.5 s more, and 0 after a
		// further 2 s.
		Do ("wait 1.5");
		Assert.Equal ("2", Text ("/Canvas/CountDown"));
		Do ("wait 2");
		Assert.Equal ("0", Text ("/Canvas/CountDown"));
		Assert.True (Kinematic ("sphere1"));
		// The balls are released in a batch: 0.02 s after the countdown reaches 0, sphere30 is
		// dynamic while sphere31 still waits.
		Do ("wait 0.02");
		Assert.False (Kinematic ("sphere30"));
		Assert.True (Kinematic ("sphere31"));
		Do ("wait 1");
		Assert.False (Active ("/Canvas/CountDown"));
		Assert.True (Active ("/Canvas/PauseButton"));
		Assert.True (Active ("/Pool1"));
		Assert.False (Active ("/Pool2"));
		// The level 1 speed is 1.05, and the turn below raises it by 0.05 to 1.1.
		Assert.Equal (1.05, Speed ("/Pool1"), 4);

		OpenAndCloseDoors ();

		Do ("enter sphere1 Pool1");
		Assert.Equal ("1", Text ("/Canvas/Score"));
		Assert.Contains ("SoundEffects: Sounds/drop", Output ());

		// One turn event raises the level to 2, the speed to 1.1 and Pool1's bonus to 2. It also
		// shows the bonus label, which is gone two seconds later.
		Do ("anim Pool1 UpateTurns");
		Assert.Equal ("Level 2", Text ("/Canvas/Level"));
		Assert.Equal (1.1, Speed ("/Pool1"), 4);
		Assert.Equal (2, Find ("/Pool1").GetComponent<Pool1Behaviour> ().Bonus);
		Assert.Equal ("Bonus x2", Text ("/Canvas/Bonus"));
		Assert.True (Active ("/Canvas/Bonus"));
		Do ("wait 2");
		Assert.False (Active ("/Canvas/Bonus"));

		// The new pool takes the current speed of 1.1, and five more balls, sphere31 to sphere35,
		// are released.
		Do ("anim Pool1 PoolCreatePoint");
		Assert.True (Active ("/Pool2"));
		Assert.Equal (1.1, Speed ("/Pool2"), 4);
		Assert.False (Kinematic ("sphere35"));
		Assert.True (Kinematic ("sphere36"));

		// Pool2 holds no ball, so its check removes it with a crash sound; Pool1 still holds
		// sphere1 and stays.
		Do ("anim Pool2 CheckBallsEvent", "anim Pool1 CheckBallsEvent");
		Assert.False (Active ("/Pool2"));
		Assert.True (Active ("/Pool1"));
		Assert.Contains ("SoundEffects: Sounds/crash", Output ());
		Assert.False (Active (GameOverPanel));

		// The press would open the doors, yet game over leaves them at 0. The score of 1 is below
		// the record, so the record stays 3 in red.
		Do ("press", "leave sphere1 Pool1", "anim Pool1 CheckBallsEvent");
		Assert.True (Active (GameOverPanel));
		Assert.Equal (0f, DoorAngle ());
		Assert.False (Active ("/Pool1"));
		Assert.False (Active ("/Spheres/sphere2"));
		Assert.Equal ("3", Text ("/Canvas/Record"));
		Assert.Equal ("RGB(212, 33, 33)", Find ("/Canvas/Record").GetComponent<Text> ().color.ToString ());
	}

	[Fact]
	public void PauseLevel1(){
		StartLevel (1);
		// Pausing while pressed closes the doors and sets every pool's animator speed to 0, Pool8
		// included.
		Do ("press", "escape");
		Assert.Equal (0f, DoorAngle ());
		Assert.True (Active ("/Canvas_Front/PausedPanel"));
		Assert.False (Active ("/Canvas/PauseButton"));
		Assert.Equal (0f, Speed ("/Pool1"));
		Assert.Equal (0f, Speed ("/Pool8"));
		Output ();
		// The turn event is refused while the pool stands still, as the printed message shows.
		Do ("anim Pool1 UpateTurns");
		Assert.Contains ("Pool1 is not moving", Output ());
		Do ("click Paused false");
		Assert.Equal (1.05, Speed ("/Pool1"), 4);
		Assert.False (Active ("/Canvas_Front/PausedPanel"));
		Do ("click Paused true");
		Assert.True (Active ("/Canvas_Front/PausedPanel"));
		Do ("click ReloadButton", "wait 0.2");
		Assert.NotNull (Find ("/Level").GetComponent<Level1Behaviour> ());
		Assert.Equal ("3", Text ("/Canvas/CountDown"));
		Do ("click MainMenuButton", "wait 0.2");
		Assert.NotNull (Find ("/MainMenu"));
	}

	[Fact]
	public void LevelRiseRaisesOneLowestPoolWithFloorsAndCap(){
		StartLevel (1);
		// Two create points give three pools of bonus 1, and the turn to level 2 lifts just one of
		// them.
		Do ("anim Pool1 PoolCreatePoint", "anim Pool1 PoolCreatePoint", "anim Pool1 UpateTurns");
		// One of the three bonus 1 pools, picked at random, gets 2.
		Assert.Equal (new[] { 1, 1, 2 }, Bonuses ().OrderBy (b => b));
		int level = 2;
		// A new pool, the one lowest, gets the floor of the level it is raised at.
		foreach (int[] step in new[] { new[] { 5, 3 }, new[] { 8, 4 }, new[] { 11, 5 }, new[] { 14, 6 }, new[] { 17, 7 } }) {
			// For {5, 3}, two turns take the level from 2 to 4. The pool made there is the lowest,
			// and the turn to level 5 lifts it to 3.
			for (; level < step [0] - 1; level++)
				Do ("anim Pool1 UpateTurns");
			Do ("anim Pool1 PoolCreatePoint", "anim Pool1 UpateTurns");
			level++;
			Assert.Equal (step [1], Bonuses ().Last ());
		}
		// The last step already reached bonus 7 at level 17, and by level 70 all eight pools hold
		// that cap of 7.
		for (; level < 70; level++)
			Do ("anim Pool1 UpateTurns");
		Assert.Equal ("Level 70", Text ("/Canvas/Level"));
		Assert.Equal (Enumerable.Repeat (7, 8), Bonuses ());
	}

	[Fact]
	public void PoolRaisesBallsInsideButNeverLowers(){
		StartLevel (1);
		// A ball inside Pool1 at the turn is raised to bonus 2 and switches to the red material.
		Do ("enter sphere1 Pool1", "anim Pool1 UpateTurns");
		Assert.Equal (2, Ball ("sphere1").Bonus);
		Assert.Equal ("Materials/red_material", Ball ("sphere1").Renderer.material.name);
		// Pool2 starts at bonus 1, so sphere2 gets 1 while sphere1 keeps its 2 and its red
		// material.
		Do ("anim Pool1 PoolCreatePoint", "leave sphere1 Pool1", "enter sphere1 Pool2", "enter sphere2 Pool2");
		Assert.Equal (2, Ball ("sphere1").Bonus);
		Assert.Equal ("Materials/red_material", Ball ("sphere1").Renderer.material.name);
		Assert.Equal (1, Ball ("sphere2").Bonus);
		// The score adds up as 1 for the first entry, 2 for sphere1 in Pool2 and 1 for sphere2.
		Assert.Equal ("4", Text ("/Canvas/Score"));
	}

	[Fact]
	public void GameOverWhenNoPoolOrNoBallIsLeft(){
		StartLevel (1);
		// With two pools, breaking one leaves the game running; breaking the last one ends it.
		Do ("anim Pool1 PoolCreatePoint", "anim Pool1 CheckBallsEvent");
		Assert.False (Active (GameOverPanel));
		Do ("anim Pool2 CheckBallsEvent");
		Assert.True (Active (GameOverPanel));

		// Balls held in reserve count until they too are lost.
		Do ("click ReloadButton", "wait 0.2", "wait 5");
		// The thirty balls released at the start all fall, yet the balls still held back keep the
		// game going.
		for (int i = 1; i <= 30; i++)
			Do ("floor sphere" + i);
		Assert.False (Active (GameOverPanel));
		// Thirty balls at the start plus fourteen pools of five balls each makes 100, so every
		// ball is out before the falls below.
		for (int i = 0; i < 14; i++)
			Do ("anim Pool1 PoolCreatePoint");
		for (int i = 31; i < 100; i++)
			Do ("floor sphere" + i);
		Assert.False (Active (GameOverPanel));
		Do ("floor sphere100");
		Assert.True (Active (GameOverPanel));
	}

	[Fact]
	public void ScoreTyingTheRecordIsANewRecord(){
		// With a record of 1, a score of 1 ties it and turns green. With a record of 2, the same
		// score falls short, turns red and leaves the record at 2.
		SettingsManager.Instance.RecordLevel1 = 1;
		StartLevel (1);
		ScoreOneAndBreak ();
		Assert.Equal ("RGB(4, 139, 11)", Find ("/Canvas/Record").GetComponent<Text> ().color.ToString ());
		SettingsManager.Instance.RecordLevel1 = 2;
		Do ("click ReloadButton", "wait 0.2", "wait 5");
		ScoreOneAndBreak ();
		Assert.Equal ("RGB(212, 33, 33)", Find ("/Canvas/Record").GetComponent<Text> ().color.ToString ());
		Assert.Equal (2, SettingsManager.Instance.RecordLevel1);
	}

	[Fact]
	public void DoorsIgnoreTouchesBeforeTheStartWhilePausedAndAfterGameOver(){
		// At 4.2 s the level has not reached the 5.2 s that StartLevel waits for, so the press
		// moves no door.
		Do ("click NewGameButton 1", "wait 0.2", "wait 4", "press");
		Assert.Equal (0f, DoorAngle ());
		Do ("release", "wait 1", "click Paused true", "press");
		Assert.Equal (0f, DoorAngle ());
		Do ("release", "click Paused false", "anim Pool1 CheckBallsEvent", "press");
		Assert.Equal (0f, DoorAngle ());
	}

}
