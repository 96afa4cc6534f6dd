/*
 * Drives a pool variant that recolours itself by level and marks both itself and each entering
 * sphere for reload. Awake wires only the enter event of the child TopCollider trigger, caches the
 * pool renderer and animator, and loads a material pair for each level from 1 to 7. Unlike
 * Pool1Behaviour it keeps no list of spheres, and breaking and scoring are signalled only when
 * outside code calls PoolFinish or PoolCreatePoint.
 */
using UnityEngine;

public class Pool2Behaviour : MonoBehaviour {

	public delegate void PoolSphereEnterHandler(GameObject pool, Collider collider);
	public event PoolSphereEnterHandler OnPoolSphereEnter;

	public delegate void PoolCreatePointHandler();
	public event PoolCreatePointHandler OnPoolCreatePoint;

	public delegate void PoolBrokenHandler(GameObject pool);
	public event PoolBrokenHandler OnPoolBroken;

	private Animator animator;
	/// <summary>
	/// Becomes true on the first trigger entry; nothing in this class sets it back to false.
	/// </summary>
	private bool reload = false;

	public ColliderTrigger Trigger { get; private set; }

	private int bonus = 1;

	private GameObject pool;
	private Renderer poolRenderer;

	private Material poolLevel1_1;
	private Material poolLevel1_2;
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


	public int Bonus {
		get { return bonus; }
		// Setting Bonus recolours the pool at once, so it depends on Awake having cached the
		// renderer and materials.
		set {
			this.bonus = value;
			UpdatePoolBonus ();
		}
	}

	public Animator Animator {
		get { return this.animator; }
	}

	public bool Reload {
		get { return this.reload; }
	}

	void Awake(){

		Trigger = transform.FindChild ("TopCollider").GetComponent<ColliderTrigger> ();
		Trigger.TriggerEnter += PoolTrigger_TriggerEnter;
		this.pool = transform.FindChild ("Pool").gameObject;
		poolRenderer = pool.GetComponent<Renderer> ();
		animator = this.gameObject.GetComponent<Animator>();

		poolLevel1_1 = Resources.Load<Material> ("Materials/white_material");
		poolLevel1_2 = Resources.Load<Material> ("Materials/PoolLevel1_2");
		poolLevel2_1 = Resources.Load<Material> ("Materials/red_material");
		poolLevel2_2 = Resources.Load<Material> ("Materials/PoolLevel2_2");
		poolLevel3_1 = Resources.Load<Material> ("Materials/blue_material");
		poolLevel3_2 = Resources.Load<Material> ("Materials/PoolLevel3_2");
		poolLevel4_1 = Resources.Load<Material> ("Materials/green_material");
		poolLevel4_2 = Resources.Load<Material> ("Materials/PoolLevel4_2");
		poolLevel5_1 = Resources.Load<Material> ("Materials/purple_material");
		poolLevel5_2 = Resources.Load<Material> ("Materials/PoolLevel5_2");
		poolLevel6_1 = Resources.Load<Material> ("Materials/orange_material");
		poolLevel6_2 = Resources.Load<Material> ("Materials/PoolLevel6_2");
		poolLevel7_1 = Resources.Load<Material> ("Materials/blue_sky_material");
		poolLevel7_2 = Resources.Load<Material> ("Materials/PoolLevel7_2");
	}

	void PoolTrigger_TriggerEnter(GameObject gameObject, Collider collider){

		// Any collider entering the top trigger flags the pool for reload, and its
		// Sphere2Behaviour is flagged too, so every object reaching this trigger is expected to
		// carry that component.
		this.reload = true;

		Sphere2Behaviour sphere2Behaviour = collider.gameObject.GetComponent<Sphere2Behaviour> ();
		sphere2Behaviour.Reload = true;

		// Listeners receive the raw collider rather than a sphere component.
		if (OnPoolSphereEnter != null) {
			OnPoolSphereEnter (gameObject, collider);
		}
	}

	void UpdatePoolBonus(){
		
		// Edits a copy of the materials array and assigns it back at the end; the renderer needs
		// at least two material slots.
		Material[] materials = poolRenderer.materials;

		// Unlike Pool1Behaviour, level 1 is handled here and resets the pool to its white
		// material; values outside 1 to 7 leave the materials unchanged.
		switch(bonus){
		case 1:
			materials [0] = poolLevel1_1;
			materials [1] = poolLevel1_2;
			break;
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
	}

	public void PoolCreatePoint(){
		if (OnPoolCreatePoint != null) {
			OnPoolCreatePoint ();
		}
	}

	/// <summary>
	/// Raises OnPoolBroken with this game object; nothing here checks whether any sphere remains.
	/// </summary>
	public void PoolFinish(){
		
		if (OnPoolBroken != null) {
			OnPoolBroken (this.gameObject);
		}
	}


}
