using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// This class handles the Main Menu.
/// </summary>
public class MenuHandlerMainMenu : MonoBehaviour
{
    // Static singleton property
    private static MenuHandlerMainMenu _Instance;
    
    // GameObjects
    public Text coinsLabel;                              //The coins counter.

    public GameObject backgroundMenu;                    //The background menu that will be showing in all scenes.
    public GameObject entranceMenu;                      //The menu that appears when the player first enters the game and presses the start button.
    public GameObject optionsMenu;                       //The options menu (info, credits, graphics, sound, etc).
    public GameObject graphicsMenu;                      //The graphics menu.
    public GameObject gameTypeMenu;                      //The game types menu (Arcade and Race Mode).
	public GameObject selectVehicleMenu;                 //The menu for selecting a vehicle.
	public GameObject showroom;                          //The showroom with the cars to buy.
	public GameObject freeRideStagesMenu;                //The Free Ride levels menu.
	public GameObject parkingStagesMenu;                 //The Parking Levels menu.
    public GameObject getCoinsMenu;                      //The menu where there's an opportunity to earn more coins.
	public GameObject loadingMenu;                       //The loading screen.
    public GameObject achievementsMenu;
    public GameObject logoTitle;                         //The logo title.

	// Options
    public bool optionsMenuOn;														//A bool that indicates if the options menu is on or not.
    public bool graphicsMenuOn;														//A bool that indicates if the graphics menu is on or not.
    public bool showroomMenuOn;														//A bool that indicates if the showroom is on or not.
    public bool soundsOn;															//A bool that indicates if the sounds are enabled or not.
	public Image soundSprite;														//The image of the button to turn on/off the sounds.
	public Sprite soundsONSprite;													//The image of the button to turn on the sounds.
	public Sprite soundsOFFSprite;													//The image of the button to turn off the sounds.
	public AudioSource musicSource;													//The source of the soundtrack.

	/// <summary>
	/// Static singleton property.
	/// </summary>
	public static MenuHandlerMainMenu Instance {
        get {
            // The instance is looked up on first use and cached; this stays null when no active
            // MenuHandlerMainMenu exists in the scene.
            if (_Instance == null) { _Instance = FindObjectOfType(typeof(MenuHandlerMainMenu)) as MenuHandlerMainMenu; }
            return _Instance;
        }
    }

	/// <summary>
	/// Property that gets the value of the player coins from the PlayerPrefs.
	/// </summary>
	public int playerCoins {
        get { 
			// PlayerPrefs is read on every access, so a reward written anywhere shows up on the
			// next read.
			return PlayerPrefs.GetInt ("PlayerCoins"); 
		}
    }

