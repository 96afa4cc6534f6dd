using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loads scene 0, then runs the typed commands until quit, the end of input or Application.Quit.
/// </summary>
public static class Program {

	public static void Main(){
		Scenes.Register ();
		Engine.Load (0);
		string line;
		while ((line = Console.ReadLine ()) != null) {
			try {
				if (!Commands.Run (line))
					break;
			} catch (Exception e) {
				// As in Unity, a script's exception is logged and the game goes on.
				Console.WriteLine ("error: " + e.Message);
			}
		}
		Console.WriteLine ("quit");
	}

}

/// <summary>
/// What a player, the physics and the animations would do, one typed command at a time.
/// </summary>
public static class Commands {

	/// <summary>
	/// Runs one command; false when the player is to stop.
	/// </summary>
	public static bool Run(string line){
		string[] words = line.Split (new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		switch (words.Length == 0 ? "" : words [0]) {
		case "":
			break;
		case "quit":
			return false;
		case "wait":
			Engine.Wait (float.Parse (words [1], CultureInfo.InvariantCulture));
			break;
		case "press":
		case "release":
			Engine.Touch (words [0] == "press");
			break;
		case "escape":
			Engine.Key (KeyCode.Escape);
			break;
		case "click":
			Click (words [1], words.Length > 2 ? words [2] : null);
			break;
		case "enter":
			Trigger (words [1], "/" + words [2] + "/TopCollider", "OnTriggerEnter");
			break;
		case "leave":
			Trigger (words [1], "/" + words [2] + "/TopCollider", "OnTriggerExit");
			break;
		case "floor":
			Trigger (words [1], "/Floor", "OnTriggerEnter");
			break;
		case "anim":
			Animate (words [1], words [2]);
			break;
		case "show":
			if (words.Length > 1)
				Show (words [1]);
			else
				ShowScreen ();
			break;
		default:
			Console.WriteLine ("unknown command: " + line);
			break;
		}
		return !Engine.Quit;
	}

	/// <summary>
	/// A UI button's onClick: the public method of the scene's behaviour, with its argument.
	/// </summary>
	static void Click(string method, string argument){
		foreach (MonoBehaviour behaviour in Engine.Objects ().Select (o => o.Value.GetComponent<MonoBehaviour> ())) {
			MethodInfo info = behaviour == null ? null : behaviour.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public);
			if (info != null) {
				info.Invoke (behaviour, info.GetParameters ().Select (p => Convert.ChangeType (argument, p.ParameterType)).ToArray ());
				return;
			}
		}
		Console.WriteLine ("no button calls " + method);
	}

	/// <summary>
	/// The ball enters or leaves the trigger at the path.
	/// </summary>
	static void Trigger(string ball, string trigger, string message){
		GameObject sphere = GameObject.Find ("/Spheres/" + ball);
		GameObject target = GameObject.Find (trigger);
		if (sphere == null || !sphere.activeInHierarchy)
			Console.WriteLine (ball + " is not active");
		else if (target == null || !target.activeInHierarchy)
			Console.WriteLine (trigger.Split ('/') [1] + " is not active");
		else
			target.SendMessage (message, sphere.GetComponent<Collider> ());
	}

	static void Animate(string pool, string animationEvent){
		GameObject target = GameObject.Find ("/" + pool);
		if (target == null || !target.activeInHierarchy)
			Console.WriteLine (pool + " is not shown");
		else if (target.GetComponent<Animator> ().speed == 0)
			Console.WriteLine (pool + " is not moving");
		else
			target.SendMessage (animationEvent);
	}

	/// <summary>
	/// Each active Text and Image on the screen.
	/// </summary>
	static void ShowScreen(){
		foreach (var o in Engine.Objects ().Where (o => o.Value.activeInHierarchy)) {
			if (o.Value.GetComponent<Text> () != null)
				Console.WriteLine (o.Key + ": " + o.Value.GetComponent<Text> ().text);
			if (o.Value.GetComponent<Image> () != null)
				Console.WriteLine (o.Key + ": " + Name (o.Value.GetComponent<Image> ().sprite));
		}
	}

	/// <summary>
	/// One object, active or not: its place, its z angle and its components' state.
	/// </summary>
	static void Show(string path){
		GameObject target = GameObject.Find (path);
		if (target == null) {
			Console.WriteLine ("nothing at " + path);
			return;
		}
		Console.WriteLine (string.Format ("{0}: {1}, at {2}, angle {3}", path, target.activeInHierarchy ? "active" : "inactive",
			target.transform.localPosition, target.transform.localRotation.eulerAngles.z));
		Text text = target.GetComponent<Text> ();
		if (text != null)
			Console.WriteLine ("  Text: " + text.text + ", " + text.color);
		if (target.GetComponent<Image> () != null)
			Console.WriteLine ("  Image: " + Name (target.GetComponent<Image> ().sprite));
		if (target.GetComponent<Renderer> () != null)
			Console.WriteLine ("  Renderer: " + string.Join (", ", target.GetComponent<Renderer> ().materials.Select (Name)));
		if (target.GetComponent<Animator> () != null)
			Console.WriteLine ("  Animator speed: " + target.GetComponent<Animator> ().speed);
		if (target.GetComponent<Rigidbody> () != null)
			Console.WriteLine ("  Rigidbody kinematic: " + target.GetComponent<Rigidbody> ().isKinematic);
	}

	static string Name(UnityEngine.Object asset){
		return asset == null ? "none" : asset.name;
	}

}
