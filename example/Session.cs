using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

/// <summary>
/// The host's part: loads the game scene, delivers each typed command as the input action it names,
/// runs frames of 0.02 s and shows the screen.
/// </summary>
public class Session
{
    public const double Frame = 0.02;
    public readonly GameScene Scene = GameScene.Load();
    double clock;

    public const string Help = "commands: wait S | move X Y | run on|off | runbutton on|off | look DX DY | pickup | use | shoot | " +
        "spray on|off | repair on|off | vent | musicbox | mouse X Y | esc | status";

    /// <summary>Runs one command line and returns what it prints.</summary>
    public string Do(string line)
    {
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return "";
        try
        {
            return Command(w[0], w.Skip(1).ToArray());
        }
        catch (FormatException)
        {
            return "error: bad number in '" + line.Trim() + "'\n";
        }
    }

    string Command(string name, string[] a)
    {
        switch (name)
        {
            case "status": return Screen();
            case "wait":
                Run((int)Math.Round(Number(a, 0) / Frame));
                return Screen();
            case "move":
                var move = Context(InputActionPhase.Performed, new Vector2(Number(a, 0), Number(a, 1)));
                Scene.Controller.OnMove(move);
                Scene.WalkerScript.OnMove(move);
                break;
            case "run": Scene.Controller.OnRun(Switch(a)); break;
            case "runbutton":
                if (Switch(a).started) Scene.RunButton.OnPointerDown(new PointerEventData());
                else Scene.RunButton.OnPointerUp(new PointerEventData());
                break;
            case "look":
                var start = new Vector2(Camera.Width / 2, Camera.Height / 2);
                Scene.TouchField.OnPointerDown(new PointerEventData { position = start });
                Scene.TouchField.OnDrag(new PointerEventData { position = start + new Vector2(Number(a, 0), Number(a, 1)) });
                Run(1);
                Scene.TouchField.OnPointerUp(new PointerEventData { position = start });
                break;
            case "pickup": Scene.Hands.InteractablePickup(Context(InputActionPhase.Started)); break;
            case "use":
                Mouse.current.leftButton.Press();
                Scene.Hands.UseItem(Context(InputActionPhase.Started));
                break;
            case "shoot": Scene.Pistol.Shoot(); break;
            case "spray": Scene.Hands.HoldSpray(Switch(a)); break;
            case "repair": Scene.Hands.HoldRepairElectricity(Switch(a)); break;
            case "vent": Scene.Controller.OnInteractVent(Context(InputActionPhase.Started)); break;
            case "musicbox": Scene.Controller.OnInteractMusicBox(Context(InputActionPhase.Started)); break;
            case "mouse": Mouse.current.position.Set(new Vector2(Number(a, 0), Number(a, 1))); break;
            case "esc": Keyboard.current.escapeKey.Press(); break;
            default: return "error: unknown command '" + name + "'; " + Help + "\n";
        }
        Run(1);
        return "";
    }

