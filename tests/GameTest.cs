using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test as a fresh install: no saved prefs, English, scene 0 loaded by the player's
/// builders; what the stand-ins print is kept in Output.
/// </summary>
public abstract class GameTest {

	private readonly StringWriter output = new StringWriter ();

	protected GameTest(){
		File.Delete (Engine.PrefsFile);
		Engine.ReloadPrefs ();
		I18NManager.Instance.CurrentLanguage = SystemLanguage.English;
		Console.SetOut (output);
		Scenes.Register ();
		Engine.Load (0);
	}

	/// <summary>
	/// What was printed since the last call.
	/// </summary>
	protected string Output(){
		string text = output.ToString ();
		output.GetStringBuilder ().Clear ();
		return text;
	}

	protected static void Do(params string[] commands){
		foreach (string command in commands)
			Commands.Run (command);
	}

	/// <summary>
	/// From the menu into the level, to the end of its countdown, when the first pool shows.
	/// </summary>
	protected static void StartLevel(int index){
		Do ("click NewGameButton " + index, "wait 0.2", "wait 5");
	}

	protected static GameObject Find(string path){
		return GameObject.Find (path);
	}

	protected static string Text(string path){
		return Find (path).GetComponent<Text> ().text;
	}

	protected static bool Active(string path){
		return Find (path).activeInHierarchy;
	}

	protected static float DoorAngle(){
		return Find ("/Platforms/Door1").transform.localRotation.eulerAngles.z;
	}

	/// <summary>
	/// A touch opens the doors and its release closes them, also where the closed angle keeps a
	/// float residue.
	/// </summary>
	protected static void OpenAndCloseDoors(){
		Do ("press");
		Assert.Equal (270f, DoorAngle ());
		Do ("release");
		Assert.Equal (0f, DoorAngle ());

		Find ("/Platforms/Door1").transform.localRotation = Quaternion.Euler (0f, 0f, 359.9999f);
		Do ("press");
		Assert.Equal (270.0, DoorAngle (), 3);
		Do ("release");
		Assert.Equal (360.0, DoorAngle (), 3);
		Find ("/Platforms/Door1").transform.localRotation = Quaternion.identity;
	}

	protected static float Speed(string pool){
		return Find (pool).GetComponent<Animator> ().speed;
	}
}
