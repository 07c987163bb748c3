using UnityEngine;
using UnityEngine.UI;
using ALRORIOTools;
using GameBase;

/// <summary>
/// This class handles the Gameplay menu.
/// </summary>
public class MenuHandlerGameplay : MonoBehaviour
{
    // Static singleton property
    private static MenuHandlerGameplay _Instance;

	// GameObjects
	public Slider totalEnergyBar;                //The total amount of energy of the drivable vehicle.
	public Slider totalHPBar;                    //The total amount of health points of the drivable vehicle.
	public Text totalPointsLabel;                //A text with the score value of the drivable vehicle.
	public Animator overSpeedBar;                //An animator used to give the speed bar a red tint when the vehicle is in overspeed.
    public Text coinsNumberLabel;                //The coins counter.
    public Text ringsNumberLabel;                //The checkpoints counter.
    public GameObject gameplayCanvas;            //The canvas with all the Gameplay GUI elements.
    public GameObject gameoverCanvas;            //The gameover menu.
    public GameObject gamewinCanvas;             //The gamewin menu.
    public GameObject loadingCanvas;             //The loading screen canvas.

	// Sound FX Clips
	public AudioClip batterySFX;                 //The sound of getting a battery that will recharge the drivable vehicle's energy.
	public AudioClip coinsSFX;                   //The sound of getting a coin.
	public AudioClip lowBatterySFX;              //The sound that alerts the player that his drivable vehicle's energy is close to zero.

    // Options Menu
    public GameObject optionsMenu;
    public Image soundSprite;
    public Sprite soundsONSprite;
    public Sprite soundsOFFSprite;
    public bool optionsMenuOn;
    public bool soundsOn;

	/// <summary>
	/// Singleton instance property.
	/// </summary>
	public static MenuHandlerGameplay Instance {
        get {
            // The instance is looked up on first use and cached; this stays null when no active
            // MenuHandlerGameplay exists in the scene.
            if (_Instance == null) { _Instance = FindObjectOfType(typeof(MenuHandlerGameplay)) as MenuHandlerGameplay; }
            return _Instance;
        }
    }

	/// <summary>
	/// Method that sets the Time.timeScale and checks if the game has sound or not.
	/// </summary>
	void Start ()
    {
        // Without a "GameManagers" object in the scene, the game runs at normal speed instead of
        // the manager's global time scale.
        if(GameObject.Find ("GameManagers") != null) 
		{
			Time.timeScale = GameManager.I.globalTimeScale;
		}
		else 
		{
			Time.timeScale = 1f;
		}
        // With no stored volume key, only the flag is set; the listener volume and the button
        // sprite keep their scene values.
        if (!PlayerPrefs.HasKey("PlayerVolume"))
        {
            soundsOn = true;
        }
        else
        {
            if (PlayerPrefs.GetInt("PlayerVolume") == 0)
            {
                AudioListener.volume = 0;
                soundSprite.sprite = soundsOFFSprite;
                soundsOn = false;
            }
            else
            {
                AudioListener.volume = 1;
                soundSprite.sprite = soundsONSprite;
                soundsOn = true;
            }
        }
	}

	/// <summary>
	/// Method that sets the menu that is going to be used in the given moment.
	/// </summary>
	public void EnableMenu (GameObject activeMenu) 
	{
        // A null menu only hides the options menu and leaves the loading canvas as it is.
        if (activeMenu == null)
        {
            optionsMenu.SetActive(false);
            return;
        }

        optionsMenu.SetActive(false);
        
        loadingCanvas.SetActive(false);

        activeMenu.SetActive(true);
    }

	/// <summary>
	/// Method that disables the menu that is passed as a parameter.
	/// </summary>
	public void DisableMenu(GameObject activeMenu) 
	{
        activeMenu.SetActive(false);
    }

	/// <summary>
	/// Method that freezes the game (disabling all sounds and putting Time.timeScale = 0).
	/// </summary>
	public void FreezeGame () 
	{
        AudioSource[] allAudioSources = GameObject.FindObjectsOfType<AudioSource> ();
		// Time.timeScale does not pause audio, so sources are switched off by hand. Sources
		// carrying a Soundtracks component stay enabled, so the music keeps going.
		Time.timeScale = 0;
        foreach (AudioSource audioSource in allAudioSources) 
		{
            if (audioSource.GetComponent<Soundtracks>() == null)
            {
                audioSource.enabled = false;
            }
        }
    }

	/// <summary>
	/// Method that shows the options menu or not depending on the state (which can be ON and OFF).
	/// </summary>
	public void OptionsMenu ()
    {
        
        // Sources are gathered once, before the toggle, so opening and closing act on the same
        // kind of set.
        AudioSource[] allAudioSources = GameObject.FindObjectsOfType<AudioSource>();
        if (!optionsMenuOn)
        {
            EnableMenu(optionsMenu);
            Time.timeScale = 0;
            optionsMenuOn = true;
            foreach (AudioSource audioSource in allAudioSources)
            {
                if (audioSource.GetComponent<Soundtracks>() == null)
                {
                    audioSource.enabled = false;
                }
            }
        }
        else
        {
            EnableMenu(null);
            // Closing restores the same time scale that Start chose, so unpausing returns to the
            // level's speed.
            if (GameObject.Find("GameManagers") != null)
            {
                Time.timeScale = GameManager.I.globalTimeScale;
            }
            else
            {
                Time.timeScale = 1f;
            }
            optionsMenu.SetActive(false);
            optionsMenuOn = false;
            foreach (AudioSource audioSource in allAudioSources)
            {
                if (audioSource.GetComponent<Soundtracks>() == null)
                {
                    audioSource.enabled = true;
                }
            }
        }
    }

	/// <summary>
	/// Method that enables or disables sound in the scene (the music and all the sounds linked to it).
	/// </summary>
	public void EnableSound ()
    {
        // A missing key reads as 1, as Start treats it as sound on, so the first toggle mutes.
        if (PlayerPrefs.GetInt("PlayerVolume", 1) == 0)
        {
            PlayerPrefs.SetInt("PlayerVolume", 1);
            AudioListener.volume = 1;
            soundSprite.sprite = soundsONSprite;
            soundsOn = true;
        }
        else
        {
            PlayerPrefs.SetInt("PlayerVolume", 0);
            AudioListener.volume = 0;
            soundSprite.sprite = soundsOFFSprite;
            soundsOn = false;
        }
    }

	/// <summary>
	/// Method that resets the drivable vehicle's position and rotation to its original position and rotation.
	/// </summary>
	public void ResetCar () 
	{
		// This needs a SceneVehicleSpawner and an object tagged "Player" in the scene; without
		// either, it throws.
		SceneVehicleSpawner spawner = GameObject.FindObjectOfType<SceneVehicleSpawner> ();
		GameObject.FindGameObjectWithTag("Player").transform.position = spawner.transform.position;
		GameObject.FindGameObjectWithTag("Player").transform.rotation = spawner.transform.rotation;
    }

	/// <summary>
	/// Method that restarts the current scene.
	/// </summary>
	public void RestartScene () 
	{
        // This reloads the current scene by its build index, so all scene state starts over.
        Application.LoadLevel(Application.loadedLevel);
    }

	/// <summary>
	/// Method that loads the main menu scene.
	/// </summary>
	public void MainMenu () 
	{
        // Build index 0 must be the main menu scene.
        Application.LoadLevel(0);
    }
}
