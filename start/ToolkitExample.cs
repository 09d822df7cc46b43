using System;
using System.Collections.Generic;
using System.Linq;
using GarnoNo;
using GarnoNo.iTweenSamples;
using GarnoNo.Popup;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static SceneTools;
using Object = UnityEngine.Object;

/// Builds the toolkit's parts that the game does not place, drives them and prints what they did.
public static class ToolkitExample
{
    /// <summary>
    /// Set by PopupRig and read by the three earnings steps after it, so PopupRig must run first.
    /// </summary>
    static PopupOfflineEarnings popupTemplate;
    static PopupIdleOfflineEarnings idlePopupTemplate;

    public static void Run()
    {
        Host.Reset();
        Host.Log("== OfflineEarningsHandler");
        // No Reset between these four steps: the pool, PopupManager and templates that PopupRig
        // builds serve the three steps after it.
        PopupRig();
        OfflineEarnings();
        ShortAbsence();
        IdleEarnings();

        Part("OnScreenJoystick through InputManager", () => Joystick());
        Part("RGInputField", () => InputField());
        Part("iTween samples", () => Samples());
    }

    static void Part(string title, Action run)
    {
        // Each later part starts from a Reset and builds everything it uses.
        Host.Reset();
        Host.Log("== " + title);
        run();
    }

    // PopupManager over a canvas scaled to world units (100 px a unit), a dark background, a pool of
    // UIRubyPieces and the two popup templates under an inactive root; one frame so the pools exist.
    public static void PopupRig()
    {
        Host.Build(() =>
        {
            Transform templates = Make("Templates").transform;
            // Inactive, so the templates are only copied; the popup lookups below rely on finding
            // the shown popup, not a template.
            templates.gameObject.SetActive(false);
            UIRubyPiece piece = UI("UIRubyPiece", templates).gameObject.AddComponent<UIRubyPiece>();
            piece.gameObject.AddComponent<Image>();
            piece.gameObject.AddComponent<Rigidbody2D>();
            popupTemplate = Popup<PopupOfflineEarnings>(templates);
            popupTemplate.WillSpawnRubies = true;
            idlePopupTemplate = Popup<PopupIdleOfflineEarnings>(templates);
            idlePopupTemplate.WillAbbrivate = true;

            ObjectPooler pooler = Add<ObjectPooler>("ObjectPooler");
            pooler.ItemsToPool = new List<ObjectPoolItem> { new ObjectPoolItem { ObjectToPool = piece, AmountToPool = 50, ShouldExpand = true } };
            pooler.PooledObjects = new List<PoolableObject>();

            RectTransform canvas = UI("PopupCanvas", null);
            canvas.localScale = Vector3.one * 0.01f;
            RawImage blur = UI("BlurImage", canvas).gameObject.AddComponent<RawImage>();
            blur.gameObject.SetActive(false);
            Image dark = Image("DarkBackground", canvas);
            dark.gameObject.SetActive(false);
            Add<PopupManager>("PopupManager").Set("parent", canvas).Set("blurImage", blur).Set("darkBackground", dark)
                .bgType = PopupBackgroundType.WithDarkBG;
        });
        Host.Step();
    }

    static T Popup<T>(Transform parent) where T : PopupOfflineEarnings
    {
        T popup = UI(typeof(T).Name, parent).gameObject.AddComponent<T>();
        RectTransform content = UI("Content", popup.transform);
        // CountUp and the click code take the first TextMeshProUGUI and the first Button under the
        // popup, so each template holds just one of each.
        return popup.Set("content", content.gameObject).Set("amountText", Text("AmountText", content, "0"))
            .Set("collectButton", Button("CollectButton", content, popup.OnCollectButtonTap));
    }

    static OfflineEarningsHandler Handler(PopupOfflineEarnings template, DateTime away)
    {
        // Stored as a UTC file-time string before the handler is added, so it is in place whenever
        // the handler reads it.
        PlayerPrefs.SetString("Timestamp", away.ToFileTimeUtc().ToString());
        OfflineEarningsHandler handler = null;
        Host.Build(() => handler = Add<OfflineEarningsHandler>("OfflineEarningsHandler")
            .Set("RubyPosition", Image("RubyIcon", null)).Set("offlineEarningsPopUpTemplate", template));
        return handler;
    }

