/*
 * Runs one play session in which 100 spheres are held behind two doors that rotate open while
 * Fire1 is held, scoring whenever spheres enter moving pools. Start wires up scene objects,
 * sounds, translated labels and the floor trigger. A countdown coroutine then releases the spheres
 * and spawns the first pool, and each pool's create-point event spawns the next, so pools arrive
 * as a chain. Score, level, remaining cups and remaining spheres are fields shared by the event
 * handlers. GameOver starts when either spheres or cups run out, while pausing freezes the pool
 * animators and closes the doors.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class Level2Behaviour : MonoBehaviour {
	[SerializeField]
	private GameObject poolGameObject;
	private GameObject door1;
	private GameObject door2;
	private GameObject pnlGameOver;
	private GameObject pnlPaused;
	private GameObject btnPause;
	private AudioSource audioSource;
	private AudioClip dropClip;
	private AudioClip clickClip;
	private AudioClip bonusClip;
	private AudioClip crashClip;
	private Text txtScore;
	private Text txtLevel;
	private Text txtCups;
	private Text txtBalls;
	private Text txtBonus;
	private Text txtRecord;
	/// <summary>
	/// World-space pivots for every door rotation in this class; door1 turns 270 degrees and door2
	/// turns 90 degrees about the z axis around them.
	/// </summary>
	private Vector3 door1RotationPoint;
	private Vector3 door2RotationPoint;
	private ColliderTrigger floorCollider;
    
	/// <summary>
	/// Pools still in play. A pool is added when it spawns and removed when its broken event fires,
	/// and pause, resume and GameOver act on whatever is left here.
	/// </summary>
	private IList<GameObject> pools = new List<GameObject>(); 
	/// <summary>
	/// Spheres still in play, filled in InitializeGUI. The floor trigger removes lost ones, and the
	/// count drives the balls label and the game-over check at zero.
	/// </summary>
	private IList<GameObject> spheres;
    private int createdPools = 0;
    private int level = 1;
    /// <summary>
    /// Unsigned sum of pool bonuses earned, which also decides the level in the create-point
    /// handler.
    /// </summary>
    private uint score = 0;
	/// <summary>
	/// Update reads input only when started, not paused and not over; isStarted is set at the end
	/// of the countdown, and isGameOver is never cleared within the scene.
	/// </summary>
	private bool isGameOver;
	private bool isPaused;
	private bool isStarted;
    private int currentRecord;
    private I18NManager i18n;
    private SettingsManager settings;
    
    /// <summary>
    /// Channel values are given on a 0–255 scale and divided by 255 because Color takes 0–1 floats;
    /// GetBonusColor maps bonuses 2–7 to these.
    /// </summary>
    private Color colorBonus2 = new Color (255.0f/255.0f, 71.0f/255.0f, 71.0f/255.0f);
	private Color colorBonus3 = new Color (60.0f/255.0f, 47.0f/255.0f, 163.0f/255.0f);
	private Color colorBonus4 = new Color (4.0f/255.0f, 139.0f/255.0f, 11.0f/255.0f);
	private Color colorBonus5 = new Color (146.0f/255.0f, 73.0f/255.0f, 210.0f/255.0f);
	private Color colorBonus6 = new Color (255.0f/255.0f, 145.0f/255.0f, 45.0f/255.0f);
	private Color colorBonus7 = new Color (67.0f/255.0f, 168.0f/255.0f, 199.0f/255.0f);
    
    /// <summary>
    /// Cups the player may still lose. Each non-reload break lowers it, and GameOver starts once it
    /// reaches zero or below.
    /// </summary>
    private int remainingPools = 10;
    
    // Use this for initialization
	void Start () {
        // The singletons are fetched first because InitializeLanguageStrings and InitializeScene
        // read them, and InitializeGUI runs before both because they write to the labels it finds.
        i18n = I18NManager.Instance;
        settings = SettingsManager.Instance;
        InitializeGUI();
        InitializeResources();
        InitializeLanguageStrings();
		InitializeScene();
	}

    /// <summary>
    /// Hides an existing ad banner during play, or asks AdmobManager to load one if none exists
    /// yet.
    /// </summary>
    void Awake() {
        if ((AdmobManager.Instance != null) && (AdmobManager.Instance.BannerView != null))
            AdmobManager.Instance.BannerView.Hide();
        else if (AdmobManager.Instance != null)
            AdmobManager.Instance.LoadBanner();
    }
    
    // Update is called once per frame
	void Update () {
        if ((!isGameOver) && (!isPaused) && isStarted) {
            if (Input.GetKeyDown (KeyCode.Escape) || Input.GetKeyDown (KeyCode.Menu)) {
                this.Paused (true);
            } else {
                // The rotation is read before each button check, so a press and release in the
                // same frame open and close the doors.
                Quaternion door1Rotation = door1.transform.localRotation;
                if (Input.GetButtonDown ("Fire1"))
                {
                    // The doors are toggled by checking door1's z angle, rounded to whole degrees,
                    // against 0. Opening is allowed only from the closed pose, and closing only when
                    // it is not closed, so repeated presses cannot stack rotations.
                    if (Mathf.RoundToInt(door1Rotation.eulerAngles.z) % 360 == 0) {
                        // From closed, this leaves door1's z angle at 270, so the rounded check no
                        // longer sees 0 and the release branch will undo the turn.
                        door1.transform.RotateAround (door1RotationPoint, Vector3.forward, 270.0f);
                        door2.transform.RotateAround (door2RotationPoint, Vector3.forward,  90.0f);
                    }
                }
                if (Input.GetButtonUp ("Fire1"))
                {
                    door1Rotation = door1.transform.localRotation;
                    if (Mathf.RoundToInt(door1Rotation.eulerAngles.z) % 360 != 0) {
                        // The negative angles reverse the opening turns exactly, bringing door1's
                        // z angle back to 0 modulo 360.
                        door1.transform.RotateAround (door1RotationPoint, Vector3.forward, -270.0f);
                        door2.transform.RotateAround (door2RotationPoint, Vector3.forward,  -90.0f);
                    }
                }
            }
        }
	}
    
    private void InitializeGUI() {
        // Each scene object is looked up by its hierarchy path once here and cached for the rest
        // of the session.
        audioSource = transform.Find("/SoundEffects").GetComponent<AudioSource>();
        door1 = transform.Find("/Platforms/Door1").gameObject;
        door2 = transform.Find("/Platforms/Door2").gameObject;
        txtScore = transform.Find("/Canvas/Score").GetComponent<Text>();
        txtLevel = transform.Find("/Canvas/Level").GetComponent<Text>();
        txtBonus = transform.Find("/Canvas/Bonus").GetComponent<Text>();
        txtRecord = transform.Find("/Canvas/Record").GetComponent<Text>();
        txtCups = transform.Find("/Canvas/Cups").GetComponent<Text>();
        txtBalls = transform.Find("/Canvas/Balls").GetComponent<Text>();
        btnPause = transform.Find("/Canvas/PauseButton").gameObject;
        pnlGameOver = transform.Find("/Canvas_Front/GameOverPanel").gameObject;
        pnlPaused = transform.Find("/Canvas_Front/PausedPanel").gameObject;
        floorCollider = transform.Find("/Floor").GetComponent<ColliderTrigger>();
        
        spheres = new List<GameObject>();
        // Expects children named sphere1 through sphere100 under Spheres. Each gets a
        // Sphere2Behaviour so the floor trigger can read its Reload flag and initial position.
        for (int index = 0; index < 100; ++index) {
            GameObject sphere = transform.Find("/Spheres/sphere" + (index + 1).ToString()).gameObject;
            sphere.AddComponent<Sphere2Behaviour>();
            spheres.Add(sphere);
        }
    }
    
    private void InitializeResources () {
        dropClip = Resources.Load<AudioClip>("Sounds/drop");
        crashClip = Resources.Load<AudioClip>("Sounds/crash");
        clickClip = Resources.Load<AudioClip>("Sounds/click");
        bonusClip = Resources.Load<AudioClip>("Sounds/bonus");
    }
    
    private void InitializeScene() {
        // The bonus label, pause button and both panels start hidden; the countdown shows the
        // pause button later.
        txtBonus.gameObject.SetActive(false);
        btnPause.gameObject.SetActive(false);
        pnlGameOver.SetActive(false);
        pnlPaused.SetActive(false);
        
        // The stored record is loaded here, and GameOver compares the final score against it.
        currentRecord = settings.RecordLevel2;
        txtRecord.text = currentRecord.ToString();
        txtLevel.text = string.Format("{0} {1}", i18n.GetText("Level"), level.ToString());
        txtBalls.text = string.Format("{0} {1}", spheres.Count, i18n.GetText("Balls"));
        
        door1RotationPoint = new Vector3 (-0.46f, 0.76f, 0.0f);
        door2RotationPoint = new Vector3 (0.46f, 0.76f, 0.0f);
        
        // Every sphere that reaches the floor passes through here. A sphere not flagged Reload is
        // lost: it is removed from the list and hidden, the label switches to the singular Ball
        // text at exactly one, and game over starts at zero.
        floorCollider.TriggerEnter += delegate(GameObject gameObject, Collider other) {
            Sphere2Behaviour sphereBehaviour = other.gameObject.GetComponent<Sphere2Behaviour>();
            if (!sphereBehaviour.Reload) {
                if (spheres.Contains(other.gameObject))
                    spheres.Remove(other.gameObject);
                
                other.gameObject.SetActive(false);
                
                if (spheres.Count > 1)
                    txtBalls.text = string.Format("{0} {1}", spheres.Count, i18n.GetText("Balls"));
                
                if (spheres.Count == 1)
                    txtBalls.text = "1 " + i18n.GetText("Ball");
                else if (spheres.Count == 0) {
                    txtBalls.text = "0 " + i18n.GetText("Balls");
                    StartCoroutine("GameOver");
                }
            } else {
                // A sphere flagged Reload is returned to its initial position instead. It is
                // deactivated while it is moved, and its flag is cleared so its next floor hit
                // counts as a loss.
                other.gameObject.SetActive(false);
                other.gameObject.transform.localPosition = sphereBehaviour.InitialPosition;
                sphereBehaviour.Reload = false;
                other.gameObject.SetActive(true);
            }
		};
        
		// A bonus of 0 is outside the 2–7 range that BlinkBonus acts on, so this call shows
		// nothing.
		StartCoroutine ("BlinkBonus", 0);
		StartCoroutine ("StartGame");
    }
    
    private void InitializeLanguageStrings() {
        i18n.TranslateTextElement ("/Canvas/RecordText", "Record");
        i18n.TranslateTextElement ("/Canvas_Front/GameOverPanel/GameOverText", "GameOver");
        i18n.TranslateTextElement ("/Canvas_Front/PausedPanel/PausedText", "Paused");
        // The cups label is built from translated words, so it is refreshed along with the other
        // strings.
        UpdateCupsText();
    }
    
    private IEnumerator StartGame() {
		Text countDown = transform.Find("/Canvas/CountDown").GetComponent<Text>();

		// Counts down one second per step. The spheres become non-kinematic when the label reads
		// 0, so physics starts moving them, and one second later the first pool spawns and
		// isStarted lets Update read input.
		yield return new WaitForSeconds (1.0f);
		countDown.text = "2";
        yield return new WaitForSeconds (1.0f);
		countDown.text = "1";
		yield return new WaitForSeconds (1.0f);
		countDown.text = "0";
		foreach (GameObject sphere in spheres) {
			sphere.GetComponent<Rigidbody>().isKinematic = false;
		}
		
		yield return new WaitForSeconds (1.0f);
		countDown.gameObject.SetActive (false);
		btnPause.gameObject.SetActive (true);
		CreatePool ();
        isStarted = true;
    }
    
    private IEnumerator GameOver() {
        // Set first so that Update, Paused and CreatePool stop acting; the remaining pools are
        // then hidden and open doors are closed.
        isGameOver = true;
        
        foreach (GameObject pool in pools)
            pool.SetActive(false);
        
        Quaternion door1Rotation = door1.transform.localRotation;
        if (Mathf.RoundToInt(door1Rotation.eulerAngles.z) % 360 != 0) {
            door1.transform.RotateAround (door1RotationPoint, Vector3.forward, -270.0f);
            door2.transform.RotateAround (door2RotationPoint, Vector3.forward,  -90.0f);
        }
        
        // score is unsigned and currentRecord is signed, so both are compared as long, and a tie
        // counts as a new record. Example: with a record of 40 and a score of 40, both labels turn
        // green and 40 is saved.
        if (score >= currentRecord) {
			Color greenColor = new Color (4.0f/255.0f, 139.0f/255.0f, 11.0f/255.0f);
            
            currentRecord = (int)score;
            txtRecord.text = currentRecord.ToString();
            
            txtRecord.color = greenColor;
            txtScore.color = greenColor;
            txtRecord.gameObject.SetActive(true);
            
            settings.RecordLevel2 = currentRecord;
            PlayerPrefs.Save();
        }  else if (txtRecord.gameObject.activeInHierarchy) {
            Color redColor = new Color(212.0f/255.0f, 33.0f/255.0f, 33.0f/255.0f);

            txtRecord.color = redColor;
            txtScore.color = redColor;
        }
        
        pnlGameOver.SetActive(true);
        pnlPaused.SetActive(false);
        btnPause.SetActive(false);
        // After one second, an interstitial ad is shown if one is loaded; otherwise one is
        // requested.
        yield return new WaitForSeconds (1.0f);

        if ((AdmobManager.Instance != null) && (AdmobManager.Instance.Interstitial != null) && AdmobManager.Instance.Interstitial.IsLoaded())
            AdmobManager.Instance.Interstitial.Show();
        else if (AdmobManager.Instance != null)
            AdmobManager.Instance.LoadInterstitial();
    }
	
	private IEnumerator BlinkBonus(int bonus) {
		// Only bonuses 2 through 7 are announced, with the label shown for two seconds and a sound
		// when effects are on. Level-ups pass the new level here, so from level 8 on no banner
		// appears.
		if ((bonus > 1) && (bonus < 8)) {
			if (settings.SoundEffectsEnabled)
				audioSource.PlayOneShot(bonusClip);
			
			txtBonus.text = "Bonus x" + bonus;
			txtBonus.color = GetBonusColor (bonus);
			txtBonus.gameObject.SetActive(true);
			yield return new WaitForSeconds (2.0f);
			txtBonus.gameObject.SetActive(false);
		}
	}
    
    public IEnumerator LoadLevel(int index) {
        if (settings.SoundEffectsEnabled)
            audioSource.PlayOneShot(clickClip);
        
        // The 0.2-second wait lets the click sound play before the scene changes.
        yield return new WaitForSeconds (0.2f);
        SceneManager.LoadScene (index);
    }

    private void CreatePool() {
        // Does nothing after game over, which ends the chain of pools that StartGame began.
        if (!isGameOver) {
            Vector3 position = new Vector3(-4.0f, -4.0f, 0.0f);
            GameObject pool = Instantiate(poolGameObject, position, Quaternion.identity) as GameObject;
            // Pools are named Pool1, Pool2 and so on, from the running count.
            pool.name = string.Format("Pool{0}", (createdPools + 1));
            
            Pool2Behaviour pool2Behaviour = pool.GetComponent<Pool2Behaviour>();
            // Speed grows with the level: 1.15 at level 1 and 1.6 at level 4.
            pool2Behaviour.Animator.speed = GetLevelSpeed();
            // Integer Random.Range excludes its upper bound, so the bonus runs from 1 to min(7,
            // level): always 1 at level 1, 1–3 at level 3, and never above 7.
            pool2Behaviour.Bonus = UnityEngine.Random.Range(1, Mathf.Min(7, level) + 1);

            // Removes and hides the broken pool. A pool flagged Reload goes without a sound or a
            // lost cup; any other break costs one cup, and game over starts once no cups remain.
            pool2Behaviour.OnPoolBroken += delegate(GameObject gameObject) {
                if (pools != null) {
                    if (pools.Contains(gameObject))
                        pools.Remove(gameObject);

                    gameObject.SetActive(false);

                    Pool2Behaviour poolBehaviour = gameObject.GetComponent<Pool2Behaviour>();
                    if (!poolBehaviour.Reload) {
                        if (settings.SoundEffectsEnabled)
                            audioSource.PlayOneShot (crashClip);

                        remainingPools--;
                        UpdateCupsText();
                    }

                    if (remainingPools <= 0)
                        StartCoroutine (GameOver()); 
                }
            };

			// Each sphere entering a pool adds that pool's Bonus, found from the object the event
			// reports, to the score.
			pool2Behaviour.OnPoolSphereEnter += delegate(GameObject gameObject, Collider collider) {
                if (settings.SoundEffectsEnabled)
					audioSource.PlayOneShot(dropClip);

                score += (uint)gameObject.GetComponentInParent<Pool2Behaviour>().Bonus;
                txtScore.text = score.ToString();
            };
            
            // Fires once per pool and is the only place that spawns the next pool; it also raises
            // the level from the score.
            pool2Behaviour.OnPoolCreatePoint += delegate() {
                // Points per level step are 100 up to level 3, 150 from level 4 and 200 from level
                // 7.
                int pointsPerLevel = 100;
                if (level > 3)
                    pointsPerLevel = 150;
                if (level > 6)
                    pointsPerLevel = 200;
                
                // score / pointsPerLevel is integer division, so Mathf.Ceil receives a whole number
                // and changes nothing; the level is floor(score / pointsPerLevel) + 1. With 230 points
                // at level 4 the step is 150, so the level becomes 230 / 150 + 1 = 2 and is not
                // raised.
                int currentLevel = (int)Mathf.Ceil(score / pointsPerLevel) + 1;

                // Example: at level 3 with 300 points, 300 / 100 + 1 = 4, so the level becomes 4
                // and BlinkBonus shows x4. The step is then 150, so level 5 needs 600 points (600
                // / 150 + 1 = 5).
                if (currentLevel > level) {
                    level = currentLevel;
                    txtLevel.text = string.Format("{0} {1}", i18n.GetText("Level"), level.ToString());
                    StartCoroutine("BlinkBonus", level);
                }

                CreatePool(); 
            };
            
            pools.Add (pool);
            createdPools++;
        }
    }

    private Color GetBonusColor(int bonus) {
        // A bonus of 2, or any value outside 3–7, falls through to colorBonus2.
        switch(bonus) {
			case 3:
				return colorBonus3;
			case 4:
				return colorBonus4;
			case 5:
				return colorBonus5;
			case 6:
				return colorBonus6;
			case 7:
				return colorBonus7;
			default:
				return colorBonus2;
		}
	}
    
    private float GetLevelSpeed() {
        // Adds 0.15 per level to a base of 1, and the result is used both for new pools and when
        // resuming from pause.
        return 1.0f + (level * 0.15f);
    }
    
    private void UpdateCupsText() {
        // The singular Cup key is used only for exactly one; zero and negative counts use Cups.
        if (remainingPools == 1)
            txtCups.text = string.Format("{0} {1}", remainingPools, i18n.GetText("Cup"));
        else txtCups.text = string.Format("{0} {1}", remainingPools, i18n.GetText("Cups"));
    }

    public void Paused(bool paused) {
		// The click plays on every call, but state changes only on a real transition. Pausing
		// closes open doors, stops pool animators by setting their speed to 0 and hides the bonus
		// label; resuming applies the current level speed.
		if (!isGameOver) {
            if (settings.SoundEffectsEnabled)
                audioSource.PlayOneShot(clickClip);

            if ((paused) && (!isPaused)) {
                isPaused = true;
                Quaternion door1Rotation = door1.transform.localRotation;
                if (Mathf.RoundToInt(door1Rotation.eulerAngles.z) % 360 != 0) {
                    door1.transform.RotateAround (door1RotationPoint, Vector3.forward, -270.0f);
                    door2.transform.RotateAround (door2RotationPoint, Vector3.forward,  -90.0f);
                }

                foreach (GameObject go in pools) {
                    go.GetComponent<Animator>().speed = 0.0f;
                }

                btnPause.SetActive (false);
                pnlPaused.SetActive (true);

                txtBonus.gameObject.SetActive (false);
            } else if ((!paused) && (isPaused)) {
                isPaused = false;
                float speed = GetLevelSpeed();
                foreach (GameObject go in pools) {
                    go.GetComponent<Animator>().speed = speed;
                }

                btnPause.SetActive (true);
                pnlPaused.SetActive (false);
            }
        }
    }
    
    public void MainMenuButton() {
		// Loads build index 0, while ReloadButton below reloads build index 2.
		StartCoroutine ("LoadLevel", 0);
    }
    
    public void ReloadButton() {
        StartCoroutine ("LoadLevel", 2);
    }
}
