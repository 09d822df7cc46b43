using System.Collections.Generic;
using GarnoNo;
using GarnoNo.Popup;
using GarnoNo.RubyFlow;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static SceneTools;

// The project's layers and its two scenes, as the Unity editor would have saved them: "Boot" and "GameScene".
public static class Scenes
{
    public static void Register()
    {
        Host.DeclareLayers("Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Road", "OverRoad", "DeactiveRoad");
        // The car's physics layer follows its sorting layer (Road or OverRoad): the roads of the other level, and the
        // roads it has left (DeactiveRoad), do not stop it.
        int road = LayerMask.NameToLayer("Road"), overRoad = LayerMask.NameToLayer("OverRoad"), deactive = LayerMask.NameToLayer("DeactiveRoad");
        Physics2D.IgnoreLayerCollision(road, overRoad);
        Physics2D.IgnoreLayerCollision(road, deactive);
        Physics2D.IgnoreLayerCollision(overRoad, deactive);
        Host.RegisterScene("Boot", BuildBoot);
        Host.RegisterScene("GameScene", BuildGame);
    }

    // The managers that live for the whole run, and the prefab templates.
    static void BuildBoot()
    {
        Add<EventSystem>("EventSystem");
        Prefabs.Build();

        CarLoadingManager loading = Add<CarLoadingManager>("CarLoadingManager");
        loading.InitialScene = "GameScene";
        loading.PermanentScenes = new List<string>();

        ObjectPooler pooler = Add<ObjectPooler>("ObjectPooler");
        pooler.ItemsToPool = new List<ObjectPoolItem>
        {
            Pool(Prefabs.RoadStraight, 12), Pool(Prefabs.RoadTurn, 6), Pool(Prefabs.FullTurnRoad, 6), Pool(Prefabs.RoadBackTurn, 6),
            Pool(Prefabs.SoundObject, 10), Pool(Prefabs.WheelTrail, 6), Pool(Prefabs.DriftingPoint, 3), Pool(Prefabs.RubyItem, 30),
            Pool(Prefabs.MissionButton, 10), Pool(Prefabs.UIRubyPiece, 50)
        };
        pooler.PooledObjects = new List<PoolableObject>();

        Add<SoundManager>("SoundManager").Set("clips", GameData.Clips()).Set("groups", GameData.Groups())
            .Set("tireScreechingClips", GameData.TireScreechClips()).Set("tireScreechingGroup", GameData.Group("TireScreech"));

        CarUserDataManager user = Add<CarUserDataManager>("CarUserDataManager");
        user.carDetails = GameData.Cars();
        user.DefaultHighscore = 0;
        user.PointPerLevel = 100;

        Add<PurchaseManager>("PurchaseManager");
        Add<GameCenterManager>("GameCenterManager");
        Add<TenjinSDKManager>("TenjinSDKManager");
        Add<InputManager>("InputManager");
    }

    static ObjectPoolItem Pool(PoolableObject template, int amount)
    {
        return new ObjectPoolItem { ObjectToPool = template, AmountToPool = amount, ShouldExpand = true };
    }

