/*
 * Drives a pool object that tracks the spheres resting in it, lifts their bonus level and colour
 * to match its own, and relays game events to listeners. Awake wires the child TopCollider trigger
 * to the enter and exit handlers and loads every material, so Bonus should not be set before Awake
 * has run. Entering spheres are added to a list and exiting ones removed. CheckBallsEvent tests
 * that list for emptiness, and UpdatePoolBonus walks it when the pool's level rises. Turn, point
 * and broken events are raised only when outside code calls the matching public methods.
 */
using UnityEngine;
using System.Collections.Generic;

public class Pool1Behaviour : MonoBehaviour {

	public delegate void PoolBrokenHandler(Pool1Behaviour pool);
	/// <summary>
	/// Raised by CheckBallsEvent with this component when no tracked sphere remains inside the top
	/// trigger.
	/// </summary>
	public event PoolBrokenHandler OnPoolBroken;

	public delegate void PoolTurnCompletedHandler(GameObject pool);
	public event PoolTurnCompletedHandler OnPoolTurnCompleted;

	public delegate void PoolSphereEnterHandler(GameObject pool, Sphere1Behaviour sphere);
	public event PoolSphereEnterHandler OnPoolSphereEnter;

	public delegate void PoolCreatePointHandler();
	public event PoolCreatePointHandler OnPoolCreatePoint;

	private Animator animator;
	/// <summary>
	/// The child TopCollider's trigger, assigned in Awake; its enter and exit events keep the
	/// spheres list current.
	/// </summary>
	public ColliderTrigger Trigger { get; private set; }

	private Material sphereBonus1Material;
	private Material sphereBonus2Material;
	private Material sphereBonus3Material;
	private Material sphereBonus4Material;
	private Material sphereBonus5Material;
	private Material sphereBonus6Material;
	private Material sphereBonus7Material;

	/// <summary>
	/// The _1 slot of each level reuses the sphere material of the same level, so the pool and its
	/// upgraded spheres share one colour; the _2 slot is a separate per-level material.
	/// </summary>
	private Material poolLevel2_1;
	private Material poolLevel2_2;
	private Material poolLevel3_1;
	private Material poolLevel3_2;
	private Material poolLevel4_1;
	private Material poolLevel4_2;
	private Material poolLevel5_1;
	private Material poolLevel5_2;
	private Material poolLevel6_1;
	private Material poolLevel6_2;
	private Material poolLevel7_1;
	private Material poolLevel7_2;

	private GameObject pool;
	private Renderer poolRenderer;
	/// <summary>
	/// Pool level, starting at 1; only values 2 through 7 change how the pool looks.
	/// </summary>
	private int bonus = 1;
	private int turns = 1;
	/// <summary>
	/// Spheres currently inside the top trigger, each held once.
	/// </summary>
	private List<Sphere1Behaviour> spheres = new List<Sphere1Behaviour>();

	public int Turns {
		get { return turns; }
	}

	public int Bonus {
		get { return bonus; }
		// Setting Bonus at once recolours the pool and upgrades the tracked spheres, which needs
		// the renderer and materials cached by Awake.
		set {
			this.bonus = value;
			UpdatePoolBonus ();
		}
	}

	public Animator Animator {
		get { return this.animator; }
	}

	void Awake(){

		Trigger = transform.FindChild ("TopCollider").GetComponent<ColliderTrigger> ();
		Trigger.TriggerEnter += PoolTrigger_TriggerEnter;
		Trigger.TriggerExit += PoolTrigger_TriggerExit;

		this.pool = transform.FindChild ("Pool").gameObject;
		poolRenderer = pool.GetComponent<Renderer> ();

		sphereBonus1Material = Resources.Load<Material> ("Materials/yellow_material");
		sphereBonus2Material = Resources.Load<Material> ("Materials/red_material");
		sphereBonus3Material = Resources.Load<Material> ("Materials/blue_material");
		sphereBonus4Material = Resources.Load<Material> ("Materials/green_material");
		sphereBonus5Material = Resources.Load<Material> ("Materials/purple_material");
		sphereBonus6Material = Resources.Load<Material> ("Materials/orange_material");
		sphereBonus7Material = Resources.Load<Material> ("Materials/blue_sky_material");

		this.poolLevel2_1 = sphereBonus2Material;
		this.poolLevel2_2 = Resources.Load<Material> ("Materials/PoolLevel2_2");
		this.poolLevel3_1 = sphereBonus3Material;
		this.poolLevel3_2 = Resources.Load<Material> ("Materials/PoolLevel3_2");
		this.poolLevel4_1 = sphereBonus4Material;
		this.poolLevel4_2 = Resources.Load<Material> ("Materials/PoolLevel4_2");
		this.poolLevel5_1 = sphereBonus5Material;
		this.poolLevel5_2 = Resources.Load<Material> ("Materials/PoolLevel5_2");
		this.poolLevel6_1 = sphereBonus6Material;
		this.poolLevel6_2 = Resources.Load<Material> ("Materials/PoolLevel6_2");
		this.poolLevel7_1 = sphereBonus7Material;
		this.poolLevel7_2 = Resources.Load<Material> ("Materials/PoolLevel7_2");

		this.animator = this.gameObject.GetComponent<Animator> ();
	}

