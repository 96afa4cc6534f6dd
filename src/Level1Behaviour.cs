/*
 * Runs the first level's session: it looks up scene objects by absolute path, sets up 30 live
 * spheres and 70 reserve spheres, builds eight inactive pools from a prefab, then counts down
 * before releasing the spheres and activating the first pool. Holding Fire1 swings the two doors
 * open, and releasing it swings them shut. Events raised by the pools drive the rest: score on
 * sphere entry, level and speed on turn completion, new pools and reserve spheres on create-point,
 * and game over when the last active pool breaks. A sphere reaching the floor leaves play, and the
 * game also ends once neither sphere list holds any.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Level1Behaviour: MonoBehaviour
{
    [SerializeField]
    private GameObject poolGameObject;

    /// <summary>
    /// These objects are found by path in InitializeGUI, so Update, the coroutines and the pool
    /// handlers can only run safely after Start has filled them.
    /// </summary>
    private GameObject door1, door2, pnlGameOver, pnlPaused, btnPause;
    private AudioSource audioSource;
    private AudioClip dropClip, crashClip, clickClip, bonusClip;
    private Text txtScore, txtLevel, txtBonus, txtRecord;
    
    private Vector3 door1RotationPoint, door2RotationPoint;
    /// <summary>
    /// There are exactly eight entries, added in InitializeGUI and never removed; CreatePool
    /// activates them in list order, and an inactive pool counts as not in play.
    /// </summary>
    private IList<Pool1Behaviour> pools = new List<Pool1Behaviour>();
    /// <summary>
    /// These are the spheres currently in play; a sphere leaves this list when it reaches the
    /// floor.
    /// </summary>
    private IList<Sphere1Behaviour> spheres;
    /// <summary>
    /// These are spheres held back until OnPoolCreatePoint moves them into play, up to five at a
    /// time.
    /// </summary>
    private IList<Sphere1Behaviour> reservedSpheres;
    private ColliderTrigger floorCollider;
    
    /// <summary>
    /// This is the index of the next pool CreatePool will activate; it also counts how many have
    /// been activated, capped at 8.
    /// </summary>
    private int createdPools = 0;
    private uint score = 0;
	/// <summary>
	/// The level starts at 1 and only ever rises, to the highest turn count of any active pool.
	/// </summary>
	private int level = 1;

    private bool isGameOver = false, isPaused = false, isStarted = false;

    private int currentRecord = 0;

    private I18NManager i18n = null;
    private SettingsManager settings = null;

    /// <summary>
    /// These bonus text colours are picked by GetBonusColor; colorBonus2 is also its fallback for
    /// any value outside 3 to 7.
    /// </summary>
    private Color colorBonus2 = new Color(1.0f, 71.0f / 255.0f, 71.0f / 255.0f);
    private Color colorBonus3 = new Color(60.0f / 255.0f, 47.0f / 255.0f, 163.0f / 255.0f);
    private Color colorBonus4 = new Color(4.0f / 255.0f, 139 / 255.0f, 11.0f / 255.0f);
    private Color colorBonus5 = new Color(146.0f / 255.0f, 73.0f / 255.0f, 210.0f / 255.0f);
    private Color colorBonus6 = new Color(1.0f, 145.0f / 255.0f, 45.0f / 255.0f);
    private Color colorBonus7 = new Color(67.0f / 255.0f, 168.0f / 255.0f, 199.0f / 255.0f);
    

	/// <summary>
	/// The order matters: InitializeScene reads the Text fields and settings that the earlier calls
	/// fill, and InitializeLanguageStrings needs i18n set first.
	/// </summary>
	void Start ()
    {
        i18n = I18NManager.Instance;
        settings = SettingsManager.Instance;

        InitializeGUI();
        InitializeResources();
        InitializeLanguageStrings();
        InitializeScene();
	}

    /// <summary>
    /// Unity runs Awake before Start; if a banner already exists it is hidden, otherwise one is
    /// requested.
    /// </summary>
    void Awake()
    {
        if (AdmobManager.Instance != null && 
            AdmobManager.Instance.BannerView != null)
        {
            AdmobManager.Instance.BannerView.Hide();
        }
        else if (AdmobManager.Instance != null)
        {
            AdmobManager.Instance.LoadBanner();
        }
    }

    void Update()
    {
        // Input is ignored until the countdown sets isStarted, and again while paused or after
        // game over.
        if (!isGameOver && !isPaused && isStarted)
        {
            // A back or menu key pauses instead of moving the doors in the same frame.
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu))
            {
                Paused(true);
            }
            else
            {
                Quaternion qDoor1 = door1.transform.localRotation;

                // Doors open only from the closed pose (z rounds to 0), so a second press while held
                // cannot rotate them past open; open is door1 at 270 and door2 at 90 degrees about
                // their hinge points.
                if (Input.GetButtonDown("Fire1") && Mathf.RoundToInt(qDoor1.eulerAngles.z) % 360 == 0)
                {
                    door1.transform.RotateAround(door1RotationPoint, Vector3.forward, 270);
                    door2.transform.RotateAround(door2RotationPoint, Vector3.forward, 90);
                }
                // On release, the doors rotate back by the same angles only if they are not
                // already closed, so a release without a matching press does nothing.
                if (Input.GetButtonUp("Fire1"))
                {
                    qDoor1 = door1.transform.localRotation;

                    if (Mathf.RoundToInt(qDoor1.eulerAngles.z) % 360 != 0)
                    {
                        door1.transform.RotateAround(door1RotationPoint, Vector3.forward, -270);
                        door2.transform.RotateAround(door2RotationPoint, Vector3.forward, -90);
                    }
                }
            }
        }
    }

    private void InitializeGUI()
    {
        door1 = transform.Find("/Platforms/Door1").gameObject;
        door2 = transform.Find("/Platforms/Door2").gameObject;

        txtScore = transform.Find("/Canvas/Score").GetComponent<Text>();
        txtLevel = transform.Find("/Canvas/Level").GetComponent<Text>();
        txtRecord = transform.Find("/Canvas/Record").GetComponent<Text>();
        txtBonus = transform.Find("/Canvas/Bonus").GetComponent<Text>();

        pnlGameOver = transform.Find("/Canvas_Front/GameOverPanel").gameObject;
        pnlPaused = transform.Find("/Canvas_Front/PausedPanel").gameObject;
        btnPause = transform.Find("/Canvas/PauseButton").gameObject;

        audioSource = transform.Find("/SoundEffects").GetComponent<AudioSource>();
        floorCollider = transform.Find("/Floor").GetComponent<ColliderTrigger>();

        spheres = new List<Sphere1Behaviour>();

        // Spheres named sphere1 to sphere30 start in play; any missing name makes gameObject throw
        // on the null result of Find.
        for (int i = 1; i <= 30; i++)
        {
            GameObject gameObject = transform.Find("/Spheres/sphere" + i.ToString()).gameObject;
            spheres.Add(gameObject.AddComponent<Sphere1Behaviour>());
        }

        reservedSpheres = new List<Sphere1Behaviour>();

        // Spheres named sphere31 to sphere100 give 70 reserve spheres.
        for (int i = 31; i <= 100; i++)
        {
            GameObject gameObject = transform.Find("/Spheres/sphere" + i.ToString()).gameObject;
            reservedSpheres.Add(gameObject.AddComponent<Sphere1Behaviour>());
        }

        // All eight pools are instantiated at the same position, hidden and with their animation
        // frozen at speed 0, so nothing moves until CreatePool activates one and gives it the
        // level speed.
        for (int i = 0; i < 8; i++)
        {
            Vector3 position = new Vector3(-2.61f, -4.81f, 0.0f);
            GameObject gameObject = (GameObject)Instantiate(poolGameObject, position, Quaternion.identity);

            gameObject.SetActive(false);
            gameObject.name = string.Format("Pool{0}", (i + 1));

            Pool1Behaviour pool = gameObject.GetComponent<Pool1Behaviour>();

            pool.Animator.speed = 0.0f;
            pool.OnPoolBroken += OnPoolBroken;
            pool.OnPoolTurnCompleted += OnPoolTurnCompleted;
            pool.OnPoolSphereEnter += OnPoolSphereEnter;
            pool.OnPoolCreatePoint += OnPoolCreatePoint;
            pools.Add(pool);
        }
    }

    private void InitializeResources()
    {
        dropClip = Resources.Load<AudioClip>("Sounds/drop");
        crashClip = Resources.Load<AudioClip>("Sounds/crash");
        clickClip = Resources.Load<AudioClip>("Sounds/click");
        bonusClip = Resources.Load<AudioClip>("Sounds/bonus");
    }

    private void InitializeLanguageStrings()
    {
        i18n.TranslateTextElement("/Canvas/RecordText", "Record");
        i18n.TranslateTextElement("/Canvas_Front/GameOverPanel/GameOverText", "GameOver");
        i18n.TranslateTextElement("/Canvas_Front/PausedPanel/PausedText", "Paused");
    }

    private void InitializeScene()
    {
        // The bonus label, both panels and the pause button start hidden; StartGame shows the
        // pause button once the countdown ends.
        txtBonus.gameObject.SetActive(false);

        pnlGameOver.SetActive(false);
        pnlPaused.SetActive(false);

        btnPause.gameObject.SetActive(false);

        currentRecord = settings.RecordLevel1;

        txtRecord.text = currentRecord.ToString();
        txtLevel.text = string.Format("{0} {1}", i18n.GetText("Level"), level.ToString());

        door1RotationPoint = new Vector3(-0.395f, -1.5f, 0.0f);
        door2RotationPoint = new Vector3(0.395f, -1.5f, 0.0f);

		// Any collider touching the floor must carry Sphere1Behaviour, since the sphere is
		// deactivated unconditionally. Reserve spheres are not in the active list, so for them
		// only the deactivation applies.
		floorCollider.TriggerEnter += delegate (GameObject gameObject, Collider other) {
            Sphere1Behaviour sphere = other.gameObject.GetComponent<Sphere1Behaviour>();

            if (spheres.Contains(sphere))
            {
                spheres.Remove(sphere);
            }

            // Both lists are checked, so the game continues while reserve spheres remain that a
            // later create-point can release.
            if (spheres.Count + reservedSpheres.Count == 0)
            {
                StartCoroutine("GameOver");
            }
            
            sphere.gameObject.SetActive(false);
        };

        // When bonus is 0, BlinkBonus does nothing and finishes at once.
        StartCoroutine("BlinkBonus", 0);
        StartCoroutine("StartGame");
    }

    /// <summary>
    /// This timed intro takes 0.5 s plus three 1 s steps before the spheres become physical. One
    /// more second later, the countdown hides and the pause button and first pool appear. isStarted
    /// is set last, so doors and pause keys stay inert throughout.
    /// </summary>
    private IEnumerator StartGame()
    {
        yield return new WaitForSeconds(0.5f);

        Text countDown = transform.Find("/Canvas/CountDown").GetComponent<Text>();
        
        yield return new WaitForSeconds(1f);

        countDown.text = "2";

        yield return new WaitForSeconds(1f);

        countDown.text = "1";

        yield return new WaitForSeconds(1f);

        countDown.text = "0";

        // This waits a frame after showing 0 before the spheres switch to non-kinematic and start
        // falling.
        yield return null;

        foreach (Sphere1Behaviour sphere in spheres)
        {
            sphere.Rigidbody.isKinematic = false;
        }

        yield return new WaitForSeconds(1f);

        countDown.gameObject.SetActive(false);

        btnPause.gameObject.SetActive(true);

        CreatePool();

        isStarted = true;
    }

    /// <summary>
    /// This freezes play by hiding every pool and active sphere and closing the doors. It compares
    /// the score with the stored record and shows the game-over panel. One second later it shows an
    /// interstitial ad if one is loaded, otherwise it requests one.
    /// </summary>
    private IEnumerator GameOver()
    {
        isGameOver = true;

        foreach (Pool1Behaviour pool in pools)
        {
            pool.gameObject.SetActive(false);
        }

        foreach (Sphere1Behaviour sphere in spheres)
        {
            sphere.gameObject.SetActive(false);
        }

        Quaternion qDoor1 = door1.transform.localRotation;

        if (Mathf.RoundToInt(qDoor1.eulerAngles.z) % 360 != 0)
        {
            door1.transform.RotateAround(door1RotationPoint, Vector3.forward, -270);
            door2.transform.RotateAround(door2RotationPoint, Vector3.forward, -90);
        }
        
        // The comparison is >=, so a score that only equals the record, including 0 against a
        // stored 0, still takes the new-record branch and saves it.
        if (score >= currentRecord)
        {
            Color greenColor = new Color(4.0f / 255.0f, 139 / 255.0f, 11.0f / 255.0f);
            currentRecord = (int)score;
            txtRecord.text = currentRecord.ToString();

            txtRecord.color = greenColor;
            txtScore.color = greenColor;

            txtRecord.gameObject.SetActive(true);

            settings.RecordLevel1 = currentRecord;
            // PlayerPrefs.Save flushes the record written through settings to storage at once.
            PlayerPrefs.Save();
        }
        else if (txtRecord.gameObject.activeInHierarchy)
        {
            Color redColor = new Color(212.0f / 255, 33.0f / 255, 33.0f / 255);

            txtRecord.color = redColor;
            txtScore.color = redColor;
        }

        pnlGameOver.SetActive(true);
        pnlPaused.SetActive(false);

        btnPause.SetActive(false);
        txtBonus.gameObject.SetActive(false);

        yield return new WaitForSeconds(1f);

        if (AdmobManager.Instance != null &&
            AdmobManager.Instance.Interstitial != null &&
            AdmobManager.Instance.Interstitial.IsLoaded())
        {
            AdmobManager.Instance.Interstitial.Show();
        }
        else if (AdmobManager.Instance != null)
        {
            AdmobManager.Instance.LoadInterstitial();
        }
    }

    /// <summary>
    /// This is public and started by name from the two button handlers. The 0.2 s wait lets the
    /// click clip start before SceneManager.LoadScene replaces the scene.
    /// </summary>
    public IEnumerator LoadLevel(int index)
    {
        if (settings.SoundEffectsEnabled)
        {
            audioSource.PlayOneShot(clickClip);
        }

        yield return new WaitForSeconds(0.2f);

        SceneManager.LoadScene(index);
    }

    /// <summary>
    /// This shows "Bonus xN" in the bonus colour for two seconds with a sound; a hide during that
    /// time is overridden only if the coroutine later runs SetActive(false) again.
    /// </summary>
    private IEnumerator BlinkBonus(int bonus)
    {
        if (bonus > 0)
        {
            if (settings.SoundEffectsEnabled)
            {
                audioSource.PlayOneShot(bonusClip);
            }

            txtBonus.text = "Bonus x" + bonus;
            txtBonus.color = GetBonusColor(bonus);
            txtBonus.gameObject.SetActive(true);

            yield return new WaitForSeconds(2f);

            txtBonus.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The broken pool is hidden first, so the scan below counts only the remaining pools; the game
    /// ends when none of the eight is active. Pools not yet created are inactive too.
    /// </summary>
    private void OnPoolBroken(Pool1Behaviour pool)
    {
        if (pools != null)
        {
            if (settings.SoundEffectsEnabled)
            {
                audioSource.PlayOneShot(crashClip);
            }

            pool.gameObject.SetActive(false);

            bool activePool = false;

            foreach (Pool1Behaviour p in pools)
            {
                if (p.gameObject.activeInHierarchy)
                {
                    activePool = true;
                    break;
                }
            }

            if (!activePool)
            {
                StartCoroutine("GameOver");
            }
        }
    }

    /// <summary>
    /// This takes the active pool with the most turns, first found on ties. If that count exceeds
    /// the level, it becomes the new level, speeds up every active pool and raises one pool's
    /// bonus. For example, at level 3 a pool reaching 4 turns sets level 4 and speed 1.2.
    /// </summary>
    private void OnPoolTurnCompleted(GameObject gameObject)
    {
        if (pools != null && pools.Count > 0)
        {
            Pool1Behaviour poolLevel = null;
            int maxTurns = int.MinValue;

            foreach (Pool1Behaviour pool in pools)
            {
                if (pool.gameObject.activeInHierarchy && pool.Turns > maxTurns)
                {
                    maxTurns = pool.Turns;
                    poolLevel = pool;
                }
            }
            
            if (maxTurns > level && poolLevel != null)
            {
                level = maxTurns;
                txtLevel.text = string.Format("{0} {1}", i18n.GetText("Level"), level.ToString());

                float speed = GetLevelSpeed();

                // Speed strictly grows with level, so this check against the leading pool's
                // animator mainly skips a pass when its speed is already current.
                if (speed != poolLevel.Animator.speed)
                {
                    foreach (Pool1Behaviour pool in pools)
                    {
                        if (pool.gameObject.activeInHierarchy)
                        {
                            pool.Animator.speed = speed;
                        }
                    }
                }
                
                UpdatePoolBonus();
            }
        }
    }

    private void OnPoolSphereEnter(GameObject gameObject, Sphere1Behaviour sphere)
    {
        if (settings.SoundEffectsEnabled)
        {
            audioSource.PlayOneShot(dropClip);
        }
        
        // Each sphere adds its own Bonus to the score, so higher-bonus pools are worth more per
        // sphere.
        score = score + (uint)sphere.Bonus;
        txtScore.text = score.ToString();
    }
    
    /// <summary>
    /// Each create-point activates the next pool, if fewer than eight exist, and releases up to
    /// five reserve spheres from the front of the list. The 70 reserve spheres therefore run out
    /// after 14 such events.
    /// </summary>
    private void OnPoolCreatePoint()
    {
        CreatePool();

        for (int i = 0; i < 5; i++)
        {
            if (reservedSpheres.Count > 0)
            {
                Sphere1Behaviour sphere = reservedSpheres[0];

                sphere.Rigidbody.isKinematic = false;
                spheres.Add(sphere);
                reservedSpheres.Remove(sphere);
            }
            else
            {
                break;
            }
        }
    }

    private void CreatePool()
    {
        // No pool is created after game over, or once all eight have been activated.
        if (createdPools < 8 && !isGameOver)
        {
            Pool1Behaviour pool = pools[createdPools];

            pool.Animator.speed = GetLevelSpeed();
            pool.gameObject.SetActive(true);

            createdPools++;
        }
    }

    /// <summary>
    /// This finds the lowest Bonus among active pools, picks one of the pools tied at that value at
    /// random, and raises it by one, up to a cap of 7. Higher levels also set a minimum: above 4 at
    /// least 3, above 7 at least 4, and so on up to 7 above 16. For example, at level 8 a pool at
    /// bonus 1 becomes 2, then 3, then 4.
    /// </summary>
    private void UpdatePoolBonus()
    {
        if (this.pools != null && pools.Count > 0)
        {
            Pool1Behaviour pool = null;

            foreach (Pool1Behaviour p in pools)
            {
                if (p.gameObject.activeInHierarchy)
                {
                    if (pool == null || p.Bonus < pool.Bonus)
                    {
                        pool = p;
                    }
                }
            }

            if (pool != null)
            {
                List<Pool1Behaviour> lowestPools = new List<Pool1Behaviour>();

                foreach (Pool1Behaviour p in this.pools)
                {
                    if (p.gameObject.activeInHierarchy && p.Bonus == pool.Bonus)
                    {
                        lowestPools.Add(p);
                    }
                }

                // Random.Range with int arguments excludes the upper bound, so the index always
                // falls inside lowestPools, which holds at least the chosen pool.
                int index = UnityEngine.Random.Range(0, lowestPools.Count);
                pool = lowestPools[index];
            }
            
            if (pool != null && pool.Bonus < 7)
            {
                int newBonus = pool.Bonus + 1;

                if (level > 4)
                {
                    newBonus = Math.Max(newBonus, 3);
                }

                if (level > 7)
                {
                    newBonus = Math.Max(newBonus, 4);
                }

                if (level > 10)
                {
                    newBonus = Math.Max(newBonus, 5);
                }

                if (level > 13)
                {
                    newBonus = Math.Max(newBonus, 6);
                }

                if (level > 16)
                {
                    newBonus = Math.Max(newBonus, 7);
                }

                pool.Bonus = newBonus;

                StartCoroutine("BlinkBonus", pool.Bonus);
            }
        }
    }

    private Color GetBonusColor(int bonus)
    {
        switch (bonus)
        {
            case 3: return colorBonus3;
            case 4: return colorBonus4;
            case 5: return colorBonus5;
            case 6: return colorBonus6;
            case 7: return colorBonus7;
        }

        return colorBonus2;
    }

    /// <summary>
    /// Speed grows linearly with level: level 1 gives 1.05, level 10 gives 1.5 and level 20 gives
    /// 2.0.
    /// </summary>
    private float GetLevelSpeed()
    {
        return 1 + (level * 0.05f);
    }

    /// <summary>
    /// This is public so the pause button can call it with true and the resume control with false.
    /// The click plays on every call before game over, even when the state does not change.
    /// </summary>
    public void Paused(bool paused)
    {
        if (!isGameOver)
        {
            if (settings.SoundEffectsEnabled)
            {
                audioSource.PlayOneShot(clickClip);
            }

            if (paused && !isPaused)
            {
                isPaused = true;

                Quaternion qDoor1 = door1.transform.localRotation;
                // The doors are closed on pause so they are not left open while frozen, since
                // Update ignores input then.
                if (Mathf.RoundToInt(qDoor1.eulerAngles.z) % 360 != 0)
                {
                    door1.transform.RotateAround(door1RotationPoint, Vector3.forward, -270);
                    door2.transform.RotateAround(door2RotationPoint, Vector3.forward, -90);
                }

                // Every pool's animator stops, including pools not yet created; on resume all of
                // them get the level speed, and CreatePool sets it again on activation anyway.
                foreach (Pool1Behaviour pool in pools)
                {
                    pool.gameObject.GetComponent<Animator>().speed = 0;
                }

                btnPause.SetActive(false);
                pnlPaused.SetActive(true);
                txtBonus.gameObject.SetActive(false);
            }
            else if (!paused && isPaused)
            {
                float speed = GetLevelSpeed();

                foreach (Pool1Behaviour pool in pools)
                {
                    pool.gameObject.GetComponent<Animator>().speed = speed;
                }

                btnPause.SetActive(true);
                pnlPaused.SetActive(false);

                isPaused = false;
            }
        }
    }

    /// <summary>
    /// This returns to the scene at build index 0; ReloadButton below reloads index 1, assumed to
    /// be this level.
    /// </summary>
    public void MainMenuButton()
    {
        StartCoroutine("LoadLevel", 0);
    }

    public void ReloadButton()
    {
        StartCoroutine("LoadLevel", 1);
    }
}