    // Two hours away, capped at an hour, 5 rubies a second: the popup counts up, collect hands the
    // amount over and the spawned rubies fall back into the pool.
    public static (ulong calculated, string shown, ulong collected, int spawned, int activeAfter) OfflineEarnings()
    {
        ulong calculated = 0, collected = 0;
        // 7200 s away is over the 3600 s cap; at 5 a second the capped amount is 3600 × 5 = 18000.
        Handler(popupTemplate, DateTime.UtcNow.AddHours(-2))
            .SetMaximumSecondsAllowed(3600).SetRubiesPerSecond(5).SetMinimumSecondsToShowPanel(300)
            .AddOnCalculationFinish(amount => calculated = amount)
            .AddOnCollectButtonPress(amount => collected = amount)
            .AddOnShortTermEarnings(amount => Host.Log("short-term callback: " + amount))
            .ShowOfflineEarnings();
        Host.Log("2 h away, max 3600 s, 5 rubies/s -> calculated " + calculated);

        PopupOfflineEarnings popup = Object.FindObjectOfType<PopupOfflineEarnings>();
        string shown = CountUp(popup);
        // The only Button under the popup is the collect button.
        popup.GetComponentInChildren<Button>().onClick.Invoke();
        int spawned = ActivePieces();
        Host.Log($"collect clicked -> collect callback got {collected}, {spawned} rubies spawned");
        // Four one-second runs show the pieces going inactive again; the tuple's last value counts
        // those still active after them.
        for (int second = 1; second <= 4; second++)
        {
            Host.Run(1f);
            Host.Log($"  {second} s later: {ActivePieces()} rubies falling, popup {(popup == null ? "closed" : "open")}");
        }
        return (calculated, shown, collected, spawned, ActivePieces());
    }

    // A minute away, below the 300 s minimum: the short-term callback gets it and no popup opens.
    public static (ulong shortTerm, bool popupShown) ShortAbsence()
    {
        ulong shortTerm = 0;
        // 60 s is under the 300 s minimum.
        Handler(popupTemplate, DateTime.UtcNow.AddMinutes(-1))
            .SetMaximumSecondsAllowed(3600).SetRubiesPerSecond(5).SetMinimumSecondsToShowPanel(300)
            .AddOnCalculationFinish(amount => { }).AddOnShortTermEarnings(amount => shortTerm = amount)
            .ShowOfflineEarnings();
        Host.Step();
        // A PopupIdleOfflineEarnings would also match here, as would a popup left over from
        // OfflineEarnings, so that popup has to be gone by now.
        bool popupShown = Object.FindObjectOfType<PopupOfflineEarnings>() != null;
        Host.Log($"1 min away, minimum 300 s -> short-term callback got {shortTerm}, popup shown: {popupShown}");
        return (shortTerm, popupShown);
    }

    // The idle variant counts the whole ulong and abbreviates it: 500 rubies/s capped at 3000 s.
    public static string IdleEarnings()
    {
        ulong collected = 0;
        // Capped at 3000 s, this gives 3000 × 500 = 1500000.
        Handler(idlePopupTemplate, DateTime.UtcNow.AddHours(-2))
            .SetMaximumSecondsAllowed(3000).SetRubiesPerSecond(500)
            .AddOnCalculationFinish(amount => Host.Log("idle popup, 2 h away, max 3000 s, 500 rubies/s -> calculated " + amount))
            .AddOnCollectButtonPress(amount => collected = amount)
            .ShowOfflineEarnings();
        PopupIdleOfflineEarnings popup = Object.FindObjectOfType<PopupIdleOfflineEarnings>();
        string shown = CountUp(popup);
        popup.GetComponentInChildren<Button>().onClick.Invoke();
        // Destroy is only scheduled, so a frame has to pass before popup == null can read as
        // closed.
        Host.Step();
        Host.Log($"collect clicked -> collect callback got {collected}, popup {(popup == null ? "closed" : "open")}");
        return shown;
    }

    static string CountUp(PopupOfflineEarnings popup)
    {
        TextMeshProUGUI amount = popup.GetComponentInChildren<TextMeshProUGUI>();
        Button collect = popup.GetComponentInChildren<Button>();
        Host.Log($"  popup shows {amount.text}, collect {(collect.interactable ? "on" : "off")}");
        // At most 10 half-second runs, 5 s in all; this ends early once collect turns
        // interactable, and otherwise returns the text at 5 s.
        for (int i = 0; i < 10 && !collect.interactable; i++)
        {
            Host.Run(0.5f);
            Host.Log($"  +{(i + 1) * 0.5f:0.0} s: {amount.text}, collect {(collect.interactable ? "on" : "off")}");
        }
        return amount.text;
    }

