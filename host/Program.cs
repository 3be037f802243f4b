// The console host: plays Unity's part for the game's scripts. It builds the scenes (Scenes), loads "MainMenu", and turns each
// line of standard input into what a touch or a key does, then runs the frames on the engine stand-in.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Start();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null) Execute(line);
        if (!Engine.quit) Application.Quit();
    }

    /// <summary>Loads the first scene, as Unity does when the game starts.</summary>
    public static void Start()
    {
        Application.bundleIdentifier = "com.example.covershooter";
        Application.companyName = "Example Studio";
        Scenes.Register();
        SceneManager.LoadScene("MainMenu");
        Engine.Frame();
        Engine.Frame();
    }

    /// <summary>One command: tap, down, up, drag, key, slide, toggle, wait, show or quit.</summary>
    public static void Execute(string line)
    {
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        string rest = string.Join(" ", words.Skip(1));
        switch (words[0])
        {
            case "tap": Press(rest, false, false); break;
            case "down": Press(rest, true, false); break;
            case "up": Press(rest, true, true); break;
            case "drag": Drag(words); break;
            case "key":
                KeyCode key;
                if (Enum.TryParse(rest, true, out key) && Enum.IsDefined(typeof(KeyCode), key)) Engine.PressKey(key);
                else Console.WriteLine("No key " + rest);
                Engine.Frame();
                break;
            case "slide":
            case "toggle": Change(words); break;
            case "wait":
                float seconds;
                if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) Console.WriteLine("wait SECONDS");
                for (int i = 0; i < Math.Round(seconds / Engine.FrameTime) && !Engine.quit; i++) Engine.Frame();
                break;
            case "show": Show(); break;
            case "quit": Application.Quit(); break;
            default: Console.WriteLine("Commands: tap NAME, down NAME, up NAME, drag DX DY, key K, slide NAME VALUE, toggle NAME, wait SECONDS, show, quit"); break;
        }
    }

    static bool Blocked()
    {
        EventSystem events = Object.FindObjectOfType<EventSystem>();
        if (events && events.enabled) return false;
        Console.WriteLine("Input is blocked");
        return true;
    }

    // A button's click, or the pointer events of a held button; releasing a held button also clicks it.
    static void Press(string name, bool pointer, bool release)
    {
        GameObject go = GameObject.Find(name);
        Button button = go ? go.GetComponent<Button>() : null;
        ClickHold hold = go ? go.GetComponent<ClickHold>() : null;
        if (!button || (pointer && !hold)) Console.WriteLine("No " + (pointer ? "held button " : "button ") + name);
        else if (!button.interactable) Console.WriteLine(name + " is not interactable");
        else if (!Blocked())
        {
            if (pointer && !release) hold.OnPointerDown();
            if (release) hold.OnPointerUp();
            if (!pointer || release) Object.FindObjectOfType<TransitionManager>().Click(go);
        }
        Engine.Frame();
    }

    // A drag over five frames on the touch area: TouchPad.OnDrag, and the drag event wired to Player.HandleCamera.
    static void Drag(string[] words)
    {
        float dx, dy;
        TouchPad pad = Object.FindObjectOfType<TouchPad>();
        if (words.Length != 3 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out dx)
            || !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out dy)) Console.WriteLine("drag DX DY");
        else if (!pad) Console.WriteLine("Nothing to drag here");
        else if (!Blocked())
        {
            for (int i = 0; i < 5; i++)
            {
                pad.OnDrag(new PointerEventData(Object.FindObjectOfType<EventSystem>()) { delta = new Vector2(dx / 5f, dy / 5f) });
                Engine.Frame();
                GameObject player = GameObject.FindWithTag("Player");
                if (player) player.GetComponent<Player>().HandleCamera();
            }
            return;
        }
        Engine.Frame();
    }

    // slide NAME VALUE or toggle NAME: set the control, then the handler the scene wires to it.
    static void Change(string[] words)
    {
        bool slide = words[0] == "slide";
        float value = 0f;
        string name = string.Join(" ", words.Skip(1).Take(words.Length - (slide ? 2 : 1)));
        GameObject go = GameObject.Find(name);
        if (slide && !float.TryParse(words.Last(), NumberStyles.Float, CultureInfo.InvariantCulture, out value)) Console.WriteLine("slide NAME VALUE");
        else if (!go || !Scenes.events.ContainsKey(go) || (slide ? !go.GetComponent<Slider>() : !go.GetComponent<Toggle>())) Console.WriteLine("No " + (slide ? "slider " : "toggle ") + name);
        else if (!Blocked())
        {
            if (slide) go.GetComponent<Slider>().value = value;
            else go.GetComponent<Toggle>().isOn = !go.GetComponent<Toggle>().isOn;
            Scenes.events[go]();
        }
        Engine.Frame();
    }

    /// <summary>The screen as text: the active panels and controls of every canvas, with texts, fills and values.</summary>
    static void Show()
    {
        Console.WriteLine("Scene " + SceneManager.GetActiveScene().name);
        foreach (Canvas canvas in Object.FindObjectsOfType<Canvas>()) Show(canvas.transform, "");
    }

    static void Show(Transform t, string indent)
    {
        if (!t.gameObject.activeSelf) return;
        string line = indent + t.name;
        Text text = t.GetComponent<Text>();
        Image image = t.GetComponent<Image>();
        Slider slider = t.GetComponent<Slider>();
        Toggle toggle = t.GetComponent<Toggle>();
        ButtonTransition button = t.GetComponent<ButtonTransition>();
        if (text) line += " \"" + text.text + "\"";
        if (image && image.fillAmount < 1f) line += " fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture);
        if (slider) line += " value " + slider.value.ToString("0.00", CultureInfo.InvariantCulture);
        if (toggle) line += toggle.isOn ? " on" : " off";
        if (button && button.locked) line += " (locked)";
        Console.WriteLine(line);
        for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), indent + "  ");
    }
}
