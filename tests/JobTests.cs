using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using GameBase;
using Prime31;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in is static, as the engine is, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The player's jobs, each through the scenes that the start builds, from empty PlayerPrefs.
/// </summary>
public class JobTests
{
    public JobTests()
    {
        Host.Reset();
        Scenes.Register("http://127.0.0.1:" + FreePort() + "/");
    }

    /// <summary>
    /// Port 0 lets the system pick a free loopback port; the listener is stopped at once so that
    /// the port is free again.
    /// </summary>
    static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    static T Play<T>(int scene) where T : Object
    {
        Host.Load(scene);
        // 0.05 s is 3 frames of 1/60 s, and the first of them runs each active script's Start.
        Host.Run(0.05f);
        return Object.FindObjectOfType<T>();
    }

    /// <summary>
    /// Unlike GameObject.Find, this also finds inactive objects, and it throws when no object has
    /// the name.
    /// </summary>
    static GameObject Named(string name) => Host.objects.First(o => o.name == name);

    static string[] Output(Action act)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        // The console is restored in finally, so output after a failing act goes to the real
        // console again.
        try { act(); }
        finally { Console.SetOut(console); }
        return output.ToString().Split('\n');
    }

    [Fact]
    public void MainMenuStartStoresFirstRunSettingsAndShowsCoins()
    {
        // Set to 0 first, so reading 1 afterwards shows that Start restores it.
        Time.timeScale = 0;
        MenuHandlerMainMenu menu = Play<MenuHandlerMainMenu>(0);
        Assert.Equal((1f, 60, 0, 1), (Time.timeScale, Application.targetFrameRate, PlayerPrefs.GetInt("PlayerCoins"), PlayerPrefs.GetInt("PlayerVolume")));
        PlayerPrefs.SetInt("PlayerCoins", 250);
        // Three more frames: the label follows PlayerPrefs after Start too, now showing 250.
        Host.Run(0.05f);
        Assert.Equal("250", menu.coinsLabel.text);
    }

    [Theory]
    [InlineData(0, 0, "SoundOFF")]
    [InlineData(0, 1, "SoundON")]
    [InlineData(1, 0, "SoundOFF")]
    [InlineData(1, 1, "SoundON")]
    public void StartRestoresStoredVolume(int scene, int volume, string sprite)
    {
        PlayerPrefs.SetInt("PlayerVolume", volume);
        Play<Object>(scene);
        Assert.Equal(((float)volume, sprite), (AudioListener.volume, Named("SoundButton").GetComponent<Image>().sprite.name));
    }

    [Fact]
    public void MainMenuShowsOneMenuAtATimeAndQuits()
    {
        MenuHandlerMainMenu menu = Play<MenuHandlerMainMenu>(0);
        GameObject[] menus = { menu.entranceMenu, menu.optionsMenu, menu.graphicsMenu, menu.gameTypeMenu, menu.selectVehicleMenu,
            menu.freeRideStagesMenu, menu.parkingStagesMenu, menu.getCoinsMenu, menu.loadingMenu, menu.achievementsMenu };
        // All ten panels are switched on first, so the assertion shows that EnableMenu turns off
        // all but the chosen one.
        Array.ForEach(menus, m => m.SetActive(true));
        menu.EnableMenu(menu.gameTypeMenu);
        Assert.Equal(new[] { menu.gameTypeMenu }, menus.Where(m => m.activeSelf));
        menu.DisableBackground();
        Assert.False(menu.backgroundMenu.activeSelf);
        menu.EnableBackground();
        Assert.True(menu.backgroundMenu.activeSelf);
        Assert.Contains("Application.Quit", Output(menu.Exit));
        Assert.True(Host.quit);
    }

    [Fact]
    public void OptionsAndGraphicsPanelsExcludeEachOther()
    {
        MenuHandlerMainMenu menu = Play<MenuHandlerMainMenu>(0);
        Func<(bool, bool, bool)> panels = () => (menu.optionsMenu.activeSelf, menu.graphicsMenu.activeSelf, menu.logoTitle.activeSelf);
        menu.OptionsMenu();
        Assert.Equal((true, false, true), panels());
        menu.GraphicsMenu();
        Assert.Equal((false, true, false), panels());
        menu.OptionsMenu();
        Assert.Equal((true, false, true), panels());
        // From the options panel, one Graphics press swaps to the graphics panel and a second
        // press closes it, bringing the logo back.
        menu.GraphicsMenu();
        menu.GraphicsMenu();
        Assert.Equal((false, false, true), panels());
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    public void SoundButtonTogglesVolume(int scene)
    {
        PlayerPrefs.SetInt("PlayerVolume", 1);
        // Both scenes' handlers are checked the same way, through their EnableSound button method.
        Action press = scene == 0 ? Play<MenuHandlerMainMenu>(scene).EnableSound : Play<MenuHandlerGameplay>(scene).EnableSound;
        Image button = Named("SoundButton").GetComponent<Image>();
        press();
        Assert.Equal((0, 0f, "SoundOFF"), (PlayerPrefs.GetInt("PlayerVolume"), AudioListener.volume, button.sprite.name));
        press();
        Assert.Equal((1, 1f, "SoundON"), (PlayerPrefs.GetInt("PlayerVolume"), AudioListener.volume, button.sprite.name));
    }

    [Fact]
    public void ShowroomShowsTheChosenCar()
    {
        MenuHandlerMainMenu menu = Play<MenuHandlerMainMenu>(0);
        // CarIndex 1 is Car2. The first ShowroomMenu press shows the showroom with only Car2
        // active, and the second press hides it.
        menu.SelectCar(1);
        menu.ShowroomMenu();
        Assert.Equal((1, true, false, true), (PlayerPrefs.GetInt("CarIndex"), menu.showroom.activeSelf, Named("Car1").activeSelf, Named("Car2").activeSelf));
        menu.ShowroomMenu();
        Assert.False(menu.showroom.activeSelf);
    }

    [Fact]
    public void PickerPaintsTheShownCarAndStoresTheColour()
    {
        MenuHandlerMainMenu menu = Play<MenuHandlerMainMenu>(0);
        menu.ShowroomMenu();
        // Sliders at 128, 0 and 255 give the colour (128/255, 0, 1); three frames later only the
        // second material of the shown car carries it.
        Named("SliderR").GetComponent<Slider>().value = 128;
        Named("SliderB").GetComponent<Slider>().value = 255;
        Host.Run(0.05f);
        Color picked = new Color(128 / 255f, 0, 1);
        Material[] body = Named("Car1").GetComponent<MeshRenderer>().materials;
        Assert.Equal((default(Color), picked), (body[0].GetColor("_Color"), body[1].GetColor("_Color")));
        // After switching to Car2 and reopening the showroom, ChangeTarget and 12 frames paint
        // Car2 with the colour still on the sliders.
        menu.SelectCar(1);
        menu.ShowroomMenu();
        menu.ShowroomMenu();
        PickerHelper helper = Object.FindObjectOfType<PickerHelper>();
        helper.ChangeTarget();
        Host.Run(0.2f);
        Assert.Equal(picked, Named("Car2").GetComponent<MeshRenderer>().materials[1].GetColor("_Color"));
        CultureInfo locale = CultureInfo.CurrentCulture;
        // German settings use a comma as the decimal separator. The expected "0.502,0.000,1.000"
        // (128/255 = 0.50196, rounded to three places) shows the colour is stored with dots
        // whatever the culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        helper.SetColorToPrefs();
        CultureInfo.CurrentCulture = locale;
        Assert.Equal("0.502,0.000,1.000", PlayerPrefs.GetString("current_color"));
    }

    [Fact]
    public void LevelChoiceWritesAndSavesTheHowToText()
    {
        MenuHandlerMainMenu menu = Play<MenuHandlerMainMenu>(0);
        // The parking-stages menu is shown first, because FindObjectOfType skips LevelHowTO while
        // its parent is inactive.
        menu.EnableMenu(menu.parkingStagesMenu);
        menu.SelectScene("Level Map1");
        Object.FindObjectOfType<LevelHowTO>().GetLevelsData();
        // Built from Map1's star times 60, 45 and 30, with "\n\r" line breaks.
        string howTo = "Find parking spot and park!\n\r\n\rOne star: 60 sec\n\rTwo stars: 45 sec\n\rThree stars: 30 sec\n\r";
        Assert.Equal(howTo, Named("HowToText").GetComponent<Text>().text);
        // SelectScene and GetLevelsData leave four keys: the scene name twice, the how-to text,
        // and the map name as the thumbnail.
        Assert.Equal(new[] { "Level Map1", "Level Map1", howTo, "Map1" },
            new[] { "SceneIndex", "SelectedLevelGameObjectName", "SelectedLevelHowToText", "SelectedLevelThumbName" }.Select(PlayerPrefs.GetString));
    }

    [Fact]
    public void StartSceneLoadsTheChosenLevelAfterOneSecond()
    {
        MenuHandlerMainMenu menu = Play<MenuHandlerMainMenu>(0);
        menu.SelectScene("Level Map2");
        menu.StartScene();
        // After 54 frames the menu is still loaded; after 66 frames level 2, "Level Map2" in
        // Register's order, has loaded.
        Host.Run(0.9f);
        Assert.Equal(0, Application.loadedLevel);
        Host.Run(0.2f);
        Assert.Equal(2, Application.loadedLevel);
    }

    [Fact]
    public void GraphicsButtonsSetQualityLevels()
    {
        MenuHandlerMainMenu menu = Play<MenuHandlerMainMenu>(0);
        Action[] buttons = { menu.HighGraphics, menu.LowGraphics, menu.MedGraphics };
        // Pressed in the order High, Low, Med, these give quality levels 5, 0 and 3.
        Assert.Equal(new[] { 5, 0, 3 }, buttons.Select(press => { press(); return QualitySettings.GetQualityLevel(); }));
    }

    [Fact]
    public void RewardAddsCoinsOnlyWhenSuccessful()
    {
        MenuHandlerMainMenu menu = Play<MenuHandlerMainMenu>(0);
        // A successful reward adds 1500 coins and a failed one adds nothing, so starting from 0
        // the total is 1500.
        menu.EarnVirtualItem(true);
        menu.EarnVirtualItem(false);
        Host.Run(0.05f);
        Assert.Equal((1500, "1500"), (PlayerPrefs.GetInt("PlayerCoins"), menu.coinsLabel.text));
    }

    [Fact]
    public void HowToScreenPausesUntilResetTime()
    {
        // The keys the main menu would have left after choosing Map1.
        PlayerPrefs.SetString("SelectedLevelThumbName", "Map1");
        PlayerPrefs.SetString("SelectedLevelHowToText", "Park!");
        GameHowToStart howTo = Play<GameHowToStart>(1);
        AudioSource engine = Named("Player").GetComponent<AudioSource>();
        AudioSource music = Named("Music").GetComponent<AudioSource>();
        // The level opens paused: time is stopped and the player's sound is disabled, while the
        // music source keeps playing.
        Assert.Equal((0f, false, true), (Time.timeScale, engine.enabled, music.enabled));
        Assert.Equal(("Map1", "Park!"), (howTo.levelThumb.GetComponent<Image>().sprite.name, howTo.howTo.GetComponent<Text>().text));
        // ResetTime resumes at GameManager's globalTimeScale, here 0.5, and enables the player's
        // sound again.
        GameManager.I.globalTimeScale = 0.5f;
        howTo.ResetTime();
        Assert.Equal((0.5f, true), (Time.timeScale, engine.enabled));
    }

    [Fact]
    public void GameplayMenusShowHideAndFreeze()
    {
        MenuHandlerGameplay menu = Play<MenuHandlerGameplay>(1);
        Object.FindObjectOfType<GameHowToStart>().ResetTime();
        GameObject howTo = Named("HowToScreen");
        menu.optionsMenu.SetActive(true);
        menu.loadingCanvas.SetActive(true);
        // EnableMenu(null) hides the options panel but leaves the loading canvas on; EnableMenu
        // with a menu then hides the loading canvas and shows that menu.
        menu.EnableMenu(null);
        Assert.Equal((false, true), (menu.optionsMenu.activeSelf, menu.loadingCanvas.activeSelf));
        menu.DisableMenu(howTo);
        menu.EnableMenu(howTo);
        Assert.Equal((false, true), (menu.loadingCanvas.activeSelf, howTo.activeSelf));
        menu.DisableMenu(howTo);
        Assert.False(howTo.activeSelf);
        menu.FreezeGame();
        Assert.Equal((0f, false, true), (Time.timeScale, Named("Player").GetComponent<AudioSource>().enabled, Named("Music").GetComponent<AudioSource>().enabled));
    }

    [Theory]
    [InlineData(true, 0.5f)]
    [InlineData(false, 1f)]
    public void GameplayRunsAndResumesAtTheLevelTimeScale(bool gameManagers, float timeScale)
    {
        Host.Load(1);
        // The how-to screen is switched off before any frame runs, so the level starts without its
        // pause.
        Named("HowToScreen").SetActive(false);
        GameManager.I.globalTimeScale = 0.5f;
        // With GameManagers active the level runs at its 0.5; with it deactivated, the level falls
        // back to 1.
        Named("GameManagers").SetActive(gameManagers);
        Host.Run(0.05f);
        Assert.Equal(timeScale, Time.timeScale);
        MenuHandlerGameplay menu = Object.FindObjectOfType<MenuHandlerGameplay>();
        AudioSource engine = Named("Player").GetComponent<AudioSource>();
        AudioSource music = Named("Music").GetComponent<AudioSource>();
        // Options pauses the game as the how-to screen does, and a second press resumes at the
        // same rate as before.
        menu.OptionsMenu();
        Assert.Equal((true, 0f, false, true), (menu.optionsMenu.activeSelf, Time.timeScale, engine.enabled, music.enabled));
        menu.OptionsMenu();
        Assert.Equal((false, timeScale, true, true), (menu.optionsMenu.activeSelf, Time.timeScale, engine.enabled, music.enabled));
    }

    [Fact]
    public void ResetCarRestartAndMainMenu()
    {
        MenuHandlerGameplay menu = Play<MenuHandlerGameplay>(1);
        Transform car = Named("Player").transform;
        Transform spawner = Object.FindObjectOfType<SceneVehicleSpawner>().transform;
        menu.ResetCar();
        // ResetCar copies the spawner's position and rotation onto the player.
        Assert.Equal((spawner.position, spawner.rotation), (car.position, car.rotation));
        menu.RestartScene();
        Host.Run(0.05f);
        // The reload on the next frame destroys the old player, which now compares equal to null,
        // and builds a new one at its start position (12 0 35).
        Assert.True(car == null);
        Assert.Equal((1, new Vector3(12, 0, 35)), (Application.loadedLevel, Named("Player").transform.position));
        Object.FindObjectOfType<MenuHandlerGameplay>().MainMenu();
        Host.Run(0.05f);
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void AdsShowTheBannerOnceAndTheNextInterstitialAfterOneSecond()
    {
        AdManager ads = null;
        string[] output = Output(() =>
        {
            ads = Play<AdManager>(0);
            ads.ShowBanner();
            ads.HideBanner();
            ads.HideBanner();
            ads.ShowBanner();
            ads.DisplayInterstitial();
            Host.Run(0.5f);
        });
        // The double HideBanner removes the banner only once, and the banner is shown once before
        // the removal and once after it.
        Assert.Equal(new[] { "AdMob: banner shown at TopCenter", "AdMob: banner removed", "AdMob: banner shown at TopCenter", "AdMob: interstitial shown" },
            output.Where(line => line.StartsWith("AdMob")));
        // The shown interstitial is used up. After 0.5 s no new one is ready, but after 0.7 s more
        // (1.2 s in all) one is.
        Assert.False(AdMob.isInterstitalReady());
        Host.Run(0.7f);
        Assert.True(AdMob.isInterstitalReady());
    }

    [Fact]
    public void InterstitialNotReadyIsNotShownAndFailedLoadIsRequestedAgain()
    {
        AdManager ads = Play<AdManager>(0);
        int failures = 0;
        Action<string> failed = error => failures++;
        AdMob.interstitialFailedToReceiveAdEvent += failed;
        // With an empty Android id, every later stub load fails. Only one interstitial is shown
        // across both calls, and more than one failure shows that a failed load is requested
        // again.
        ads.androidInterstitialUnitId = "";
        string[] output = Output(() =>
        {
            ads.DisplayInterstitial();
            ads.DisplayInterstitial();
            Host.Run(1.2f);
        });
        // AdMob's events are static, so the handler is removed before the next test runs.
        AdMob.interstitialFailedToReceiveAdEvent -= failed;
        Assert.Single(output, line => line == "AdMob: interstitial shown");
        Assert.True(failures > 1);
    }

    [Fact]
    public void CrossPromoShowsTheBannerAndOpensItsLinkWithAPostback()
    {
        int port = FreePort();
        PromoService.Start(port);
        // Reset and Register again, so that the main menu's promo object points at the service
        // just started.
        Host.Reset();
        Scenes.Register("http://127.0.0.1:" + port + "/");
        JSON_CrossPromo promo = null;
        string[] output = Output(() =>
        {
            promo = Play<JSON_CrossPromo>(0);
            // Waits up to 100 × 0.05 s = 5 s of frames for the real HTTP answer to set Link.
            for (int i = 0; i < 100 && promo.Link == null; i++) { Host.Run(0.05f); }
            promo.OnClick();
            Host.Run(1f);
        });
        Sprite banner = promo.GetComponent<Image>().sprite;
        // The sprite's size, 64 by 32, comes from the header of the served placeholder PNG.
        Assert.Equal((64f, 32f), (banner.rect.width, banner.rect.height));
        Assert.Equal("http://127.0.0.1:" + port + "/promoted-game", promo.Link);
        Assert.Contains("Application.OpenURL: " + promo.Link, output);
        Assert.Contains("Promo service: postback from app_id 7", output);
    }

    [Fact]
    public void CrossPromoRequestErrorShowsNothingAndKeepsTheLink()
    {
        // Loaded without running a frame, so Link can be set before Start. Nothing listens at the
        // constructor's port, so the request fails, prints an "ERROR: " line and leaves Link and
        // the sprite unchanged.
        Host.Load(0);
        JSON_CrossPromo promo = Object.FindObjectOfType<JSON_CrossPromo>();
        promo.Link = "kept";
        string[] output = Output(() => Host.Run(0.5f));
        Assert.Contains(output, line => line.StartsWith("ERROR: "));
        Assert.Equal("kept", promo.Link);
        Assert.Null(promo.GetComponent<Image>().sprite);
    }
}
