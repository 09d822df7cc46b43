using System.Collections.Generic;
using GarnoNo;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using S = SceneTools;

// The prefab templates, made in code under one inactive root so they never run themselves.
public static class Prefabs
{
    public static Transform Root;
    public static RoadStraight RoadStraight;
    public static RoadTurn RoadTurn;
    public static FullTurnRoad FullTurnRoad;
    public static RoadBackTurn RoadBackTurn;
    public static RubyItem RubyItem;
    public static SoundObject SoundObject;
    public static MissionButton MissionButton;
    public static UIRubyPiece UIRubyPiece;
    public static DriftingPoint DriftingPoint;
    public static WheelTrail WheelTrail;
    public static MarketCarItem MarketCarItem;
    public static DailyRewardsPopup DailyRewardsPopup;
    public static MissionsPopup MissionsPopup;
    public static PopupMarket PopupMarket;

    public const float RoadWidth = 2.5f, StraightLength = 4.25f;

    public static void Build()
    {
        Root = S.Make("Prefabs").transform;
        Root.gameObject.SetActive(false);

        RoadStraight = Road<RoadStraight>("RoadStraight", 0f, 0f);
        RoadTurn = Road<RoadTurn>("RoadTurn", 4.575f, 90f);
        FullTurnRoad = Road<FullTurnRoad>("FullTurnRoad", 3.305f, 180f);
        RoadBackTurn = Road<RoadBackTurn>("RoadBackTurn", 3.305f, 270f);

        RubyItem = S.Add<RubyItem>("RubyItem", Root);
        RubyItem.gameObject.AddComponent<SpriteRenderer>().sprite = S.Sprite("Ruby");
        RubyItem.gameObject.AddComponent<Animator>();
        BoxCollider2D rubyBox = RubyItem.gameObject.AddComponent<BoxCollider2D>();
        rubyBox.isTrigger = true;
        rubyBox.size = new Vector2(0.5f, 0.5f);
        RubyItem.Set("collectedAmount", WorldText("CollectedAmount", RubyItem.transform, "+1"));

        SoundObject = S.Add<SoundObject>("SoundObject", Root);
        SoundObject.gameObject.AddComponent<AudioSource>();

        UIRubyPiece = S.UI("UIRubyPiece", Root).gameObject.AddComponent<UIRubyPiece>();
        UIRubyPiece.gameObject.AddComponent<Image>().sprite = S.Sprite("Ruby");
        Rigidbody2D pieceBody = UIRubyPiece.gameObject.AddComponent<Rigidbody2D>();
        pieceBody.gravityScale = 100f; // UI units are pixels
        pieceBody.mass = 0.05f;

        DriftingPoint = S.Add<DriftingPoint>("DriftingPoint", Root);
        DriftingPoint.Set("text", WorldText("Text", DriftingPoint.transform, "0.0"));

        WheelTrail = S.Add<WheelTrail>("WheelTrail", Root);
        TrailRenderer trail = WheelTrail.gameObject.AddComponent<TrailRenderer>();
        trail.time = 1f;
        trail.startColor = new Color(0.2f, 0.2f, 0.2f, 0.6f);
        trail.endColor = new Color(0.2f, 0.2f, 0.2f, 0f);
        WheelTrail.Set("trail", trail);

        MissionButton = BuildMissionButton();
        MarketCarItem = BuildMarketCarItem();
        DailyRewardsPopup = BuildDailyRewardsPopup();
        MissionsPopup = BuildMissionsPopup();
        PopupMarket = BuildPopupMarket();
    }

    static TextMeshPro WorldText(string name, Transform parent, string text)
    {
        TextMeshPro label = S.Add<TextMeshPro>(name, parent);
        label.text = text;
        label.color = Color.white;
        return label;
    }

    static SpriteRenderer Renderer(string name, Transform parent, bool active = true)
    {
        SpriteRenderer renderer = S.Add<SpriteRenderer>(name, parent);
        renderer.sprite = S.Sprite(name);
        renderer.gameObject.SetActive(active);
        return renderer;
    }