    public void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Host.RunFrame(Frame);
            clock += Frame;
        }
    }

    static float Number(string[] a, int i) =>
        float.Parse(i < a.Length ? a[i] : throw new FormatException(), NumberStyles.Float, CultureInfo.InvariantCulture);

    static InputAction.CallbackContext Context(InputActionPhase phase, object value = null) => new InputAction.CallbackContext(phase, value);

    static InputAction.CallbackContext Switch(string[] a) =>
        a.Length == 1 && (a[0] == "on" || a[0] == "off") ? Context(a[0] == "on" ? InputActionPhase.Started : InputActionPhase.Canceled)
        : throw new FormatException();

    /// <summary>What the HUD and the world show now, and the sounds started since the last screen.</summary>
    public string Screen()
    {
        var s = new StringBuilder();
        void Line(string format, params object[] args) => s.AppendLine(string.Format(CultureInfo.InvariantCulture, format, args));
        GameScene g = Scene;
        Line("time {0:F2} s | scene {1}", clock, SceneManager.GetActiveScene().name);
        if (!g.Player)
        {
            Line("objects: {0}", string.Join(", ", UnityEngine.Object.FindObjectsByType<Transform>(FindObjectsSortMode.None)
                .Where(t => t.parent == null).Select(t => t.name)));
        }
        else
        {
            Line("clock {0} | day timer {1:F2} of {2:F0}, day {3} | banner {4}", g.Clock.text, g.GameMaster.timer, g.GameMaster.dayDuration,
                g.GameMaster.currentDay, g.DayBanner.activeInHierarchy ? "\"" + g.DayText.text + "\"" : "hidden");
            Line("stamina {0:F1} | bar {1} fill {2:F2}", g.Controller.currentStamina, Shown(g.StaminaBar), g.StaminaBar.GetComponent<UnityEngine.UI.Image>().fillAmount);
            Line("bars angry {0:F1} smile {1:F1} sad {2:F1} | fills {3:F2} {4:F2} {5:F2}", g.Angry.GetCurrentHealth(), g.Smile.GetCurrentHealth(),
                g.Sad.GetCurrentHealth(), g.AngryBar.fillAmount, g.SmileBar.fillAmount, g.SadBar.fillAmount);
            Line("music box level {0:F2} | fills {1} | camera priority {2} | winding {3}", g.MusicBox.GetCurrentLevel(),
                string.Join(" ", g.MusicBoxFills.Select(i => i.fillAmount.ToString("F2", CultureInfo.InvariantCulture))), g.MusicBoxCamera.Priority,
                g.MusicBox.GetComponentInChildren<RotateBox>().enabled ? "on" : "off");
            Line("power {0} | lights {1} | flashlight {2} | grading {3} | hold UI {4} \"{5}\"", g.Power.IsPowerOn() ? "on" : "off",
                string.Join(",", g.Lights.Select(l => l.enabled ? "on" : "off")), Shown(g.Flashlight),
                g.Volume.profile.components.Count > 0 && g.Volume.profile.components[0] is UnityEngine.Rendering.Universal.LiftGammaGain lgg
                && lgg.lift.overrideState ? "outage" : "normal", Shown(g.HoldUI), g.HoldText.text);
            Line("prompt {0} \"{1}\" | cursor {2} | held {3}", Shown(g.InteractUI), g.PromptText.text, Cursor.lockState,
                g.Hands.currentItem ? g.Hands.currentItem.name : "none");
            Vector3 away = (g.Panel.transform.position - g.View.transform.position).normalized;
            Line("tv {0} | insects {1} | fade {2:F2} | game over panel {3} | info panel {4:F1} deg off the camera",
                g.Channels.FirstOrDefault(c => c.activeSelf)?.name ?? "dark", g.Insects.GetActiveInsectCount(), g.Fade.alpha, Shown(g.GameOverPanel),
                Math.Acos(Mathf.Clamp(Vector3.Dot(g.Panel.transform.forward, away), -1f, 1f)) * Mathf.Rad2Deg);
            Line("chasers: {0}", string.Join(", ", UnityEngine.Object.FindObjectsByType<HealthAI>(FindObjectsSortMode.None)
                .Select(c => c.name + " at " + c.transform.position + string.Format(CultureInfo.InvariantCulture, " {0:F2} away",
                    Vector3.Distance(c.transform.position, g.Player.transform.position))).DefaultIfEmpty("none")));
            Vector3 f = g.View.transform.forward;
            float Yaw(Vector3 forward) => Mathf.Atan2(forward.x, forward.z) * Mathf.Rad2Deg;
            Line("player {0} body yaw {1:F1} | view {2} yaw {3:F1} pitch {4:F1} | walker {5}", g.Player.transform.position,
                Yaw(g.Player.transform.forward), g.View.transform.localPosition, Yaw(f), Mathf.Atan2(-f.y, new Vector2(f.x, f.z).magnitude) * Mathf.Rad2Deg,
                g.Walker.transform.position);
            Line("aim {0}", Physics.Raycast(new Ray(g.View.transform.position, f), out RaycastHit hit)
                ? string.Format(CultureInfo.InvariantCulture, "{0} {1:F2}", hit.collider.name, hit.distance) : "nothing");
        }
        Line("sounds: {0}", Host.Sounds.Count == 0 ? "none" : string.Join(", ", Host.Sounds));
        Host.Sounds.Clear();
        return s.ToString();
    }

    static string Shown(GameObject g) => g.activeInHierarchy ? "shown" : "hidden";
}