    // "GameScene": camera rig, managers, the car on the third road, world markers, and the UI.
    static void BuildGame()
    {
        // Camera rig: the rig follows the car, the camera under it shakes.
        Camera2DFollow follow = Add<Camera2DFollow>("CameraRig");
        follow.transform.position = new Vector3(0, 4.5f, 0);
        Camera cam = Add<Camera>("Main Camera", follow.transform);
        cam.tag = "MainCamera";
        cam.orthographic = true;
        cam.orthographicSize = 8.5f;
        cam.transform.localPosition = new Vector3(0, 0, -10);
        Shake shake = cam.gameObject.AddComponent<Shake>();
        // On the rig, so that the zoom's iTween.Stop on the camera does not stop a colour change.
        BackgroundHandler background = follow.gameObject.AddComponent<BackgroundHandler>().Set("targetCamera", cam);
        LevelChangerUIHandler zoom = cam.gameObject.AddComponent<LevelChangerUIHandler>().Set("currentCamera", cam);
        Camera uiCam = Add<Camera>("UICamera");
        uiCam.orthographic = true;
        uiCam.depth = 1;

        SpeedParticle speed = Make("SpeedParticle", cam.transform, typeof(ParticleSystem)).AddComponent<SpeedParticle>();
        ParticleSystem.EmissionModule emission = speed.GetComponent<ParticleSystem>().emission;
        emission.rateOverTime = 0f;

        // The car, on the third road piece (roads start at (0,-8.5) heading +y, straights 4.25 long).
        Car car = Add<Car>("Car");
        car.tag = "Car";
        car.gameObject.layer = LayerMask.NameToLayer("Road");
        car.transform.position = new Vector3(0, 1.5f, 0);
        car.gameObject.AddComponent<SpriteRenderer>().sprite = Sprite("Car");
        Rigidbody2D body = car.gameObject.AddComponent<Rigidbody2D>();
        body.gravityScale = 0;
        car.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 1.1f);
        TrailRenderer carTrail = car.gameObject.AddComponent<TrailRenderer>();
        carTrail.time = 0;
        carTrail.startColor = new Color(1, 1, 1, 0.5f);
        carTrail.endColor = new Color(1, 1, 1, 0);
        Rope rope = Add<Rope>("Rope", car.transform);
        SpriteRenderer ropeSprite = rope.gameObject.AddComponent<SpriteRenderer>();
        ropeSprite.sprite = Sprite("Rope");
        ropeSprite.size = new Vector2(0.08f, 0);
        SpriteRenderer ropeShadow = Add<SpriteRenderer>("RopeShadow", rope.transform);
        ropeShadow.sprite = Sprite("RopeShadow");
        ropeShadow.size = ropeSprite.size;
        ropeShadow.color = new Color(0, 0, 0, 0.3f);
        rope.Set("ropeShadow", ropeShadow);
        Transform[] wheels = { Make("WheelPointLeft", car.transform).transform, Make("WheelPointRight", car.transform).transform };
        wheels[0].localPosition = new Vector3(-0.22f, -0.4f, 0);
        wheels[1].localPosition = new Vector3(0.22f, -0.4f, 0);
        follow.Set("target", car.transform);

        // World markers.
        StartLine startLine = Add<StartLine>("StartLine");
        startLine.transform.position = new Vector3(0, 3.5f, 0);
        Trigger(startLine.gameObject);
        TextMeshPro startText = UI("StartText", startLine.transform).gameObject.AddComponent<TextMeshPro>();
        startText.text = "START";
        startText.rectTransform.sizeDelta = new Vector2(3, 1);
        startLine.Set("line", SpriteAt("Line", startLine.transform)).Set("flag", SpriteAt("Flag", startLine.transform))
            .Set("text", startText).Set("cameraFollow", follow);

        HighScoreLine highScoreLine = Add<HighScoreLine>("HighScoreLine");
        Trigger(highScoreLine.gameObject);
        SpriteAt("HighScoreLineSprite", highScoreLine.transform);
        highScoreLine.Set("highscoreAnimator", highScoreLine.gameObject.AddComponent<Animator>());
        highScoreLine.gameObject.SetActive(false);

        // Managers.
        GameManager game = Add<GameManager>("GameManager");
        game.GameSettings = GameData.Settings();
        RoadFactory roads = Add<RoadFactory>("RoadFactory");
        roads.Set("levelUIHandler", zoom).Set("speedParticle", speed).Set("camBackground", background)
            .Set("roadLevels", GameData.Levels()).Set("roadsParent", Make("Roads").transform).Set("poolCount", 15)
            .Set("highScoreLine", highScoreLine).Set("currentCar", car);
        roads.transitionRoadCount = 8;
        Add<MissionsManager>("MissionsManager").Missions = GameData.Missions();
        DailyRewardsManager daily = Add<DailyRewardsManager>("DailyRewardsManager").Set("DailyRewards", GameData.DailyRewards())
            .Set("DailyRewardsTimerSeconds", 86400UL).Set("popupTemplate", Prefabs.DailyRewardsPopup);
        daily.DailyCarImages = GameData.DailyCarImages();

