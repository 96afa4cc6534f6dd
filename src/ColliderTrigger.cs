using UnityEngine;

/// <summary>
/// Sits on a trigger's object (the floor, a pool's top collider) and raises its events with its own
/// gameObject and the collider that entered or left.
/// </summary>
public class ColliderTrigger : MonoBehaviour {

	public delegate void TriggerHandler(GameObject gameObject, Collider other);
	public event TriggerHandler TriggerEnter;
	public event TriggerHandler TriggerExit;

	void OnTriggerEnter(Collider other){
		if (TriggerEnter != null) {
			TriggerEnter (this.gameObject, other);
		}
	}

	void OnTriggerExit(Collider other){
		if (TriggerExit != null) {
			TriggerExit (this.gameObject, other);
		}
	}

}
