using UnityEngine;
using UnityEngine.UI;
using GameBase;

/// <summary>
/// The build settings of the start: the main menu at index 0, then the parking levels, each built as
/// its scene file would be, with the objects and inspector values that the scripts read.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The names must match those passed to Application.LoadLevel, and the order sets the indices,
    /// so "Level Map2" loads as level 2.
    /// </summary>
    public static void Register(string promoURL)
    {
        Host.AddScene("Main Menu", () => MainMenu(promoURL));
        Host.AddScene("Level Map1", Level);
        Host.AddScene("Level Map2", Level);
    }

    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.parent = parent?.transform;
        gameObject.SetActive(active);
        return gameObject;
    }

    static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component, new()
    {
        return Make(name, parent, active).AddComponent<T>();
    }

    /// <summary>
    /// A blank 64x64 sprite; the screen printout and the tests tell these sprites apart only by
    /// name, e.g. "SoundON".
    /// </summary>
    static Sprite Art(string name)
    {
        Sprite sprite = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    static void MainMenu(string promoURL)
    {
        MenuHandlerMainMenu menu = Add<MenuHandlerMainMenu>("MenuHandler");
        menu.coinsLabel = Add<Text>("CoinsLabel");
        menu.backgroundMenu = Make("Background");
        menu.entranceMenu = Make("EntranceMenu");
        // Only the entrance menu, the background and the logo start active; the other menus stay
        // hidden until the handler enables them.
        menu.optionsMenu = Make("OptionsMenu", null, false);
        menu.graphicsMenu = Make("GraphicsMenu", null, false);
        menu.gameTypeMenu = Make("GameTypeMenu", null, false);
        menu.selectVehicleMenu = Make("SelectVehicleMenu", null, false);
        menu.freeRideStagesMenu = Make("FreeRideStagesMenu", null, false);
        menu.parkingStagesMenu = Make("ParkingStagesMenu", null, false);
        menu.getCoinsMenu = Make("GetCoinsMenu", null, false);
        menu.loadingMenu = Make("LoadingMenu", null, false);
        menu.achievementsMenu = Make("AchievementsMenu", null, false);
        menu.logoTitle = Make("Logo");
        menu.soundSprite = Add<Image>("SoundButton");
        menu.soundsONSprite = Art("SoundON");
        menu.soundsOFFSprite = Art("SoundOFF");
        menu.musicSource = Add<AudioSource>("Music");
        menu.musicSource.gameObject.AddComponent<Soundtracks>();

        // The showroom holds the cars and the colour picker that paints them.
        menu.showroom = Make("Showroom", null, false);
        // The array order is the CarIndex that Showroom.SpawnCar reads: 0 for Car1, which starts
        // active, and 1 for Car2. The showroom starts inactive, so it and the picker under it are
        // found only once it is shown.
        menu.showroom.AddComponent<Showroom>().cars = new[] { Car("Car1", menu.showroom, true), Car("Car2", menu.showroom, false) };
        HSVPicker picker = Add<HSVPicker>("ColorPicker", menu.showroom);
        picker.sliderR = Add<Slider>("SliderR", picker.gameObject);
        picker.sliderG = Add<Slider>("SliderG", picker.gameObject);
        picker.sliderB = Add<Slider>("SliderB", picker.gameObject);
        picker.gameObject.AddComponent<PickerHelper>();

        // LevelHowTO sits under the inactive parking-stages menu, so it is found only while that
        // menu is shown.
        LevelHowTO levelHowTo = Add<LevelHowTO>("LevelHowTo", menu.parkingStagesMenu);
        levelHowTo.howTo = Add<Text>("HowToText", levelHowTo.gameObject).gameObject;
        // Star times in seconds for one, two and three stars; the map object's name is what gets
        // stored as the level's thumbnail name, e.g. "Map1".
        Map("Map1", menu.parkingStagesMenu, 60, 45, 30);
        Map("Map2", menu.parkingStagesMenu, 90, 70, 50);

        AdManager ads = Add<AdManager>("AdManager");
        ads.bannerEnabled = true;
        // Non-empty unit ids, because the AdMob stub fails any load whose Android id is empty.
        ads.androidBannerUnitId = ads.iosBannerUnitId = "banner-unit";
        ads.androidInterstitialUnitId = ads.iosInterstitialUnitId = "interstitial-unit";

        JSON_CrossPromo promo = Add<JSON_CrossPromo>("CrossPromo");
        // The Image receives the downloaded banner, and appID 7 is the id that the postback
        // reports.
        promo.gameObject.AddComponent<Image>();
        promo.apiURL = promoURL;
        promo.apiKey = "parking-key";
        promo.appID = 7;
    }

    static GameObject Car(string name, GameObject showroom, bool active)
    {
        GameObject body = Make(name, showroom, active);
        body.tag = "Chasis";
        // Two materials: the tests show the picker paints index 1 and leaves index 0 at its
        // default colour.
        body.AddComponent<MeshRenderer>().materials = new[] { new Material(), new Material() };
        return body;
    }

    static void Map(string name, GameObject parkingStagesMenu, float one, float two, float three)
    {
        StarsManager stars = Add<StarsManager>(name, parkingStagesMenu);
        stars.oneStarTime = one;
        stars.twoStarsTime = two;
        stars.threeStarsTime = three;
    }

    // Both parking levels are built by this code; the level opens paused on its how-to screen.
    static void Level()
    {
        Add<GameManager>("GameManagers").globalTimeScale = 1f;
        MenuHandlerGameplay menu = Add<MenuHandlerGameplay>("MenuHandler");
        menu.gameplayCanvas = Make("GameplayCanvas");
        menu.loadingCanvas = Make("LoadingCanvas", null, false);
        menu.optionsMenu = Make("OptionsMenu", null, false);
        menu.soundSprite = Add<Image>("SoundButton");
        menu.soundsONSprite = Art("SoundON");
        menu.soundsOFFSprite = Art("SoundOFF");

        GameHowToStart howTo = Add<GameHowToStart>("HowToScreen");
        howTo.levelThumb = Add<Image>("LevelThumb", howTo.gameObject).gameObject;
        howTo.howTo = Add<Text>("HowToText", howTo.gameObject).gameObject;

        SceneVehicleSpawner spawner = Add<SceneVehicleSpawner>("VehicleSpawner");
        // The spawn pose that ResetCar copies to the player; the quaternion (0 1 0 0) is a half
        // turn about the y axis.
        spawner.transform.position = new Vector3(0, 0, -20);
        spawner.transform.rotation = new Quaternion(0, 1, 0, 0);
        // The player is only an AudioSource tagged "Player". Pausing disables it, while the music
        // source that carries Soundtracks stays enabled.
        AudioSource engine = Add<AudioSource>("Player");
        engine.gameObject.tag = "Player";
        engine.transform.position = new Vector3(12, 0, 35);
        Add<AudioSource>("Music").gameObject.AddComponent<Soundtracks>();
    }
}
