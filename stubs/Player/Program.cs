// Plain stand-in for Unity's player: it creates the start scene's one GameObject (GameEntry), runs frames at 30 fps
// and takes the user's taps and typing from stdin, one command a line:
//   click PATH | type PATH TEXT | tap X Y | wait SECONDS | show | quit
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static class Program
    {
        private const int C_Fps = 30;
        private const float C_Dt = 1f / C_Fps;
        private const float C_AfterCommand = 0.2f;

        private static readonly BlockingCollection<string> s_Lines = new BlockingCollection<string>();

        public static int Main()
        {
            Resources.RootPath = Path.Combine(AppContext.BaseDirectory, "Assets");
            var reader = new Thread(() =>
            {
                string l;
                while ((l = Console.ReadLine()) != null) s_Lines.Add(l);
                s_Lines.CompleteAdding();
            });
            reader.IsBackground = true;
            reader.Start();

            new GameObject("GameEntry").AddComponent<GameMain.GameEntry>();
            Frame();
            // Frames run here only while no input line is waiting. A queued command therefore runs
            // first, and game time then advances only by the frames that Run adds afterwards, not
            // by the wall-clock time the command took.
            while (!s_Lines.IsCompleted)
            {
                if (s_Lines.TryTake(out string line))
                {
                    if (!Run(line.Trim())) break;
                }
                else Frame();
            }
            PlayerLoop.Reset();
            Environment.Exit(0);
            return 0;
        }

        private static void Frame()
        {
            // Each tick hands the player loop the fixed step C_Dt (1/30 s) and then sleeps 33 ms
            // (integer 1000 / 30). Game time therefore moves by the same amount every frame,
            // however long the tick itself took. In Unity's player, the frame time is instead
            // measured from the real clock.
            PlayerLoop.Tick(C_Dt);
            Thread.Sleep(1000 / C_Fps);
        }

        private static void Frames(float seconds)
        {
            for (int i = Math.Max(1, (int)Math.Round(seconds * C_Fps)); i > 0; i--) Frame();
        }

        /// <summary>Runs one command and then a few frames; false on quit.</summary>
        private static bool Run(string line)
        {
            if (line.Length == 0) return true;
            Console.WriteLine("> " + line);
            string[] parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            string cmd = parts[0];
            string arg = parts.Length > 1 ? parts[1] : "";
            try
            {
                switch (cmd)
                {
                    case "quit":
                        return false;
                    case "click":
                        Click(line.Substring(cmd.Length).Trim());
                        break;
                    case "type":
                        var field = FindActive<InputField>(arg);
                        if (field == null) Console.WriteLine("no input field " + arg);
                        else field.text = parts.Length > 2 ? parts[2] : "";
                        break;
                    case "tap":
                        Tap(float.Parse(arg, CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture));
                        break;
                    case "wait":
                        Frames(float.Parse(arg, CultureInfo.InvariantCulture));
                        break;
                    case "show":
                        Show();
                        break;
                    default:
                        Console.WriteLine("unknown command " + cmd + " (click PATH, type PATH TEXT, tap X Y, wait SECONDS, show, quit)");
                        return true;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("[Error] " + e);
            }
            Frames(C_AfterCommand);
            return true;
        }

        private static void Click(string path)
        {
            Button bt = FindActive<Button>(path);
            if (bt == null) Console.WriteLine("no button " + path);
            else if (!bt.Press()) Console.WriteLine("button " + path + " is not interactable");
        }

        /// <summary>One touch: Began for a frame, Ended the next.</summary>
        private static void Tap(float x, float y)
        {
            var touch = new Touch { position = new Vector2(x, y), phase = TouchPhase.Began };
            Input.SetTouches(touch);
            Frame();
            touch.phase = TouchPhase.Ended;
            Input.SetTouches(touch);
            Frame();
            Input.ClearTouches();
        }

        #region Scene
        /// <summary>
        /// The last active object (depth first over the roots) whose path "root/child/..." ends with PATH at a '/'
        /// boundary and that has a T; with "N:PATH" the N-th such object (from 1, in show's order; one of several clones).
        /// </summary>
        private static T FindActive<T>(string path) where T : Component
        {
            var found = new System.Collections.Generic.List<T>();
            int colon = path.IndexOf(':'), n = 0;
            if (colon > 0 && int.TryParse(path.Substring(0, colon), out n)) path = path.Substring(colon + 1);
            foreach (var root in PlayerLoop.Roots)
            {
                if (root.activeSelf) Search(root.transform, root.name, path, found);
            }
            return n > 0 ? (n <= found.Count ? found[n - 1] : null) : (found.Count > 0 ? found[found.Count - 1] : null);
        }

        private static void Search<T>(Transform t, string full, string path, System.Collections.Generic.List<T> found) where T : Component
        {
            T c;
            if ((full == path || full.EndsWith("/" + path)) && (c = t.GetComponent<T>()) != null) found.Add(c);
            for (int i = 0; i < t.childCount; i++)
            {
                Transform child = t.GetChild(i);
                if (child.gameObject.activeSelf) Search(child, full + "/" + child.name, path, found);
            }
        }

        /// <summary>Every active object, indented two spaces a level: name [components] and its text.</summary>
        private static void Show()
        {
            var sb = new StringBuilder();
            foreach (var root in PlayerLoop.Roots)
            {
                if (root.activeSelf) Print(root.transform, 0, sb);
            }
            Console.Write(sb.Length == 0 ? "(empty)" + Environment.NewLine : sb.ToString());
        }

        private static void Print(Transform t, int depth, StringBuilder sb)
        {
            sb.Append(' ', depth * 2).Append(t.name);
            var names = new StringBuilder();
            string extra = "";
            foreach (var c in t.GetComponents<Component>())
            {
                if (c is Transform) continue;
                names.Append(names.Length == 0 ? "" : ", ").Append(c.GetType().Name);
                if (c is Text text) extra += " \"" + Escape(text.text) + "\"";
                else if (c is InputField input) extra += " input=\"" + Escape(input.text) + "\"";
                else if (c is Image img && img.sprite != null) extra += " sprite=" + img.sprite.name;
                else if (c is Animator ator) foreach (string b in ator.TrueBools) extra += " " + b;
                if (c is Button bt && (!bt.enabled || !bt.interactable)) extra += " (not interactable)";
            }
            if (names.Length > 0) sb.Append(" [").Append(names).Append(']');
            sb.Append(extra).AppendLine();
            for (int i = 0; i < t.childCount; i++)
            {
                Transform child = t.GetChild(i);
                if (child.gameObject.activeSelf) Print(child, depth + 1, sb);
            }
        }

        private static string Escape(string s)
        {
            return s == null ? "" : s.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "");
        }
        #endregion
    }
}