	void PoolTrigger_TriggerEnter(GameObject gameObject, Collider collider){

		Sphere1Behaviour sphereBehaviour = collider.GetComponent<Sphere1Behaviour>();

		// Colliders without a Sphere1Behaviour and spheres already tracked are ignored, so a
		// repeated enter neither adds a duplicate nor fires the event twice.
		if (!spheres.Contains (sphereBehaviour) && sphereBehaviour != null) {
			spheres.Add (sphereBehaviour);

			// A sphere's level only moves up: a pool at 3 lifts a level-1 sphere to 3 but leaves a
			// level-5 sphere as it is.
			if (this.bonus > sphereBehaviour.Bonus) {
				sphereBehaviour.Bonus = this.Bonus;
				sphereBehaviour.Renderer.material = GetBonusSphereMaterial ();
			}

			// Listeners get the object reported by the trigger, which is the handler's parameter
			// and not this component's own game object.
			if (OnPoolSphereEnter != null) {
				OnPoolSphereEnter (gameObject, sphereBehaviour);
			}
		}

	}

	void PoolTrigger_TriggerExit(GameObject gameObject, Collider collider){

		Sphere1Behaviour sphereBehaviour = collider.GetComponent<Sphere1Behaviour>();
		// Spheres that were never tracked leave the list unchanged.
		if (spheres.Contains (sphereBehaviour)) {
			spheres.Remove (sphereBehaviour);
		}
	}

	/// <summary>
	/// Maps the pool's level to a sphere colour; level 1 and any value outside 2 to 7 fall back to
	/// the level-1 material.
	/// </summary>
	private Material GetBonusSphereMaterial(){
		switch(bonus){
		case 2:
			return sphereBonus2Material;
		case 3:
			return sphereBonus3Material;
		case 4:
			return sphereBonus4Material;
		case 5:
			return sphereBonus5Material;
		case 6:
			return sphereBonus6Material;
		case 7:
			return sphereBonus7Material;
		default:
			return sphereBonus1Material;
		}
	}

	void UpdatePoolBonus(){

		// Renderer.materials returns a copy, so the edited array is assigned back below for the
		// change to show; the renderer needs at least two material slots.
		Material[] materials = poolRenderer.materials;

		// Level 1 or any value above 7 leaves both slots as they are.
		switch(bonus){
		case 2:
			materials [0] = poolLevel2_1;
			materials [1] = poolLevel2_2;
			break;
		case 3:
			materials [0] = poolLevel3_1;
			materials [1] = poolLevel3_2;
			break;
		case 4:
			materials [0] = poolLevel4_1;
			materials [1] = poolLevel4_2;
			break;
		case 5:
			materials [0] = poolLevel5_1;
			materials [1] = poolLevel5_2;
			break;
		case 6:
			materials [0] = poolLevel6_1;
			materials [1] = poolLevel6_2;
			break;
		case 7:
			materials [0] = poolLevel7_1;
			materials [1] = poolLevel7_2;
			break;
		}

		poolRenderer.materials = materials;

		// Applies the new level to spheres already inside: raising the pool to 4 turns a level-2
		// sphere into a green level-4 one.
		if (spheres != null && spheres.Count > 0) {
			foreach (Sphere1Behaviour sphereBehaviour in spheres) {
				if (this.bonus > sphereBehaviour.Bonus) {
					sphereBehaviour.Bonus = this.Bonus;
					sphereBehaviour.Renderer.material = GetBonusSphereMaterial ();
				}
			}
		}

	}

	public void CheckBallsEvent(){
		// Fires only while the pool holds no sphere; if any remain, nothing happens.
		if (spheres.Count == 0 && OnPoolBroken != null) {
			OnPoolBroken (this);
		}
	}

	/// <summary>
	/// Counts a completed turn, with Turns starting at 1, and notifies listeners with this game
	/// object.
	/// </summary>
	public void UpateTurns(){
		this.turns++;

		if (OnPoolTurnCompleted != null) {
			OnPoolTurnCompleted (this.gameObject);
		}

	}

	/// <summary>
	/// Passes a point-creation signal on to listeners; the class does nothing else with it.
	/// </summary>
	public void PoolCreatePoint(){
		if (OnPoolCreatePoint != null) {
			OnPoolCreatePoint ();
		}
	}

}
