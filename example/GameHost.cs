using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using Common.GameUI;
using Common.Managers;
using Common.Managers.States;
using Common.Managers.States.UI;
using Mechanic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VehicleAssembly;

namespace Example
{
    /// <summary>
    /// The host's part of a run: it starts the game, runs frames, plays typed commands as a
    /// player's taps and prints the screen.
    /// Commands: tap NAME [N], part NAME, rub SECONDS, hold NAME SECONDS, wait SECONDS.
    /// </summary>
    public class GameHost
    {
        private readonly bool realTime;
        private int nextPointerId = 1;

        private GameHost(bool realTime)
        {
            this.realTime = realTime;
        }

        /// <summary>
        /// A fresh engine world with the "Initial" scene loaded. With realTime, waits also take
        /// that long on the wall clock (deliveries run on it).
        /// </summary>
        public static GameHost Start(bool realTime = false)
        {
            Host.Reset();
            GameWorld.Build();
            SceneManager.LoadSceneAsync("Initial", LoadSceneMode.Single);
            GameHost host = new GameHost(realTime);
            host.Frames(2);
            return host;
        }

        #region State
        public List<State> Stack
        {
            get
            {
                return (List<State>)GameWorld.Get(Manager.Get<StateMachineManager>(), "stack");
            }
        }

        public State Top
        {
            get
            {
                return Stack.Last();
            }
        }

        public UIConnector TopScreen
        {
            get
            {
                return (UIConnector)GameWorld.Get(Top, "connector");
            }
        }

        private static Transform Canvas
        {
            get
            {
                return Manager.Get<CanvasManager>().canvas.transform;
            }
        }
        #endregion

