/*
 * Records a sphere's starting local position in Start and carries a reload flag that
 * Pool2Behaviour sets.
 */
using UnityEngine;

public class Sphere2Behaviour : MonoBehaviour {

	public bool Reload { get; set; }
	public Vector3 InitialPosition { get; private set; }
	
	void Start () {
		this.Reload = false;
		this.InitialPosition = this.transform.localPosition;
	}
	
}
