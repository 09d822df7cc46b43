using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The console host: boots the game and plays it from typed commands, one a line.
public static class Program
{
    const string Help = "commands: hold, release, tap, wait <seconds>, click <object name> [n], key <KeyCode>, pause, resume, look, quit";

    public static void Main(string[] args)
    {
        if (args.Length > 0 && args[0] == "toolkit")
        {
            ToolkitExample.Run();
            return;
        }

        Boot(Environment.GetEnvironmentVariable("PREFS_FILE") ?? "game.prefs.json");
        Host.Log(Help);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                if (!Execute(line)) return;
            }
            catch (Exception e)
            {
                Host.Log(e.ToString());
            }
        }
        Execute("quit");
    }

    // A fresh engine, the PlayerPrefs file (memory when null), the boot scene, then frames until GameScene has started.
    public static void Boot(string prefsPath = null)
    {
        Host.Reset();
        if (prefsPath != null) Host.UsePrefsFile(prefsPath);
        Scenes.Register();
        Host.LoadBootScene("Boot");
        for (int i = 0; i < 10 && Enumerable.Range(0, SceneManager.sceneCount).All(s => SceneManager.GetSceneAt(s).name != "GameScene"); i++)
            Host.Step();
        Host.Step();
    }

    // Runs one console command; false on quit.
    public static bool Execute(string line)
    {
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        Host.Log("> " + line.Trim());
        switch (words[0])
        {
            case "hold":
                Host.PointerDown(new Vector2(Screen.width / 2f, Screen.height / 2f));
                Host.Step();
                break;
            case "release":
                Host.PointerUp();
                Host.Step();
                break;
            case "tap":
                Host.PointerDown(new Vector2(Screen.width / 2f, Screen.height / 2f));
                for (int i = 0; i < 3; i++) Host.Step();
                Host.PointerUp();
                Host.Step();
                break;
            case "wait":
                Host.Run(words.Length > 1 ? float.Parse(words[1], CultureInfo.InvariantCulture) : 1f);
                break;
            case "click":
                Click(words.Length > 1 ? words[1] : "", words.Length > 2 ? int.Parse(words[2]) : 1);
                break;
            case "key":
                Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words.Length > 1 ? words[1] : "None", true));
                Host.Step();
                break;
            case "pause":
                Host.Pause(true);
                break;
            case "resume":
                Host.Pause(false);
                break;
            case "look":
                Look();
                break;
            case "quit":
                Host.Quit();
                return false;
            default:
                Host.Log(Help);
                break;
        }
        return true;
    }

    static Button[] ActiveButtons()
    {
        return UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.isActiveAndEnabled && b.interactable).ToArray();
    }

    static void Click(string name, int n)
    {
        Button button = ActiveButtons().Where(b => b.gameObject.name == name).Skip(n - 1).FirstOrDefault();
        if (button == null)
        {
            Host.Log("no active interactable button named " + name + (n > 1 ? " #" + n : ""));
            return;
        }
        button.onClick.Invoke();
        Host.Step();
    }

    static void Look()
    {
        foreach (TMP_Text text in UnityEngine.Object.FindObjectsOfType<TMP_Text>().Where(t => t.isActiveAndEnabled))
            Host.Log(text.gameObject.name + ": " + text.text);
        Host.Log("buttons: " + string.Join(", ", ActiveButtons().Select(b => b.gameObject.name)));
        Car car = UnityEngine.Object.FindObjectOfType<Car>();
        if (car == null || !GameManager.Instance.IsStarted || GameManager.Instance.IsFinished) return;
        RoadObject road = RoadFactory.Instance.GetActiveRoad();
        Vector3 position = car.transform.position;
        string turn = road == null ? "no lit turn" : string.Format(CultureInfo.InvariantCulture, "lit turn: {0}, entry {1:0.0} away, exit heading {2}",
            road.GetRoadType(), Vector2.Distance(position, road.transform.position), Heading(road.GetEndPoint()));
        Host.Log(string.Format(CultureInfo.InvariantCulture, "car: ({0:0.00}, {1:0.00}) heading {2}, rope {3}; {4}",
            position.x, position.y, Heading(car.transform), car.HasActiveRopeConnection ? "on" : "off", turn));
    }

    // Degrees counter-clockwise from +x of the way the object faces (its up), 0 to 359.
    static int Heading(Transform t) => Mathf.RoundToInt(Mathf.Repeat(Mathf.Atan2(t.up.y, t.up.x) * Mathf.Rad2Deg, 360f)) % 360;
}