    static Transform Point(string name, Transform parent, Vector2 position, float angle)
    {
        Transform point = S.Make(name, parent).transform;
        point.localPosition = position;
        point.localRotation = Quaternion.Euler(0, 0, angle);
        return point;
    }

    // A piece enters at (0,0) heading +y. A turn runs clockwise around a pivot at (radius,0) through `arc` degrees.
    static T Road<T>(string name, float radius, float arc) where T : RoadObject
    {
        T road = S.Add<T>(name, Root);
        Transform t = road.transform;
        SpriteRenderer body = road.gameObject.AddComponent<SpriteRenderer>();
        body.sprite = S.Sprite(name);

        BoxCollider2D enter = road.gameObject.AddComponent<BoxCollider2D>();
        enter.isTrigger = true;
        enter.offset = new Vector2(0, 0.1f);
        enter.size = new Vector2(RoadWidth, 0.2f);

        Vector2 pivot = new Vector2(radius, 0);
        foreach (float side in new[] { -RoadWidth / 2, RoadWidth / 2 })
        {
            List<Vector2> points = new List<Vector2>();
            int steps = Mathf.CeilToInt(arc / 10f);
            if (arc == 0) points.AddRange(new[] { new Vector2(side, 0), new Vector2(side, StraightLength) });
            for (int i = 0; arc > 0 && i <= steps; i++)
                points.Add(Arc(pivot, radius + side, arc * i / steps));
            road.gameObject.AddComponent<EdgeCollider2D>().points = points.ToArray();
        }

        Vector2 end = arc == 0 ? new Vector2(0, StraightLength) : Arc(pivot, radius, arc);
        Transform endPoint = Point("EndPoint", t, end, -arc);
        List<SpriteRenderer> normal = new List<SpriteRenderer> { body, Renderer("Road", t) };
        road.Set("EndPoint", endPoint)
            .Set("Walls", new List<GameObject> { Renderer("WallLeft", t, false).gameObject, Renderer("WallRight", t, false).gameObject })
            .Set("normalRoads", normal)
            .Set("perfectRoads", new List<SpriteRenderer> { Renderer("PerfectRoad", t) })
            .Set("enterCollider", enter);

        if (arc == 0)
        {
            GameObject arrows = S.Make("Arrows", t);
            arrows.SetActive(false);
            road.Set("arrows", arrows).Set("arrowSprites", new List<SpriteRenderer> { Renderer("Arrow1", arrows.transform), Renderer("Arrow2", arrows.transform) });
            return road;
        }

        road.Set("PivotPoint", Point("PivotPoint", t, pivot, 0));
        Pin pin = S.Add<Pin>("Pin", t);
        pin.transform.localPosition = pivot;
        pin.gameObject.AddComponent<SpriteRenderer>().sprite = S.Sprite("Pin");
        road.Pin = pin.Set("pinJoint", pin.gameObject.AddComponent<HingeJoint2D>());

        PointIndexText index = S.Add<PointIndexText>("PointIndexText", t);
        index.transform.localPosition = pivot;
        index.Set("text", index.gameObject.AddComponent<TextMeshPro>());
        road.Set("RoadIndexText", index);

        PointCollider exit = Point("PointCollider", t, end, -arc).gameObject.AddComponent<PointCollider>();
        BoxCollider2D exitBox = exit.gameObject.AddComponent<BoxCollider2D>();
        exitBox.isTrigger = true;
        exitBox.offset = new Vector2(0, -0.1f);
        exitBox.size = new Vector2(RoadWidth, 0.2f);
        exit.PointIndex = index;

        if (road is RoadBackTurn)
        {
            exit.IsSortChanger = true;
            SpriteRenderer enterRoad = Renderer("EnterRoad", t), exitRoad = Renderer("ExitRoad", t);
            exitRoad.transform.localPosition = end;
            normal.Add(enterRoad);
            normal.Add(exitRoad);
            road.Set("EnterRoad", enterRoad.transform).Set("ExitRoad", exitRoad.transform)
                .Set("PerfectPoint", Point("PerfectPoint", t, end, -arc));
        }
        return road;
    }

