// The stand-in for the Unity player: it runs the engine stand-in's frame loop on the simulated clock and
// carries out the typed commands; each command is a public method, which the tests call too.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

namespace GamePlayer
{
    public class Player
    {
        readonly TextWriter output;

        public Player(TextWriter output = null, string scene = "LoadingScene")
        {
            this.output = output ?? Console.Out;
            Engine.Out = this.output;
            Engine.Reset();
            // Ads start out ready and every ad reports Finished. In Unity Ads both depend on the
            // ad service, while here only the ad command changes them.
            Advertisement.ready = true;
            Advertisement.result = ShowResult.Finished;
            InternetReachabilityVerifier.Instance.status = InternetReachabilityVerifier.Status.NetVerified;
            // Unity's Screen.width and Screen.height are read-only and report the real window
            // size; this stub lets the constructor and the screen command set them, starting at
            // 1024 by 768.
            UnityEngine.Screen.width = 1024;
            UnityEngine.Screen.height = 768;
            Engine.SceneTable = SceneTable.Find;
            Engine.LoadScene(scene);
        }

        public bool Quitted => Engine.quitRequested;

        string Say(string text)
        {
            output.WriteLine(text);
            return text;
        }

        /// <summary>Carries out one typed command.</summary>
        public void Execute(string line)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            string rest = string.Join(" ", words.Skip(1));
            switch (words[0])
            {
                case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float s): Wait(s); break;
                case "tap" when words.Length == 3 && words[1] == "card" && int.TryParse(words[2], out int n): TapCard(n); break;
                case "tap" when words.Length > 1: Tap(rest); break;
                case "cards": Cards(); break;
                case "show": Show(words.Length > 1 ? rest : null); break;
                case "prefs": Prefs(); break;
                case "scene": Scene(); break;
                case "ad" when words.Length == 2: Ad(words[1]); break;
                case "net" when words.Length == 2 && (words[1] == "on" || words[1] == "off"): Net(words[1] == "on"); break;
                case "screen" when words.Length == 3 && int.TryParse(words[1], out int w) && int.TryParse(words[2], out int h): Screen(w, h); break;
                case "load" when words.Length > 1: Load(rest); break;
                case "quit": Quit(); break;
                default:
                    Say("Commands: wait SECONDS | tap NAME | tap card N | cards | show [NAME] | prefs | scene | ad ready|unready|finished|skipped|failed | net on|off | screen W H | load SCENE | quit");
                    break;
            }
        }

        /// <summary>Runs the frames of that many simulated seconds, 60 a second.</summary>
        public void Wait(float seconds)
        {
            // Every frame advances the simulated clock by the same fixed time, unlike the Unity
            // player, where frame length varies with load. For example, wait 0.5 rounds to 30
            // frames.
            int frames = (int)Math.Round(seconds / Engine.FrameTime);
            for (int i = 0; i < frames && !Quitted; i++) Engine.Frame();
            if (Quitted) Say("Application quit");
        }

        static IEnumerable<GameObject> Active => Engine.SceneObjects.Where(o => o.activeInHierarchy);

        public string Tap(string name)
        {
            Engine.RunPendingStarts();
            var target = Active.Where(o => o.name == name).Select(o => o.GetComponent<Button>()).FirstOrDefault(b => b != null);
            return Click(target, name);
        }

        public string TapCard(int number)
        {
            Engine.RunPendingStarts();
            var card = Board.ElementAtOrDefault(number);
            return Click(card != null && card.gameObject.activeInHierarchy ? Up<Button>(card) : null, "card " + number);
        }

        /// <summary>The component on the object or its nearest parent, active or not.</summary>
        static T Up<T>(Component start) where T : Component
        {
            T found = null;
            for (Transform t = start?.transform; t != null && found == null; t = t.parent) found = t.GetComponent<T>();
            return found;
        }

        string Click(Button button, string name)
        {
            if (button == null) return Say("No active button " + name);
            if (!button.enabled || !button.interactable) return Say("Button " + name + " does not respond");
            Engine.Guard(button.onClick.Invoke);
            return "";
        }

        /// <summary>The cards on the board, numbered in the order the game laid them out.</summary>
        static List<Card> Board => Engine.SceneObjects.SelectMany(o => o.GetComponents<Card>()).ToList();

        /// <summary>One line a card on the board: number, animal or gem, face up or down, matched.</summary>
        public string Cards()
        {
            var lines = Board.Select((c, number) =>
            {
                var anim = c.GetComponent<Animator>() ?? c.anim;
                string face = anim != null && anim.lastTrigger == "turn" ? "up" : "down";
                var position = Up<CardPosition>(c);
                string place = position != null && (position.column != 0 || position.row != 0) ? " column " + position.column + " row " + position.row : "";
                bool matched = c.matched || c.started && !c.enabled;
                return "card " + number + ": " + (c.itemName ?? "-") + " " + face + (matched ? " matched" : c.gameObject.activeInHierarchy ? "" : " hidden") + place +
                    " at " + c.transform.position;
            });
            return Say(lines.Any() ? string.Join("\n", lines) : "No cards");
        }

        /// <summary>The active objects (or those of that name) with their texts, sprites and Animator state.</summary>
        public string Show(string name = null)
        {
            var lines = new List<string>();
            foreach (var o in Active.Where(o => name == null || o.name == name))
            {
                var parts = new List<string> { name == null ? o.name : o.name + " at " + o.transform.position };
                foreach (var c in o.GetComponents<Component>())
                {
                    switch (c)
                    {
                        case Text t: parts.Add("text \"" + t.text.Replace("\n", "\\n") + "\"" + (t.color == Color.red ? " red" : "")); break;
                        case Image i: parts.Add("image " + (i.sprite?.name ?? "none")); break;
                        case SpriteRenderer r: parts.Add("sprite " + (r.sprite?.name ?? "none") + (r.flipX ? " flipped" : "")); break;
                        case Button b: parts.Add("button" + (b.interactable && b.enabled ? "" : " (does not respond)")); break;
                        case AudioSource a when a.isPlaying: parts.Add("playing"); break;
                        case ParticleSystem p when p.isPlaying: parts.Add("particles playing"); break;
                        case Animator a:
                            parts.Add("animator" + string.Concat(a.bools.Select(kv => " " + kv.Key + "=" + kv.Value.ToString().ToLowerInvariant())) +
                                string.Concat(a.ints.Select(kv => " " + kv.Key + "=" + kv.Value)) +
                                (a.lastTrigger == null ? "" : " trigger " + a.lastTrigger)); break;
                        case DebugStuff.ConsoleToGUI when Engine.GuiText != null: parts.Add("text area \"" + Engine.GuiText.Replace("\n", "\\n") + "\""); break;
                        case CanvasScaler scaler: parts.Add($"scale factor {scaler.scaleFactor:0.###}"); break;
                        case Camera camera: parts.Add($"field of view {camera.fieldOfView:0.###}"); break;
                        case Light light: parts.Add($"light intensity {light.intensity:0.###}"); break;
                        case Behaviour behaviour when !behaviour.enabled: parts.Add(behaviour.GetType().Name + " disabled"); break;
                    }
                }
                lines.Add(string.Join(", ", parts));
            }
            return Say(lines.Count > 0 ? string.Join("\n", lines) : "Nothing active" + (name == null ? "" : " named " + name));
        }

        public string Prefs() =>
            Say(PlayerPrefs.All.Any() ? string.Join("\n", PlayerPrefs.All.Select(kv => kv.Key + " = " + kv.Value)) : "No PlayerPrefs");

        public string Scene() => Say("Scene: " + Engine.SceneName);

        public void Ad(string setting)
        {
            switch (setting)
            {
                case "ready": Advertisement.ready = true; break;
                case "unready": Advertisement.ready = false; break;
                case "finished": Advertisement.result = ShowResult.Finished; break;
                case "skipped": Advertisement.result = ShowResult.Skipped; break;
                case "failed": Advertisement.result = ShowResult.Failed; break;
                default: Say("ad ready|unready|finished|skipped|failed"); break;
            }
        }

        public void Net(bool on) => InternetReachabilityVerifier.Instance.status =
            on ? InternetReachabilityVerifier.Status.NetVerified : InternetReachabilityVerifier.Status.Offline;

        public void Screen(int width, int height)
        {
            UnityEngine.Screen.width = width;
            UnityEngine.Screen.height = height;
        }

        public void Load(string scene) => Engine.LoadScene(scene);

        /// <summary>
        /// Unlike Application.Quit in a built Unity player, which closes the application, this only
        /// sets a flag. Wait then stops running frames, and the command loop in Program ends.
        /// </summary>
        public void Quit() => Engine.quitRequested = true;
    }
}