        #region Frames
        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Host.RunFrame();
            }
        }

        public void Wait(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds / Host.FrameTime);
            Stopwatch clock = Stopwatch.StartNew();
            for (int i = 0; i < frames; i++)
            {
                Host.RunFrame();
                double ahead = (i + 1) * Host.FrameTime - clock.Elapsed.TotalSeconds;
                if (realTime && ahead > 0)
                    Thread.Sleep(TimeSpan.FromSeconds(ahead));
            }
        }
        #endregion

        #region Commands
        public string Do(string command)
        {
            string[] words = command.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string problem;
            switch (words.Length > 0 ? words[0] : string.Empty)
            {
                case "tap":
                    problem = words.Length < 2 ? "tap NAME [N]" : Tap(words[1], words.Length > 2 ? int.Parse(words[2]) : 1);
                    break;
                case "part":
                    problem = words.Length < 2 ? "part NAME" : TapPart(string.Join(" ", words.Skip(1)));
                    break;
                case "rub":
                    problem = words.Length < 2 ? "rub SECONDS" : Rub(Seconds(words[1]));
                    break;
                case "hold":
                    problem = words.Length < 3 ? "hold NAME SECONDS" : Hold(words[1], Seconds(words[2]));
                    break;
                case "wait":
                    Wait(words.Length < 2 ? 1f : Seconds(words[1]));
                    problem = null;
                    break;
                default:
                    problem = "commands: tap NAME [N], part NAME, rub SECONDS, hold NAME SECONDS, wait SECONDS, quit";
                    break;
            }
            return (problem != null ? "! " + problem + "\n" : string.Empty) + Screen();
        }

        private static float Seconds(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Clicks the N-th active button of that name on the top screen, the top bar or over them;
        /// as in Unity a click reaches only an interactable button.
        /// </summary>
        public string Tap(string name, int number = 1)
        {
            Button button = Buttons().Where(b => b.name == name).Skip(number - 1).FirstOrDefault();
            if (button == null)
                return "no button " + name + (number > 1 ? " " + number : string.Empty) + " on the screen";
            if (!button.interactable)
                return name + " is not interactable";

            button.onClick.Invoke();
            Frames(2);
            return null;
        }

        /// <summary>
        /// Taps the vehicle part on the repair screen's input area where the part shows.
        /// </summary>
        public string TapPart(string name)
        {
            VehiclePart part = UnityEngine.Object.FindObjectsOfType<VehiclePart>().FirstOrDefault(p => SameName(p.name, name));
            PlayerInput input = UnityEngine.Object.FindObjectOfType<PlayerInput>();
            if (part == null || input == null || PlayerInputInfo.inputArea == null)
                return "no part " + name + " on the screen";

            Camera camera = input.GetComponentInChildren<Camera>();
            Vector2? point = VisiblePoint(part.GetComponent<Collider>(), camera);
            if (point == null)
                return name + " does not show on the screen";

            int pointer = nextPointerId++;
            Host.PressPointer(pointer, point.Value, PlayerInputInfo.inputArea.gameObject);
            Frames(1);
            Host.ReleasePointer(pointer);
            Frames(2);
            return null;
        }

        /// <summary>
        /// Sweeps a finger in rows over the part shown in the fix minigame.
        /// </summary>
        public string Rub(float seconds)
        {
            States.FixPartMinigameStateConnector minigame = TopScreen as States.FixPartMinigameStateConnector;
            int renderLayer = LayerMask.NameToLayer("Render");
            MeshRenderer part = UnityEngine.Object.FindObjectsOfType<MeshRenderer>().FirstOrDefault(r => r.gameObject.layer == renderLayer);
            if (minigame == null || part == null)
                return "no part to rub on the screen";

            Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
            Vector2 max = new Vector2(float.MinValue, float.MinValue);
            Bounds bounds = part.bounds;
            for (int corner = 0; corner < 8; corner++)
            {
                Vector3 offset = new Vector3((corner & 1) == 0 ? -1 : 1, (corner & 2) == 0 ? -1 : 1, (corner & 4) == 0 ? -1 : 1);
                Vector3 screenPoint = minigame.cam.WorldToScreenPoint(bounds.center + Vector3.Scale(bounds.extents, offset));
                min = new Vector2(Mathf.Min(min.x, screenPoint.x), Mathf.Min(min.y, screenPoint.y));
                max = new Vector2(Mathf.Max(max.x, screenPoint.x), Mathf.Max(max.y, screenPoint.y));
            }

            const int rows = 6;
            int frames = Mathf.Max(2, Mathf.RoundToInt(seconds / Host.FrameTime));
            int pointer = nextPointerId++;
            for (int i = 0; i <= frames; i++)
            {
                float t = (float)i / frames;
                float along = t * rows % 1f;
                if ((int)(t * rows) % 2 == 1)
                    along = 1f - along;
                Vector2 point = new Vector2(Mathf.Lerp(min.x, max.x, along), Mathf.Lerp(min.y, max.y, t));
                if (i == 0)
                    Host.PressPointer(pointer, point, PlayerInputInfo.inputArea.gameObject);
                else
                    Host.MovePointer(pointer, point);
                Host.RunFrame();
            }
            Host.ReleasePointer(pointer);
            Frames(1);
            return null;
        }

        /// <summary>
        /// Holds a finger on a repeat button of the top screen, sliding it a little to the right.
        /// </summary>
        public string Hold(string name, float seconds)
        {
            SimpleRepeatButton button = TopScreen.GetComponentsInChildren<SimpleRepeatButton>().FirstOrDefault(b => b.name == name);
            if (button == null)
                return "no repeat button " + name + " on the screen";

            Vector2 start = (Vector2)button.transform.position + new Vector2(0f, 60f);
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / Host.FrameTime));
            int pointer = nextPointerId++;
            Host.PressPointer(pointer, start, button.gameObject);
            for (int i = 1; i <= frames; i++)
            {
                Host.RunFrame();
                Host.MovePointer(pointer, start + new Vector2(120f * i / frames, 0f));
            }
            Host.ReleasePointer(pointer);
            Frames(1);
            return null;
        }

        private static bool SameName(string a, string b)
        {
            return string.Equals(a.Replace(" ", string.Empty), b.Replace(" ", string.Empty), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A screen point where a ray from the camera meets this collider first, trying the middle
        /// of its bounds and then points towards its corners.
        /// </summary>
        private static Vector2? VisiblePoint(Collider collider, Camera camera)
        {
            Bounds bounds = collider.bounds;
            List<Vector3> candidates = new List<Vector3> { bounds.center };
            for (int corner = 0; corner < 8; corner++)
            {
                Vector3 offset = new Vector3((corner & 1) == 0 ? -0.6f : 0.6f, (corner & 2) == 0 ? -0.6f : 0.6f, (corner & 4) == 0 ? -0.6f : 0.6f);
                candidates.Add(bounds.center + Vector3.Scale(bounds.extents, offset));
            }

            foreach (Vector3 candidate in candidates)
            {
                Vector3 screenPoint = camera.WorldToScreenPoint(candidate);
                if (screenPoint.z <= 0f || screenPoint.x < 0f || screenPoint.y < 0f || screenPoint.x > UnityEngine.Screen.width || screenPoint.y > UnityEngine.Screen.height)
                    continue;

                RaycastHit hit;
                if (Physics.Raycast(camera.ScreenPointToRay(screenPoint), out hit, 100f, LayerMask.GetMask("Part")) && hit.collider == collider)
                    return new Vector2(screenPoint.x, screenPoint.y);
            }
            return null;
        }
        #endregion

        #region Screen
        /// <summary>
        /// Active buttons of the top screen, then of the top bar, then those over the screens.
        /// </summary>
        private IEnumerable<Button> Buttons()
        {
            List<Button> buttons = new List<Button>();
            Collect(TopScreen.transform, buttons, null);
            foreach (Transform child in Canvas)
            {
                if (child.gameObject.activeSelf && child.GetComponent<UIConnector>() == null)
                    Collect(child, buttons, null);
            }
            return buttons;
        }

        private static void Collect(Transform node, List<Button> buttons, List<string> lines)
        {
            if (!node.gameObject.activeSelf)
                return;

            Button button = node.GetComponent<Button>();
            SimpleRepeatButton repeatButton = node.GetComponent<SimpleRepeatButton>();
            Text text = node.GetComponent<Text>();
            if (button != null)
            {
                buttons.Add(button);
                if (lines != null)
                {
                    Text label = node.GetComponentInChildren<Text>();
                    lines.Add("[" + button.name + "{#} " + Quote(label != null ? label.text : string.Empty) + (button.interactable ? string.Empty : " (not interactable)") + "]");
                }
                return;
            }
            if (repeatButton != null && lines != null)
                lines.Add("<" + repeatButton.name + ">");
            else if (text != null && lines != null && text.text.Length > 0)
                lines.Add(text.name + " " + Quote(text.text));

            foreach (Transform child in node)
            {
                Collect(child, buttons, lines);
            }
        }

        private static string Quote(string text)
        {
            return "\"" + text + "\"";
        }

        /// <summary>
        /// The state stack, the top bar where shown, and each active text and button of the top
        /// screen (repeated button names numbered), then what shows over the screens.
        /// </summary>
        public string Screen()
        {
            StringBuilder screen = new StringBuilder();
            screen.AppendLine("=== " + Top.GetType().Name + " === (" + string.Join(" > ", Stack.Select(s => s.GetType().Name)) + ")");

            foreach (Transform child in Canvas)
            {
                if (!child.gameObject.activeSelf || child.GetComponent<UIConnector>() != null || child.GetComponent<Image>() != null && child.GetComponent<Button>() == null)
                    continue;
                List<string> barLines = new List<string>();
                Collect(child, new List<Button>(), barLines);
                screen.AppendLine(child.name + ": " + string.Join("  ", barLines.Select(l => l.Replace("{#}", string.Empty))));
            }

            List<string> lines = new List<string>();
            Collect(TopScreen.transform, new List<Button>(), lines);
            Dictionary<string, int> counts = lines.Where(l => l.StartsWith("[")).GroupBy(ButtonName).ToDictionary(g => g.Key, g => g.Count());
            Dictionary<string, int> seen = new Dictionary<string, int>();
            foreach (string line in lines)
            {
                string shown = line;
                if (line.StartsWith("["))
                {
                    string name = ButtonName(line);
                    seen[name] = seen.TryGetValue(name, out int n) ? n + 1 : 1;
                    shown = line.Replace("{#}", counts[name] > 1 ? " " + seen[name] : string.Empty);
                }
                screen.AppendLine("  " + shown);
            }
            return screen.ToString().TrimEnd();
        }

        private static string ButtonName(string line)
        {
            return line.Substring(1, line.IndexOf("{#}", StringComparison.Ordinal) - 1);
        }
        #endregion
    }
}