    // The point at `angle` degrees clockwise along a circle of `radius` around pivot, from the entry side.
    static Vector2 Arc(Vector2 pivot, float radius, float angle)
    {
        float a = (180f - angle) * Mathf.Deg2Rad;
        return pivot + radius * new Vector2(Mathf.Cos(a), Mathf.Sin(a));
    }

    static MissionButton BuildMissionButton()
    {
        RectTransform root = S.UI("MissionButton", Root);
        MissionButton button = root.gameObject.AddComponent<MissionButton>();
        Image background = root.gameObject.AddComponent<Image>();
        RectTransform reward = S.UI("RewardGroup", root), detail = S.UI("DetailGroup", root);
        Image progressBackground = S.Image("ProgressBackground", detail);
        Image claimedTick = S.Image("ClaimedTick", root);
        Button skip = S.Button("SkipButton", detail, button.SkipButtonPressed);
        claimedTick.gameObject.SetActive(false);
        return button.Set("explanationText", S.Text("ExplanationText", root))
            .Set("progressText", S.Text("ProgressText", progressBackground.transform))
            .Set("numberText", S.Text("NumberText", root))
            .Set("rewardAmountText", S.Text("RewardAmountText", reward))
            .Set("skippedText", S.Text("SkippedText", root, "SKIPPED"))
            .Set("background", background)
            .Set("claimedTick", claimedTick)
            .Set("progressBackground", progressBackground)
            .Set("skipButton", skip)
            .Set("skipPriceText", S.Text("SkipPriceText", skip.transform))
            .Set("claimButton", S.Button("ClaimButton", root, button.ClaimButtonPressed))
            .Set("rewardGroup", reward.gameObject)
            .Set("detailGroup", detail.gameObject)
            .Set("rubyIcon", S.Image("RubyIcon", reward).transform);
    }

    static MarketCarItem BuildMarketCarItem()
    {
        RectTransform root = S.UI("MarketCarItem", Root);
        MarketCarItem item = root.gameObject.AddComponent<MarketCarItem>();
        Button tap = root.gameObject.AddComponent<Button>();
        tap.targetGraphic = root.gameObject.AddComponent<Image>();
        UnityEditor.Events.UnityEventTools.AddPersistentListener(tap.onClick, item.OnTap);

        Button instagram = S.Button("InstagramButton", root, item.InstagramButtonPressed);
        Button video = S.Button("VideoButton", root, item.VideoButtonPressed);
        Button buy = S.Button("BuyButton", root, item.BuyButtonPressed);
        Image selected = S.Image("SelectedIcon", root);
        selected.gameObject.AddComponent<Animator>();
        return item.Set("belvotecInstagram", S.Sprite("DeveloperInstagram"))
            .Set("rubyInstagram", S.Sprite("StudioInstagram"))
            .Set("carShadow", S.Image("CarShadow", root))
            .Set("carImage", S.Image("CarImage", root))
            .Set("instagramButtonBg", instagram.GetComponent<Image>())
            .Set("priceText", S.Text("PriceText", buy.transform))
            .Set("videoText", S.Text("VideoText", video.transform))
            .Set("instagramButton", instagram.gameObject)
            .Set("videoButton", video.gameObject)
            .Set("dailyButton", S.Button("DailyButton", root, null).gameObject)
            .Set("selectButton", S.Button("SelectButton", root, item.SelectButtonPressed).gameObject)
            .Set("selectedIcon", selected.gameObject)
            .Set("buyButton", buy.gameObject.AddComponent<MarketBuyButton>().Set("buttonBackground", buy.GetComponent<Image>()));
    }