    static int ActivePieces() => ObjectPooler.Instance.PooledObjects.Count(piece => piece.gameObject.activeInHierarchy);

    // Press, drag 30 px right (range 50), then release: the axes as InputManager reads them each frame.
    public static (Vector2 held, List<float> easing) Joystick()
    {
        Host.Build(() =>
        {
            Add<EventSystem>("EventSystem");
            Image joystick = Image("Joystick", null);
            OnScreenJoystick stick = joystick.gameObject.AddComponent<OnScreenJoystick>();
            stick.JoystickHead = Image("JoystickHead", joystick.transform);
            stick.SmoothingSpeed = 10f;
            InputManager input = Add<InputManager>("InputManager");
            input.IsScreenJoystickActive = true;
            input.OnScreenJoystick = stick;
        });
        Host.Step();

        Vector2 start = new Vector2(300, 500);
        Host.PointerDown(start);
        Host.Step();
        Host.PointerMove(start + new Vector2(30, 0));
        Host.Step();
        // 30 px of the 50 px range is 0.6 of full travel.
        Vector2 held = new Vector2(InputManager.Horizontal, InputManager.Vertical);
        Host.Log($"pointer down at {start}, moved 30 right -> Horizontal {held.x:0.###}, Vertical {held.y:0.###}");

        Host.PointerUp();
        List<float> easing = new List<float>();
        // The frame == 1 test keeps Last() off the empty list; the loop ends on the first exact 0
        // or after 120 frames.
        for (int frame = 1; frame <= 120 && (frame == 1 || easing.Last() != 0f); frame++)
        {
            Host.Step();
            easing.Add(InputManager.Horizontal);
            // Logs frames 1, 6, 11 and so on, plus the frame that reaches 0.
            if (frame % 5 == 1 || InputManager.Horizontal == 0f)
                Host.Log($"  released, frame {frame}: Horizontal {InputManager.Horizontal:0.####}");
        }
        return (held, easing);
    }

    // The placeholder hides while the field is selected and comes back when something else is.
    public static (bool onSelect, bool onDeselect) InputField()
    {
        RGInputField field = null;
        GameObject other = null;
        Host.Build(() =>
        {
            Add<EventSystem>("EventSystem");
            field = UI("NameField", null).gameObject.AddComponent<RGInputField>();
            field.placeholder = Text("Placeholder", field.transform, "Enter name...");
            other = Button("OkButton", null, null).gameObject;
        });
        Host.Log("placeholder shown: " + field.placeholder.enabled);
        // No frame runs between Select and the read, so the placeholder has to change during the
        // select call itself.
        field.Select();
        bool onSelect = field.placeholder.enabled;
        Host.Log("field selected -> placeholder shown: " + onSelect);
        EventSystem.current.SetSelectedGameObject(other);
        bool onDeselect = field.placeholder.enabled;
        Host.Log("OkButton selected -> placeholder shown: " + onDeselect);
        return (onSelect, onDeselect);
    }

    // MoveSample ping-pongs 2 units along x, RotateSample a quarter turn about x.
    public static List<(float time, float x, float angle)> Samples()
    {
        MoveSample move = null;
        RotateSample rotate = null;
        Host.Build(() => { move = Add<MoveSample>("MoveSample"); rotate = Add<RotateSample>("RotateSample"); });
        var samples = new List<(float, float, float)>();
        for (int i = 1; i <= 8; i++)
        {
            Host.Run(0.3f);
            Vector3 up = rotate.transform.up;
            // A turn of a about x takes up from (0, 1, 0) to (0, cos a, sin a), so this gives a in
            // -180..180; a quarter turn reads 90.
            float angle = Mathf.Atan2(up.z, up.y) * Mathf.Rad2Deg;
            samples.Add((Time.time, move.transform.position.x, angle));
            Host.Log($"  t={Time.time:0.0} s: MoveSample x {move.transform.position.x:0.00}, RotateSample about x {angle:0.0} deg");
        }
        return samples;
    }
}