        // Popups open under their own canvas, over a blurred still of the game's cameras.
        Transform popupCanvas = UI("PopupCanvas", null);
        RawImage blur = UI("BlurImage", popupCanvas).gameObject.AddComponent<RawImage>();
        blur.gameObject.AddComponent<BlurOnce>().Set("cameraList", new List<Camera> { cam, uiCam }).Set("image", blur)
            .Set("material", new Material { name = "Blur" });
        blur.gameObject.SetActive(false);
        Image dark = Image("DarkBackground", popupCanvas);
        dark.color = Color.black;
        dark.gameObject.SetActive(false);
        PopupManager popups = Add<PopupManager>("PopupManager").Set("parent", popupCanvas).Set("blurImage", blur).Set("darkBackground", dark);
        popups.bgType = PopupBackgroundType.WithBlur;

        // The game's UI.
        Transform ui = UI("Canvas", null);

        RectTransform topRoot = UI("TopPanel", ui);
        Image bar = Image("Bar", topRoot);
        bar.rectTransform.sizeDelta = new Vector2(0, 20);
        Image pointBg = Image("CurrentPointBg", topRoot);
        TopPanel topPanel = topRoot.gameObject.AddComponent<TopPanel>().Set("barImage", bar).Set("barRect", bar.rectTransform)
            .Set("currentPointBg", pointBg.rectTransform).Set("currentPointBgImage", pointBg)
            .Set("currentPointText", Text("CurrentPointText", topRoot)).Set("highscoreBg", Image("HighscoreBg", topRoot).rectTransform)
            .Set("highscoreText", Text("HighscoreText", topRoot)).Set("totalCurrency", Text("TotalCurrencyText", topRoot))
            .Set("destinationText", Text("DestinationText", topRoot)).Set("startPointText", Text("StartPointText", topRoot))
            .Set("barWidth", 400f);

        TextMeshProUGUI scoreText = Text("ScoreText", ui);
        scoreText.gameObject.AddComponent<ScoreText>().Set("meshPro", scoreText);
        TextMeshProUGUI perfectLabel = Text("PerfectText", ui);
        perfectLabel.transform.localScale = Vector3.zero;
        PerfectText perfectText = perfectLabel.gameObject.AddComponent<PerfectText>();
        PerfectLightHandler perfectLight = Image("PerfectLight", ui).gameObject.AddComponent<PerfectLightHandler>();

        RectTransform currencyRoot = UI("Currency", ui);
        Image rubyIcon = Image("RubyIcon", currencyRoot);
        RectTransform rubyFlowRoot = UI("RubyFlow", currencyRoot);
        GameObject rubyFlowIcon = Image("RubyFlowIcon", rubyFlowRoot).gameObject;
        rubyFlowIcon.SetActive(false);
        RubyFlowHandler rubyFlow = rubyFlowRoot.gameObject.AddComponent<RubyFlowHandler>().Set("rubyTemplate", rubyFlowIcon)
            .Set("distortedSettings", new DistortedMovementSettings { DistortionDirection = Vector2.up, DistortionFadeTime = 0.5f, Delay = 0.03f, Speed = 1500f })
            .Set("twoStepSettings", new TwoStepMovementSettings { Delay = 0.02f, SpreadTime = 0.3f, SpreadMinSpeed = 100f, SpreadMaxSpeed = 300f,
                SpreadEaseType = iTween.EaseType.easeOutSine, MoveTime = 0.5f, MoveEaseType = iTween.EaseType.easeInSine });
        Currency currency = currencyRoot.gameObject.AddComponent<Currency>().Set("uiCamera", uiCam)
            .Set("valueText", Text("CurrencyText", currencyRoot, "0")).Set("rubyFlow", rubyFlow).Set("rubyIconTransform", rubyIcon.transform);