    static DailyRewardsPopup BuildDailyRewardsPopup()
    {
        RectTransform root = S.UI("DailyRewardsPopup", Root);
        DailyRewardsPopup popup = root.gameObject.AddComponent<DailyRewardsPopup>();
        root.gameObject.AddComponent<Image>();
        RectTransform rewardPanel = S.UI("RewardPanel", root);
        S.Text("Title", rewardPanel, "DAILY REWARDS");
        List<DailyRewardButton> days = new List<DailyRewardButton>();
        for (int day = 1; day <= 5; day++)
        {
            Image image = S.Image("Day" + day, rewardPanel);
            image.gameObject.AddComponent<Animator>();
            DailyRewardButton button = image.gameObject.AddComponent<DailyRewardButton>();
            S.Text("DayText", image.transform, "DAY " + day);
            RectTransform amount = S.UI("AmountGroup", image.transform);
            button.Set("amountText", S.Text("AmountText", amount)).Set("rewardDay", day)
                .Set("amountGroup", amount.gameObject).Set("rubyIcon", S.Image("RubyIcon", amount));
            if (day == 5)
            {
                RectTransform car = S.UI("CarGroup", image.transform);
                car.gameObject.SetActive(false);
                button.Set("carGroup", car.gameObject).Set("carShadow", S.Image("CarShadow", car)).Set("carImage", S.Image("CarImage", car));
            }
            days.Add(button);
        }

        RectTransform unlocked = S.UI("CarUnlockedPanel", root);
        unlocked.gameObject.SetActive(false);
        RectTransform carGroup = S.UI("CarGroup", unlocked);
        return popup.Set("buttons", days)
            .Set("claimButton", S.Button("ClaimButton", rewardPanel, popup.OKButtonPressed))
            .Set("rewardPanel", rewardPanel.gameObject)
            .Set("carUnlockedPanel", unlocked.gameObject)
            .Set("carGroup", carGroup.gameObject)
            .Set("CarClaimShadow", S.Image("CarClaimShadow", carGroup))
            .Set("CarClaimImage", S.Image("CarClaimImage", carGroup))
            .Set("carUnlockedText", S.Text("CarUnlockedText", unlocked, "NEW CAR UNLOCKED!").gameObject);
    }

    // A ScrollRect with its content object under `parent`.
    static ScrollRect Scroll(string name, Transform parent)
    {
        ScrollRect scroll = S.UI(name, parent).gameObject.AddComponent<ScrollRect>();
        scroll.gameObject.AddComponent<Image>();
        scroll.content = S.UI("Content", scroll.transform);
        return scroll;
    }

    static MissionsPopup BuildMissionsPopup()
    {
        RectTransform root = S.UI("MissionsPopup", Root);
        MissionsPopup popup = root.gameObject.AddComponent<MissionsPopup>();
        root.gameObject.AddComponent<Image>();
        S.Text("Title", root, "MISSIONS");
        ScrollRect scroll = Scroll("Scroll", root);
        S.Button("CloseButton", root, popup.CloseButtonPressed);
        return popup.Set("missionsList", scroll.content).Set("scroll", scroll);
    }

    static PopupMarket BuildPopupMarket()
    {
        RectTransform root = S.UI("PopupMarket", Root);
        PopupMarket popup = root.gameObject.AddComponent<PopupMarket>();
        root.gameObject.AddComponent<Image>();
        S.Text("Title", root, "GARAGE");
        ScrollRect scroll = Scroll("Scroll", root);
        MarketHandler handler = scroll.gameObject.AddComponent<MarketHandler>();
        scroll.gameObject.AddComponent<ScrollHapticController>().Set("scrollRect", scroll);

        Button bonus = S.Button("RubyBonusButton", root, null);
        RubyBonusButton rubyBonus = bonus.gameObject.AddComponent<RubyBonusButton>();
        rubyBonus.Set("bonusAmountText", S.Text("BonusAmountText", bonus.transform));
        UnityEditor.Events.UnityEventTools.AddPersistentListener(bonus.onClick, rubyBonus.OnTap);

        Button random = S.Button("UnlockRandomButton", root, handler.UnlockRandomPressed);
        handler.Set("contentTransform", scroll.content)
            .Set("marketButtonTemplate", MarketCarItem)
            .Set("rubyBonusButton", rubyBonus)
            .Set("unlockRandomButton", random.gameObject.AddComponent<UnlockRandomButton>().Set("buttonBackground", random.GetComponent<Image>()))
            .Set("randomText", S.Text("RandomText", random.transform, "UNLOCK RANDOM"))
            .Set("randomUnlockPriceText", S.Text("RandomUnlockPriceText", random.transform));
        S.Button("CloseButton", root, popup.CloseButtonPressed);
        return popup.Set("marketHandler", handler).Set("rubyBonusButton", rubyBonus);
    }
}
