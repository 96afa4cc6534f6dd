/*
 * Caches a sphere's Rigidbody and Renderer in Awake and holds its bonus level, which starts at 1
 * and Pool1Behaviour raises.
 */
using UnityEngine;

public class Sphere1Behaviour : MonoBehaviour {

	public Renderer Renderer { get; private set; }
	public Rigidbody Rigidbody { get; private set; }

	private int bonus = 1;

	public int Bonus {
		get { return bonus; }
		set {  bonus = value; }
	}

	void Awake(){
		Rigidbody = this.gameObject.GetComponent<Rigidbody> ();
		Renderer = this.GetComponent<Renderer> ();
	}

}