        // Start menu: side buttons, logo, tap to start and the settings panel; it fades out on the first touch.
        RectTransform menuRoot = UI("StartMenu", ui);
        CanvasGroup menuGroup = menuRoot.gameObject.AddComponent<CanvasGroup>();
        MenuButtons menu = UI("MenuButtons", menuRoot).gameObject.AddComponent<MenuButtons>();
        List<MenuButtonItem> left = new List<MenuButtonItem>
        {
            MenuItem("MarketButton", menu.transform, -140, 300, menu.OnCarMarketButtonTap),
            MenuItem("LeaderboardButton", menu.transform, -140, 200, menu.OnLeaderboardButtonTap),
            MenuItem("RemoveAdsButton", menu.transform, -140, 100, menu.OnNoAdsButtonTap)
        };
        List<MenuButtonItem> right = new List<MenuButtonItem>
        {
            MenuItem("MissionsButton", menu.transform, 140, 300, menu.OnMissonsButtonTap),
            MenuItem("ReviewButton", menu.transform, 140, 200, menu.OnReviewButtonTap),
            MenuItem("InstagramButton", menu.transform, 140, 100, menu.OnInstagramButtonTap)
        };
        menu.Set("leftButtons", left).Set("rightButtons", right).Set("missionsPopupTemplate", Prefabs.MissionsPopup)
            .Set("popupMarketTemplate", Prefabs.PopupMarket).Set("currency", currency);
        StartMenu startMenu = menuRoot.gameObject.AddComponent<StartMenu>().Set("canvasGroup", menuGroup).Set("menuButton", menu);
        Image logo = Image("Logo", menuRoot);
        logo.gameObject.AddComponent<Logo>().sprite = logo;
        TextMeshProUGUI tapToStart = Text("TapToStart", menuRoot, "tap to start");
        tapToStart.gameObject.AddComponent<TapToStart>().Set("text", tapToStart);

        RectTransform settingsRoot = UI("SettingsPanel", menuRoot);
        SettingsPanel settings = settingsRoot.gameObject.AddComponent<SettingsPanel>();
        RectTransform settingsBackground = Image("SettingsBackground", settingsRoot).rectTransform;
        settingsBackground.sizeDelta = new Vector2(0, 50);
        Button sound = SettingsItem("SoundButton", settingsRoot, settings.OnMusicButtonTap);
        Button haptic = SettingsItem("HapticButton", settingsRoot, settings.OnHapticButtonTap);
        Button restore = SettingsItem("RestoreButton", settingsRoot, settings.OnRestoreButtonTap);
        settings.Set("background", settingsBackground).Set("soundButton", sound.transform).Set("hapticButton", haptic.transform)
            .Set("restoreButton", restore.transform).Set("settingsButton", Button("SettingsButton", settingsRoot, settings.OnSettingsButtonTap))
            .Set("restoreUIButton", restore).Set("hapticUIButton", haptic);

        // In-game UI.
        RectTransform tutorialRoot = UI("Tutorial", ui);
        tutorialRoot.gameObject.AddComponent<CanvasGroup>().alpha = 0;
        Tutorial tutorial = tutorialRoot.gameObject.AddComponent<Tutorial>().Set("tapAndHold", Hint("TapAndHoldHint", tutorialRoot, "tap and hold").gameObject)
            .Set("hold", Hint("HoldHint", tutorialRoot, "hold").gameObject).Set("release", Hint("ReleaseHint", tutorialRoot, "release").gameObject);

        RectTransform throwRoot = UI("ThrowComment", ui);
        throwRoot.localPosition = new Vector3(-640, 0, 0);
        throwRoot.localScale = new Vector3(1, 0, 1);
        throwRoot.gameObject.AddComponent<ThrowCommentHandler>().Set("perfectText", Hint("PerfectComment", throwRoot, "perfect!"))
            .Set("greatText", Hint("GreatComment", throwRoot, "great!")).Set("goodText", Hint("GoodComment", throwRoot, "good"))
            .Set("appearEase", iTween.EaseType.easeOutBack).Set("showEase", iTween.EaseType.linear).Set("hideEase", iTween.EaseType.easeInBack);

        RectTransform restartRoot = UI("TapToRestart", ui);
        restartRoot.localPosition = new Vector3(-640, 0, 0);
        restartRoot.gameObject.AddComponent<TapToRestart>().Set("restartText", Hint("TapToRestartText", restartRoot, "tap to restart"))
            .Set("appearEase", iTween.EaseType.easeOutBack).Set("showEase", iTween.EaseType.linear).Set("hideEase", iTween.EaseType.easeInBack);

        TextMeshProUGUI resumeCountdown = Text("ResumeCountdownText", ui);
        resumeCountdown.enabled = false;