	/// <summary>
	/// Method that sets the time scale = 1, the target frame rate = 60 and checks if the player has coins or if the sound is on/off.
	/// </summary>
	void Start () 
	{
		// Time.timeScale carries across scene loads, so a paused gameplay scene could leave it at
		// 0. That would also stall the WaitForSeconds in startSceneDelayed.
		Time.timeScale = 1;
        Application.targetFrameRate = 60;
        // Both keys are written when missing, so later reads and toggles always find a stored
        // value.
        if (!PlayerPrefs.HasKey("PlayerCoins"))
        {
            PlayerPrefs.SetInt("PlayerCoins", 0);
        }
        if (!PlayerPrefs.HasKey("PlayerVolume"))
        {
            // Because 1 is stored here, the first EnableSound call in a fresh install turns sound
            // off.
            PlayerPrefs.SetInt("PlayerVolume", 1);
            soundsOn = true;
        }
        else
        {
            if(PlayerPrefs.GetInt("PlayerVolume") == 0)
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
	/// Method that updates the in-game GUI constantly.
	/// </summary>
	void Update () 
	{
		DisplayingGUI ();
	}

	/// <summary>
	/// Method that enables the menu that is passed as a parameter and disables all the others.
	/// </summary>
	public void EnableMenu (GameObject activeMenu) 
	{
        // Every listed menu is hidden before the chosen one is shown, so only one of them stays
        // visible. The background, showroom and logo are not touched. A null argument throws after
        // the others are already hidden.
        entranceMenu.SetActive(false);
        optionsMenu.SetActive(false);
		graphicsMenu.SetActive(false);
        gameTypeMenu.SetActive(false);
		selectVehicleMenu.SetActive(false);
		freeRideStagesMenu.SetActive(false);
        parkingStagesMenu.SetActive(false);
		getCoinsMenu.SetActive(false);
		loadingMenu.SetActive(false);
        achievementsMenu.SetActive(false);
        activeMenu.SetActive(true);
    }

	/// <summary>
	/// Method that shows or hides the options menu.
	/// </summary>
	public void OptionsMenu ()
    {
        // The options and graphics panels never stay open together. Opening one closes the other
        // and clears its flag, so the next toggle still matches what is on screen; the logo that the
        // graphics panel hid comes back.
        if (!optionsMenuOn)
        {
            optionsMenu.SetActive(true);
            optionsMenuOn = true;
            graphicsMenu.SetActive(false);
            graphicsMenuOn = false;
            logoTitle.SetActive(true);
        }
        else
        {
            optionsMenu.SetActive(false);
            optionsMenuOn = false;
        }

    }

	/// <summary>
	/// Method that shows or hides the graphics menu.
	/// </summary>
	public void GraphicsMenu ()
	{
        if (!graphicsMenuOn)
        {
            // The logo is hidden while the graphics panel is open and comes back when it closes.
            logoTitle.SetActive(false);
            graphicsMenu.SetActive(true);
            graphicsMenuOn = true;
            optionsMenu.SetActive(false);
            optionsMenuOn = false;
        }
        else
        {
            logoTitle.SetActive(true);
            graphicsMenu.SetActive(false);
            graphicsMenuOn = false;
        }

    }

	/// <summary>
	/// Method that enables or disables sound in the game (music and other sound FX).
	/// </summary>
	public void EnableSound ()
	{
        if(PlayerPrefs.GetInt("PlayerVolume") == 0)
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
	/// Method that enables the background of the main menu.
	/// </summary>
	public void EnableBackground ()
    {
        backgroundMenu.SetActive(true);
    }

	/// <summary>
	/// Method that disables the background of the main menu.
	/// </summary>
	public void DisableBackground ()
    {
        backgroundMenu.SetActive(false);
    }

	/// <summary>
	/// Method that enables the showroom.
	/// </summary>
	public void ShowroomMenu () {
		if (!showroomMenuOn) {
			showroom.SetActive (true);
			showroomMenuOn = true;
			// The car is spawned each time the showroom opens, never when it closes.
			Showroom.Instance.SpawnCar ();

		} else {
			showroom.SetActive (false);
			showroomMenuOn = false;
		}		
	}

	/// <summary>
	/// Method that selects a car depending on its index in the vehicles list.
	/// </summary>
	public void SelectCar (int carIndex) {	
		PlayerPrefs.SetInt ("CarIndex", carIndex);
	}


	/// <summary>
	/// Method that selects a scene depending on its name.
	/// </summary>
	public void SelectScene (string selectedLevelName) 
	{	
		// The same string is stored under two keys. StartScene reads only "SceneIndex" and loads
		// the scene by that name.
		PlayerPrefs.SetString ("SceneIndex", selectedLevelName);
		SetLevelStringName (selectedLevelName);
	}

	/// <summary>
	/// Method that sets a string value of the PlayerPref called "SelectedLevelGameObjectName" to the given level name.
	/// </summary>
	public void SetLevelStringName(string name)
	{
		PlayerPrefs.SetString ("SelectedLevelGameObjectName", name);
	}

	/// <summary>
	/// Method that starts a scene.
	/// </summary>
	public void StartScene () 
	{	
		string scene = PlayerPrefs.GetString ("SceneIndex");		
		StartCoroutine (startSceneDelayed (scene));
	}

	/// <summary>
	/// Coroutine that waits for 1 second to start the scene.
	/// </summary>
	IEnumerator startSceneDelayed (string selectedLevelName) 
	{
		// WaitForSeconds counts scaled time, so this delay holds only while Time.timeScale is
		// above 0.
		yield return new WaitForSeconds (1f);
		Application.LoadLevel (selectedLevelName);
	}

	/// <summary>
	/// Method that updates the coins label.
	/// </summary>
	public void DisplayingGUI()
	{
		// This runs every frame; the label is written only when the text differs, for example
		// "250" after a reward of 1500 on top of 100 coins should read "1600".
		if (coinsLabel.text != playerCoins.ToString ()) {
			coinsLabel.text = playerCoins.ToString ();
		}		
	}

	/// <summary>
	/// Method that sets the quality level of the game to low (0).
	/// </summary>
	public void LowGraphics () {
		// Quality levels are indices into the project's Quality settings list, counted from 0.
		QualitySettings.SetQualityLevel (0);
	}

	/// <summary>
	/// Method that sets the quality level of the game to medium (3).
	/// </summary>
	public void MedGraphics () {
		QualitySettings.SetQualityLevel (3);
	}

	/// <summary>
	/// Method that sets the quality level of the game to high (5).
	/// </summary>
	public void HighGraphics () {
		QualitySettings.SetQualityLevel (5);
	}

    /// <summary>
    /// Method that gives the player 1500 coins if the transaction was successful.
    /// </summary>
    public void EarnVirtualItem(bool successful)
    {
        if (successful)
        {
            // For example, 200 coins become 1700. The int sum wraps around once it passes
            // int.MaxValue.
            PlayerPrefs.SetInt("PlayerCoins", playerCoins + 1500);
        }
    }

	/// <summary>
	/// Method that closes the game.
	/// </summary>
	public void Exit () {
		// Application.Quit has no effect inside the editor.
		Application.Quit ();
	}
}
