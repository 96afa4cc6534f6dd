/*
 * Drives the main menu by finding its UI objects, loading the click sound and toggle icons,
 * applying the stored music, sound-effect and language settings, and translating the labels.
 * Buttons call the public methods, which play a click when effects are on and then change
 * settings, switch language, or start a coroutine that waits briefly before loading a scene or
 * quitting. Music and sound-effect state live in local flags that are copied into SettingsManager
 * and saved through PlayerPrefs on every change.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class MainMenuBehaviour : MonoBehaviour {
    private AudioSource backgroundMusic;
    private AudioSource audioSource;
    private AudioClip clickClip;
    /// <summary>
    /// Local copies of the settings flags; the Switch methods flip these, and the Changed methods
    /// push them back into settings.
    /// </summary>
    private bool musicIsOn;
    private bool soundEffectsIsOn;
    private Sprite musicOn;
    private Sprite musicOff;
    private Sprite soundOn;
    private Sprite soundOff;
    private Image btnMusic;
    private Image btnSoundEffects;
    private GameObject englishSelectedBackground;
	private GameObject spanishSelectedBackground;
	private GameObject frenchSelectedBackground;
    private GameObject exitPanel;
    private GameObject loadingPanel;
    private I18NManager i18n;
    private SettingsManager settings;
    
	// Use this for initialization
	void Start () {
        // InitializeScene assigns i18n and settings, so InitializeLanguageStrings must come after
        // it; InitializeGUI runs first because the others use the objects it finds.
        InitializeGUI();
        InitializeResources();
        InitializeScene();
		InitializeLanguageStrings();
	}
    
    void Awake() {
        // Shows the banner when it already exists, or asks AdmobManager to load one.
        if ((AdmobManager.Instance != null) && (AdmobManager.Instance.BannerView != null))
            AdmobManager.Instance.BannerView.Show();
        else if (AdmobManager.Instance != null)
            AdmobManager.Instance.LoadBanner();
    }
	
	// Update is called once per frame
	void Update () {
        // Escape toggles the exit panel open and closed.
        if (Input.GetKeyDown (KeyCode.Escape)) {
            if (exitPanel.activeInHierarchy)
                exitPanel.SetActive (false);
            else exitPanel.SetActive (true);
        }
	}
    
    private void InitializeGUI() {
        exitPanel = transform.Find ("/FrontCanvas/ExitPanel").gameObject;
        loadingPanel = transform.Find ("/FrontCanvas/LoadingPanel").gameObject;
        englishSelectedBackground = transform.Find("/Canvas/LanguageButton/English/SelectedBackground").gameObject;
        spanishSelectedBackground = transform.Find("/Canvas/LanguageButton/Spanish/SelectedBackground").gameObject;
		frenchSelectedBackground = transform.Find("/Canvas/LanguageButton/French/SelectedBackground").gameObject;
        backgroundMusic = transform.Find ("/MusicAudio").gameObject.GetComponent<AudioSource>();
        audioSource = transform.Find ("/SoundEffects").GetComponent<AudioSource>();
        btnMusic = transform.Find ("/Canvas/OptionsButton/MusicButton").gameObject.GetComponent<Image>();
        btnSoundEffects = transform.Find ("/Canvas/OptionsButton/SoundButton").gameObject.GetComponent<Image>();
        
        // Both panels start hidden.
        HideAllPanels();
    }
    
    private void InitializeResources () {
        clickClip = Resources.Load<AudioClip>("Sounds/click");
        musicOn = Resources.Load<Sprite>("Sprites/icon_music_on");
        musicOff = Resources.Load<Sprite>("Sprites/icon_music_off");
        soundOn = Resources.Load<Sprite>("Sprites/icon_sound_on");
        soundOff = Resources.Load<Sprite>("Sprites/icon_sound_off");
    }
    
    private void InitializeScene() {
        i18n = I18NManager.Instance;
        settings = SettingsManager.Instance;
        // One highlight shows when the current language is English, Spanish or French; any other
        // language leaves all three hidden.
        englishSelectedBackground.SetActive(i18n.CurrentLanguage == SystemLanguage.English);
        spanishSelectedBackground.SetActive(i18n.CurrentLanguage == SystemLanguage.Spanish);
		frenchSelectedBackground.SetActive(i18n.CurrentLanguage == SystemLanguage.French);
        musicIsOn = settings.MusicEnabled;
        soundEffectsIsOn = settings.SoundEffectsEnabled;
        // Running the Changed methods at start sets the icons and playback to match the stored
        // settings and saves them back.
        MusicChanged();
        SoundEffectsChanged();
    }
    
    private void InitializeLanguageStrings() {
        i18n.TranslateTextElement ("/Canvas/TitleText", "GameTitle");
        i18n.TranslateTextElement ("/Canvas/LanguageButton/English/Text", "English");
        i18n.TranslateTextElement ("/Canvas/LanguageButton/Spanish/Text", "Spanish");
		i18n.TranslateTextElement ("/Canvas/LanguageButton/French/Text", "French");
        // Both panels share the same relative paths, so the panel passed as the last argument is
        // what tells these calls apart.
        i18n.TranslateTextElement ("Table/Header/Text", "ExitGameTitle", exitPanel);
        i18n.TranslateTextElement ("Table/Content/Text", "ExitGameText", exitPanel);
        i18n.TranslateTextElement ("Table/Footer/btn_yes/Text", "YesButton", exitPanel);
        i18n.TranslateTextElement ("Table/Footer/btn_no/Text", "NoButton", exitPanel);
        i18n.TranslateTextElement ("Table/Header/Text", "LoadingTitle", loadingPanel);
        i18n.TranslateTextElement ("Table/Content/Text", "LoadingText", loadingPanel);
    }
    
    public IEnumerator LoadLevel(int index) {
        // The loading panel appears before the 0.2-second wait, which gives the click time to
        // play.
        loadingPanel.SetActive (true);
        
        if (settings.SoundEffectsEnabled)
            audioSource.PlayOneShot(clickClip);
        
        yield return new WaitForSeconds (0.2f);
        SceneManager.LoadScene (index);
    }
    
    public IEnumerator ExitGame() {
        if (settings.SoundEffectsEnabled)
            audioSource.PlayOneShot(clickClip);
        
        yield return new WaitForSeconds (0.2f);
        Application.Quit ();
    }
    
    private void MusicChanged() {
        // Playback is started or stopped only when it is not already in the wanted state, so
        // repeated calls don't restart the track.
        if (musicIsOn) {
            btnMusic.sprite = musicOn;
            settings.MusicEnabled = true;
            if (!backgroundMusic.isPlaying)
                backgroundMusic.Play();
        } else {
            btnMusic.sprite = musicOff;
            settings.MusicEnabled = false;
            if (backgroundMusic.isPlaying)
                backgroundMusic.Stop();
        }
        
        PlayerPrefs.Save();
    }
    
    private void SoundEffectsChanged() {
        if (soundEffectsIsOn) {
            btnSoundEffects.sprite = soundOn;
            settings.SoundEffectsEnabled = true;
        } else {
            btnSoundEffects.sprite = soundOff;
            settings.SoundEffectsEnabled = false;
        }

        PlayerPrefs.Save();
    }
    
    private void HideAllPanels() {
        exitPanel.SetActive(false);
        loadingPanel.SetActive(false);
    }
    
    public void SelectLanguage(int lang) {
        englishSelectedBackground.SetActive(false);
        spanishSelectedBackground.SetActive(false);
		frenchSelectedBackground.SetActive(false);
        // 1 selects Spanish, 2 selects French and any other value selects English. The labels are
        // then retranslated at once, so the menu switches without a reload.
        switch (lang)
        {
            case 1:
                i18n.CurrentLanguage = SystemLanguage.Spanish;
                spanishSelectedBackground.SetActive(true);
                break;
			case 2:
				i18n.CurrentLanguage = SystemLanguage.French;
				frenchSelectedBackground.SetActive(true);
				break;
            default:
                i18n.CurrentLanguage = SystemLanguage.English;
                englishSelectedBackground.SetActive(true);
                break;
        }
        InitializeLanguageStrings();
    }
    
    public void NewGameButton(int index) {
		StartCoroutine ("LoadLevel", index);
    }
    
    public void ExitButton() {
        if (settings.SoundEffectsEnabled)
            audioSource.PlayOneShot(clickClip);
            
        exitPanel.SetActive(true);
    }
    
    public void AcceptExit() {
		StartCoroutine ("ExitGame");
    }
    
    public void SwitchMusic() {
        // The click depends on the sound-effects setting, not on the music state being toggled.
        if (settings.SoundEffectsEnabled)
            audioSource.PlayOneShot(clickClip);
            
        musicIsOn = !musicIsOn;
        MusicChanged();
    }
    
    public void SwitchSoundEffects() {
        // Reads the local flag rather than settings and clicks only when effects are currently
        // off, so turning them on is heard and turning them off is silent.
        if (!soundEffectsIsOn)
            audioSource.PlayOneShot(clickClip);
            
        soundEffectsIsOn = !soundEffectsIsOn;
        SoundEffectsChanged();
    }
    
    public void CloseExitPanel() {
        if (settings.SoundEffectsEnabled)
            audioSource.PlayOneShot(clickClip);
            
        exitPanel.SetActive(false);
    }
}