        // End panel, with the continue offer inside it.
        RectTransform endRoot = UI("EndGamePanel", ui);
        endRoot.gameObject.AddComponent<CanvasGroup>().alpha = 0;
        EndGameScript endGame = endRoot.gameObject.AddComponent<EndGameScript>();
        RectTransform bestGroup = UI("BestScoreGroup", endRoot);
        Text("BestScoreLabel", bestGroup, "best");
        Button bonusButton = Button("RubyBonusButton", endRoot, null);
        RubyBonusButton bonus = bonusButton.gameObject.AddComponent<RubyBonusButton>().Set("bonusAmountText", Text("RubyBonusAmountText", bonusButton.transform));
        Wire(bonusButton, bonus.OnTap);

        RectTransform continueRoot = UI("ContinuePanel", endRoot);
        continueRoot.gameObject.AddComponent<CanvasGroup>().alpha = 0;
        ContinuePanel continuePanel = continueRoot.gameObject.AddComponent<ContinuePanel>();
        Button("ContinueButton", continueRoot, continuePanel.ContinueButtonPressed);
        // "No thanks" turns interactable once it has faded in during the countdown.
        Button noThanks = Button("NoThanksButton", continueRoot, continuePanel.NoThanksButtonPressed);
        noThanks.interactable = false;
        continuePanel.Set("noThanksButton", noThanks)
            .Set("countdownRing", Image("CountdownRing", continueRoot)).Set("countdownImage", Image("CountdownImage", continueRoot).transform)
            .Set("glowImage", Image("Glow", continueRoot));
        continueRoot.gameObject.SetActive(false);

        endGame.Set("currentScoreText", Text("CurrentScoreText", endRoot)).Set("bestScoreText", Text("BestScoreText", bestGroup))
            .Set("bestScoreGroup", bestGroup.gameObject).Set("retryButton", Button("RetryButton", endRoot, endGame.RetryButtonPressed).gameObject)
            .Set("rubyBonusButton", bonus).Set("continuePanel", continuePanel);
        endRoot.gameObject.SetActive(false);

        car.Set("rope", rope).Set("wheelPoints", wheels).Set("topPanel", topPanel).Set("perfectLight", perfectLight);
        game.Set("car", car).Set("cameraZoom", zoom).Set("shake", shake).Set("endGamePanel", endGame).Set("tutorial", tutorial)
            .Set("perfectText", perfectText).Set("continuePanel", continuePanel).Set("resumeCountdownText", resumeCountdown)
            .Set("startMenu", startMenu);
        game.CurrencyPanel = currency;
    }

    // A thin trigger across the road.
    static void Trigger(GameObject target)
    {
        BoxCollider2D box = target.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(Prefabs.RoadWidth, 0.2f);
    }

    static SpriteRenderer SpriteAt(string name, Transform parent)
    {
        SpriteRenderer renderer = Add<SpriteRenderer>(name, parent);
        renderer.sprite = Sprite(name);
        return renderer;
    }

    static Button Wire(Button button, UnityAction onClick)
    {
        UnityEditor.Events.UnityEventTools.AddPersistentListener(button.onClick, onClick);
        return button;
    }

    // A side menu button that starts off screen at x and slides in; its notification icon starts hidden and small.
    static MenuButtonItem MenuItem(string name, Transform parent, float x, float y, UnityAction onClick)
    {
        Button button = Button(name, parent, onClick);
        button.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
        GameObject icon = Image("NotificationIcon", button.transform).gameObject;
        icon.transform.localScale = Vector3.one * 0.5f;
        icon.SetActive(false);
        return button.gameObject.AddComponent<MenuButtonItem>().Set("notificationIcon", icon);
    }

    // A settings toggle: folded (size zero) and hidden until the panel opens; its Animator shows on/off.
    static Button SettingsItem(string name, Transform parent, UnityAction onClick)
    {
        Button button = Button(name, parent, onClick);
        button.gameObject.AddComponent<Animator>();
        button.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
        button.gameObject.SetActive(false);
        return button;
    }

    static TextMeshProUGUI Hint(string name, Transform parent, string text)
    {
        TextMeshProUGUI label = Text(name, parent, text);
        label.gameObject.SetActive(false);
        return label;
    }
}
