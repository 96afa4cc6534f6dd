/*
 * Drives level 2, where the pools are cups and the balls and cups are counted down. A ball that
 * was in a cup comes back when it falls, and any other ball is lost. A cup that finishes without
 * ever holding a ball costs a cup. The game ends at 0 cups or 0 balls, and the level follows the
 * score.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Playing level 2, then the rules it rests on.
/// </summary>
public class Level2Tests : GameTest {

	const string GameOverPanel = "/Canvas_Front/GameOverPanel";

	[Fact]
	public void PlayLevel2(){
		// A record of 50 is beaten by the final score of 100, which is saved and drawn in green.
		SettingsManager.Instance.RecordLevel2 = 50;
		Do ("click NewGameButton 2", "wait 0.2");
		Assert.Equal ("100 Balls", Text ("/Canvas/Balls"));
		Assert.Equal ("10 Cups", Text ("/Canvas/Cups"));
		Assert.Equal ("50", Text ("/Canvas/Record"));
		// The first cup appears exactly 4.2 s after the click: it is still absent at 4.18 s.
		Do ("wait 3.98");
		Assert.Null (Find ("/Pool1"));
		Do ("wait 0.02");
		Assert.True (Active ("/Pool1"));
		Assert.Equal (1.15, Speed ("/Pool1"), 4);
		Assert.Equal (1, Find ("/Pool1").GetComponent<Pool2Behaviour> ().Bonus);
		OpenAndCloseDoors ();

		// A ball that was in a cup comes back; any other is lost.
		Vector3 start = Find ("/Spheres/sphere5").transform.localPosition;
		// sphere5 is moved away so the check below can show that its fall puts it back at its
		// start position.
		Find ("/Spheres/sphere5").transform.localPosition = new Vector3 (0f, -5f, 0f);
		Do ("enter sphere5 Pool1", "floor sphere5", "floor sphere6");
		Assert.Equal ("1", Text ("/Canvas/Score"));
		Assert.True (Active ("/Spheres/sphere5"));
		Assert.Equal (start, Find ("/Spheres/sphere5").transform.localPosition);
		Assert.False (Active ("/Spheres/sphere6"));
		Assert.Equal ("99 Balls", Text ("/Canvas/Balls"));

		// The first entry already scored 1, so 99 more bring the score to 100, which gives level 2
		// at the next create point.
		for (int i = 1; i < 100; i++)
			Do ("enter sphere1 Pool1");
		// The new Pool2 gets the level 2 speed of 1.3, which is 0.15 above the 1.15 of level 1.
		Do ("anim Pool1 PoolCreatePoint");
		Assert.Equal ("Level 2", Text ("/Canvas/Level"));
		Assert.Equal ("Bonus x2", Text ("/Canvas/Bonus"));
		Assert.Equal (1.3, Speed ("/Pool2"), 4);

		// A cup that held a ball costs nothing; one that never did costs a cup, to game over at 0.
		Do ("anim Pool1 PoolFinish");
		// Pool1 held sphere5, so finishing it leaves 10 cups.
		Assert.False (Active ("/Pool1"));
		Assert.Equal ("10 Cups", Text ("/Canvas/Cups"));
		Output ();
		// Pool2 to Pool11 each finish without a ball, so ten cups are lost, from 10 to 0.
		for (int n = 2; n <= 11; n++)
			Do ("anim Pool" + n + " PoolCreatePoint", "anim Pool" + n + " PoolFinish");
		Assert.Contains ("SoundEffects: Sounds/crash", Output ());
		Assert.Equal ("0 Cups", Text ("/Canvas/Cups"));
		Assert.True (Active (GameOverPanel));
		Assert.False (Active ("/Pool12"));
		Assert.Equal ("100", Text ("/Canvas/Record"));
		Assert.Equal ("RGB(4, 139, 11)", Find ("/Canvas/Record").GetComponent<Text> ().color.ToString ());
		Assert.Equal (100, SettingsManager.Instance.RecordLevel2);
	}

	[Fact]
	public void PauseLevel2(){
		StartLevel (2);
		Do ("anim Pool1 PoolCreatePoint", "press", "escape");
		Assert.Equal (0f, DoorAngle ());
		Assert.True (Active ("/Canvas_Front/PausedPanel"));
		Assert.Equal (0f, Speed ("/Pool1"));
		Assert.Equal (0f, Speed ("/Pool2"));
		Do ("click Paused false");
		Assert.Equal (1.15, Speed ("/Pool2"), 4);
		Assert.True (Active ("/Canvas/PauseButton"));
		Do ("click Paused true", "click ReloadButton", "wait 0.2");
		Assert.NotNull (Find ("/Level").GetComponent<Level2Behaviour> ());
		Assert.Equal ("3", Text ("/Canvas/CountDown"));
	}

	[Fact]
	public void LevelFollowsTheScoreInStepsAndCupBonusStaysInRange(){
		StartLevel (2);
		// score counts the entries made so far, and cups is the number of the newest pool.
		int score = 0, cups = 1;
		// The score wanted, and the level it gives at the next create point.
		foreach (int[] step in new[] { new[] { 99, 1 }, new[] { 100, 2 }, new[] { 300, 4 }, new[] { 599, 4 },
			new[] { 600, 5 }, new[] { 900, 7 }, new[] { 1199, 7 }, new[] { 1400, 8 } }) {
			for (; score < step [0]; score++)
				Do ("enter sphere1 Pool1");
			Do ("anim Pool1 PoolCreatePoint");
			cups++;
			Assert.Equal ("Level " + step [1], Text ("/Canvas/Level"));
			// A new cup's bonus lies between 1 and the level, capped at 7, so at level 8 the upper
			// bound stays 7.
			Assert.InRange (Find ("/Pool" + cups).GetComponent<Pool2Behaviour> ().Bonus, 1, Math.Min (7, step [1]));
		}
	}

	[Fact]
	public void BallsAndCupsCountDownToTheSingularAndGameOver(){
		StartLevel (2);
		// A ball back from a cup is lost at its next fall.
		Do ("enter sphere1 Pool1", "floor sphere1", "floor sphere1");
		Assert.False (Active ("/Spheres/sphere1"));
		Assert.Equal ("99 Balls", Text ("/Canvas/Balls"));
		// Nine create points make Pool2 to Pool10. Pool1 held sphere1, so only the nine empty
		// finishes count, taking 10 cups to 1, shown in the singular.
		for (int n = 1; n <= 9; n++)
			Do ("anim Pool1 PoolCreatePoint");
		for (int n = 2; n <= 10; n++)
			Do ("anim Pool" + n + " PoolFinish");
		Assert.Equal ("1 Cup", Text ("/Canvas/Cups"));
		// sphere1 is already lost, so the falls of sphere2 to sphere99 leave 1 ball. The fall of
		// sphere100 reaches 0 and ends the game.
		for (int i = 2; i < 100; i++)
			Do ("floor sphere" + i);
		Assert.Equal ("1 Ball", Text ("/Canvas/Balls"));
		Assert.False (Active (GameOverPanel));
		Do ("floor sphere100");
		Assert.Equal ("0 Balls", Text ("/Canvas/Balls"));
		Assert.True (Active (GameOverPanel));
	}

}
