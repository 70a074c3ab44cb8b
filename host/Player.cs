/*
 * Runs typed commands against the built scene through simulated input and frames, and prints what
 * the screens show and what the scripts log. Run reads lines and Execute splits each into a verb
 * and arguments. Execute dispatches to Click, Pointer, Key, Call or Show, then lets the engine run
 * a frame. OnLog is attached to the engine's log event from construction until Dispose. It prints
 * errors at once and holds service lines tagged with the Tags prefixes until the next show. The
 * shared output field is replaced on every Execute, so all printing goes to the writer of the
 * latest command.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Assets.Scripts;
using Assets.Scripts.Domain;
using Assets.TK2DEasyBinding.Bindings;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// Plays the player's part on a built scene: runs typed commands, each followed by at least
    /// one frame, and prints what the screens show and what the scripts log.
    /// </summary>
    public class Player : IDisposable
    {
        /// <summary>
        /// Printed by the help command; the verbs it lists are the cases of the switch in Execute.
        /// </summary>
        public const string Help = @"commands:
  click <Path>             press a shown button, e.g. click TitleView.Play, click LevelsView.Levels.0.Select
  press X Y [button]       pointer down on cell (X, Y) of the grid on show (screen pixels when none);
  drag X Y                 button 0 left (default), 1 right, 2 middle
  release X Y [button]
  key K[+K2]               keys down for a frame, then up, e.g. key Escape, key LeftControl+Delete
  wait S                   S seconds of frames
  call Type.Method [args]  (Editor scene) e.g. call Main.SetNumber 3, call PuzzleGenerator.Go 4x4
  show                     open views, texts, buttons, level list, board, hints, logged services
  help, quit";

        /// <summary>
        /// Log lines starting with one of these prefixes are held back rather than printed, so that
        /// show can report them together.
        /// </summary>
        static readonly string[] Tags = { "[Sound]", "[Ads]", "[Analytics]", "[Store]" };
        /// <summary>
        /// Filled by OnLog and emptied by Show once it has printed them.
        /// </summary>
        readonly List<string> tagged = new List<string>();
        /// <summary>
        /// Execute overwrites this with its own writer, so log output from the game follows
        /// whichever writer the latest command used.
        /// </summary>
        TextWriter output;

        public bool Verbose { get; set; }
        public bool Echo { get; set; }
        public bool Finished { get; private set; }

        /// <summary>
        /// The log subscription lasts until Dispose; with no writer given, output goes to the
        /// console.
        /// </summary>
        public Player(TextWriter output = null)
        {
            this.output = output ?? Console.Out;
            Application.logMessageReceived += OnLog;
        }

        public void Dispose() { Application.logMessageReceived -= OnLog; }

        /// <summary>
        /// Error, exception and assert messages are tested first, so a tagged error is still
        /// printed at once; other tagged lines are stored; untagged ones appear only when Verbose
        /// is set.
        /// </summary>
        void OnLog(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert)
                Error(condition, stackTrace);
            else if (Tags.Any(condition.StartsWith))
                tagged.Add(condition);
            else if (Verbose)
                output.WriteLine("log: " + condition);
        }

        /// <summary>The message and the first three stack frames outside the runtime.</summary>
        void Error(string message, string stackTrace)
        {
            output.WriteLine("error: " + message);
            // A null trace counts as empty, so only the message prints. Blank lines and frames
            // starting with "at System." are dropped, and at most three of the rest are shown.
            foreach (var line in (stackTrace ?? "").Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("at System.")).Take(3))
                output.WriteLine("    " + line);
        }

        /// <summary>
        /// Stops on quit, on the game's own quit request, or at end of input, and returns 0 in each
        /// case. Echo repeats each line so that a piped transcript shows its commands.
        /// </summary>
        public int Run(TextReader input, TextWriter output)
        {
            string line;
            while (!Finished && !Engine.QuitRequested && (line = input.ReadLine()) != null)
            {
                if (Echo)
                    output.WriteLine("> " + line);
                Execute(line, output);
            }
            // Printed only when the game asked to quit, not for the quit command.
            if (Engine.QuitRequested)
                output.WriteLine("quit");
            return 0;
        }

        public void Execute(string line, TextWriter output)
        {
            this.output = output;
            // Null separators split on any whitespace. A blank line or a line starting with #
            // returns before the frame step, so it runs no frame.
            var args = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (args.Length == 0 || args[0].StartsWith("#"))
                return;
            // Only the verb is lowercased; arguments such as paths and key names keep their case.
            string verb = args[0].ToLowerInvariant();
            try
            {
                switch (verb)
                {
                    case "click": Click(Arg(args, 1)); break;
                    case "press": Pointer(args, true); break;
                    case "drag": Pointer(args, null); break;
                    case "release": Pointer(args, false); break;
                    case "key": Key(Arg(args, 1)); break;
                    // The seconds go through Parse, so a non-number gives a usage message rather
                    // than an error.
                    case "wait": Engine.Run((float)Parse(Arg(args, 1), typeof(float))); break;
                    case "call": Call(args); break;
                    case "show": Show(); break;
                    case "help": output.WriteLine(Help); break;
                    case "quit": Finished = true; break;
                    default: output.WriteLine("unknown command: " + args[0] + " (help lists them)"); break;
                }
            }
            catch (UsageException e)
            {
                // Usage problems get a hint. Any other exception, including one thrown by game
                // code reached through reflection, is unwrapped from TargetInvocationException and
                // printed like a logged error.
                output.WriteLine(e.Message + " (help lists the commands)");
            }
            catch (Exception e)
            {
                e = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Error(e.GetType().Name + ": " + e.Message, e.StackTrace);
            }
            // Failed and unknown commands also get one frame. Key has already run its own two
            // frames, wait its own seconds, and quit runs none.
            if (verb != "key" && verb != "wait" && verb != "quit")
                Engine.Frame();
        }

        /// <summary>
        /// Lets Execute tell bad command arguments apart from failures inside the game.
        /// </summary>
        class UsageException : Exception { public UsageException(string message) : base(message) { } }

        /// <summary>
        /// A missing argument surfaces as a usage message, not as an index error.
        /// </summary>
        static string Arg(string[] args, int i) => i < args.Length ? args[i] : throw new UsageException("missing argument");

        /// <summary>A typed argument: int, float, bool, string, an enum, or null for a class.</summary>
        static object Parse(string value, Type type)
        {
            // "null" becomes null only for reference types; for an int it fails conversion. Enum
            // names match case-insensitively, so "escape" gives KeyCode.Escape. Numbers use
            // invariant culture, so "0.5" needs a dot. Failures become e.g. "bad argument x for
            // Int32".
            if (value == "null" && !type.IsValueType)
                return null;
            try
            {
                return type.IsEnum ? Enum.Parse(type, value, true) : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidCastException || e is OverflowException)
            {
                throw new UsageException("bad argument " + value + " for " + type.Name);
            }
        }

        void Click(string path)
        {
            // A hidden button is refused rather than invoked. A shown one has its onClick invoked
            // directly, without any pointer input.
            var button = FindBinding<UnityUIOnClickBinding>(path);
            if (button == null)
                output.WriteLine("no button " + path);
            else if (!button.gameObject.activeInHierarchy)
                output.WriteLine("button " + path + " is hidden");
            else
                button.GetComponent<Button>().onClick.Invoke();
        }

        /// <summary>"List.Path.3.Inner" is the binding at Inner in item "3" of the list at List.Path.</summary>
        static T FindBinding<T>(string path) where T : tk2dBinding
        {
            var canvas = GameObject.Find("Canvas");
            // "LevelsView.Levels.0.Select" splits into list "LevelsView.Levels", item child "0"
            // and inner path "Select". A path with no numeric segment is searched directly under
            // the Canvas. With no Canvas the result is null.
            var match = Regex.Match(path, @"^(.+)\.(\d+)\.([^.]+)$");
            if (canvas == null || !match.Success)
                return canvas == null ? null : Find<T>(canvas, path);
            var list = Find<AbstractItemsBinding>(canvas, match.Groups[1].Value);
            var item = list == null ? null : list.transform.Find(match.Groups[2].Value);
            return item == null ? null : Find<T>(item.gameObject, match.Groups[3].Value);
        }

        /// <summary>
        /// Inactive objects are searched too, but active ones sort first, so a hidden binding with
        /// the same Path does not hide a shown one.
        /// </summary>
        static T Find<T>(GameObject root, string path) where T : tk2dBinding =>
            root.GetComponentsInChildren<T>(true).Where(b => b.Path == path).OrderBy(b => b.gameObject.activeInHierarchy ? 0 : 1).FirstOrDefault();

        /// <summary>down: true press, false release, null drag.</summary>
        void Pointer(string[] args, bool? down)
        {
            // X and Y must be integers; the button is optional and defaults to 0.
            int x = (int)Parse(Arg(args, 1), typeof(int)), y = (int)Parse(Arg(args, 2), typeof(int));
            int button = args.Length > 3 ? (int)Parse(args[3], typeof(int)) : 0;
            var grid = GridOnShow();
            var cells = grid == null ? new List<PuzzleCell>() : Cells(grid).ToList();
            // Cells are matched by names of the form "(X, Y)". When a grid is on show, an unknown
            // cell is reported and nothing moves. With no grid, X and Y are used as raw screen
            // coordinates.
            var cell = cells.FirstOrDefault(c => c.name == "(" + x + ", " + y + ")");
            if (cells.Count > 0 && cell == null)
            {
                output.WriteLine("no cell (" + x + ", " + y + ") on show");
                return;
            }
            // Camera.main maps world to screen 1:1, so a cell's position is its screen position.
            Input.SetMousePosition(cell != null ? cell.transform.position : new Vector3(x, y, 0f));
            // Drag only moves the pointer. Press and release also set the button state, which
            // stays until the next press or release.
            if (down.HasValue)
                Input.SetMouseButton(button, down.Value);
        }

        static void Key(string keys)
        {
            // "LeftControl+Delete" gives two key codes, both held for one frame and released on
            // the next. That is why Execute adds no frame of its own after key.
            var codes = keys.Split('+').Select(k => (KeyCode)Parse(k, typeof(KeyCode))).ToList();
            codes.ForEach(k => Input.SetKey(k, true));
            Engine.Frame();
            codes.ForEach(k => Input.SetKey(k, false));
            Engine.Frame();
        }

        /// <summary>
        /// As the editor scene's buttons and inspector do: a static method, else one of the scene
        /// component of that type, else one of the object in the type's static Instance.
        /// </summary>
        void Call(string[] args)
        {
            if (Application.loadedLevelName != "Editor")
            {
                output.WriteLine("call works only in the Editor scene");
                return;
            }
            string name = Arg(args, 1);
            int dot = name.LastIndexOf('.');
            var values = args.Skip(2).ToArray();
            // The type is found by its simple name in the assembly that holds Main, taking the
            // first match. A name without a dot, or with a leading dot, finds no type.
            var type = typeof(Main).Assembly.GetTypes().FirstOrDefault(t => dot > 0 && t.Name == name.Substring(0, dot));
            // A method qualifies if it takes at least as many parameters as values were given and
            // every extra parameter is optional. Static overloads are preferred over instance
            // ones.
            var method = type?.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.FlattenHierarchy)
                .Where(m => m.Name == name.Substring(dot + 1) && m.GetParameters().Length >= values.Length
                            && m.GetParameters().Skip(values.Length).All(p => p.IsOptional))
                .OrderBy(m => m.IsStatic ? 0 : 1).FirstOrDefault();
            object target = null;
            if (method != null && !method.IsStatic)
            {
                // The instance comes from an object of that type in the scene when the type is a
                // UnityEngine.Object. Otherwise it comes from a public static Instance property.
                // It is null if neither yields one.
                Object component = typeof(Object).IsAssignableFrom(type) ? Object.FindObjectOfType(type) : null;
                target = component != null ? component
                    : type.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)?.GetValue(null);
            }
            if (method == null)
                output.WriteLine("no public method " + name + " taking " + values.Length + " argument(s)");
            else if (!method.IsStatic && target == null)
                output.WriteLine("no " + type.Name + " in the scene");
            else
            {
                // Each given string is parsed to its parameter's type, and omitted trailing
                // parameters take their defaults. A non-void result is printed, with null shown as
                // "null".
                var result = method.Invoke(target, method.GetParameters()
                    .Select((p, i) => i < values.Length ? Parse(values[i], p.ParameterType) : p.DefaultValue).ToArray());
                if (method.ReturnType != typeof(void))
                    output.WriteLine("= " + (result ?? "null"));
            }
        }

        /// <summary>The shape palette while it is open, else the board.</summary>
        static GameObject GridOnShow()
        {
            // An open constructor grid, the palette, takes precedence. Otherwise Main's root
            // counts only while it is active in the hierarchy.
            var constructor = (ConstructorGrid)Object.FindObjectOfType(typeof(ConstructorGrid));
            if (constructor != null)
                return constructor.gameObject;
            var main = (Main)Object.FindObjectOfType(typeof(Main));
            return main != null && main.root != null && main.root.activeInHierarchy ? main.root : null;
        }

        /// <summary>
        /// Only direct active children that carry a PuzzleCell count; deeper objects are not
        /// searched.
        /// </summary>
        static IEnumerable<PuzzleCell> Cells(GameObject grid) =>
            Children(grid.transform).Select(t => t.GetComponent<PuzzleCell>()).Where(c => c != null);

        static IEnumerable<Transform> Children(Transform parent)
        {
            // activeSelf tests the child's own flag, not whether its parents are active.
            for (int i = 0; i < parent.childCount; i++)
                if (parent.GetChild(i).gameObject.activeSelf)
                    yield return parent.GetChild(i);
        }

        /// <summary>Visits the active objects under root; visit returns false to skip an object's children.</summary>
        static void Walk(Transform root, Func<Transform, bool> visit)
        {
            // Depth-first, each object before its children; inactive objects and everything
            // beneath them are skipped.
            foreach (var child in Children(root))
                if (visit(child))
                    Walk(child, visit);
        }

        void Show()
        {
            var canvas = GameObject.Find("Canvas");
            // Views are the active direct children of the Canvas, in sibling order.
            var views = canvas == null ? new List<Transform>() : Children(canvas.transform).ToList();
            output.WriteLine("views: " + string.Join(", ", views.Select(v => v.name)));
            foreach (var view in views)
            {
                var texts = new List<string>();
                var buttons = new List<string>();
                var shown = new List<string>();
                Walk(view, t =>
                {
                    var visible = t.GetComponent<tk2dVisibilityBinding>();
                    var text = t.GetComponent<UnityUITextBinding>();
                    var button = t.GetComponent<UnityUIOnClickBinding>();
                    var list = t.GetComponent<AbstractItemsBinding>();
                    if (visible != null) shown.Add(visible.Path);
                    if (text != null) texts.Add(text.Path + " \"" + t.GetComponent<Text>().text + "\"");
                    if (button != null) buttons.Add(button.Path);
                    if (list != null) texts.Add(list.Path + ": " + string.Join("  ", Children(t).Select(item => "[" + item.name + "] " + ItemText(item))));
                    // Returning false for a list keeps the walk out of its items, so item bindings
                    // appear only in the list's one-line summary and not as the view's own texts
                    // or buttons.
                    return list == null;
                });
                output.WriteLine("  " + view.name + ": " + string.Join(", ", texts));
                output.WriteLine("    buttons: " + string.Join(" ", buttons));
                if (shown.Count > 0)
                    output.WriteLine("    shown: " + string.Join(" ", shown));
            }
            var grid = GridOnShow();
            var cells = grid == null ? new List<PuzzleCell>() : Cells(grid).ToList();
            // Takes every integer in a cell name: "(2, -1)" gives [2, -1], x at index 0 and y at
            // index 1.
            var points = cells.ToDictionary(c => c, c => Regex.Matches(c.name, @"-?\d+").Select(m => int.Parse(m.Value)).ToArray());
            if (cells.Count > 0)
            {
                // Every cell is padded to the longest cell text so that the columns line up.
                int width = cells.Max(c => CellText(c).Length);
                output.WriteLine((grid.GetComponent<ConstructorGrid>() != null ? "palette" : "board") + " (rows y from the top, x from 0):");
                // Rows are grouped by y, highest first, and each row is ordered by x.
                foreach (var row in cells.GroupBy(c => points[c][1]).OrderByDescending(g => g.Key))
                    output.WriteLine("  " + row.Key + ": " + string.Join(" ", row.OrderBy(c => points[c][0]).Select(c => CellText(c).PadRight(width))).TrimEnd());
            }
            var main = (Main)Object.FindObjectOfType(typeof(Main));
            if (main != null && main.save != null)
                output.WriteLine("hints: " + main.save.hints);
            // Prints the tagged log lines gathered since the previous show, then forgets them.
            tagged.ForEach(output.WriteLine);
            tagged.Clear();
        }

        /// <summary>An item of a list: its texts, and "done" while its IsCompleted mark is shown.</summary>
        static string ItemText(Transform item)
        {
            var parts = new List<string>();
            Walk(item, t =>
            {
                var text = t.GetComponent<UnityUITextBinding>();
                var visible = t.GetComponent<tk2dVisibilityBinding>();
                if (text != null) parts.Add(t.GetComponent<Text>().text);
                // The IsCompleted mark prints as "done"; any other visibility binding prints its
                // path.
                if (visible != null) parts.Add(visible.Path == "IsCompleted" ? "done" : visible.Path);
                return true;
            });
            return string.Join(" ", parts);
        }

        /// <summary>
        /// e.g. Red3, Gray2-3 (a colour ending in a digit), Blue:Line/Down, White; ? hidden,
        /// * solved, ^ highlighted.
        /// </summary>
        static string CellText(PuzzleCell cell)
        {
            string color = cell.PuzzleCellColor.ToString();
            // A question mark takes precedence over a number, and a number over a shape. A colour
            // ending in a digit gets a dash before the number, e.g. Gray2 with 3 gives "Gray2-3"
            // but Red with 3 gives "Red3"; solved and highlighted then add "*" and "^".
            string clue = cell.State == PuzzleCellState.QuestionMark ? "?"
                : cell.HasNumber ? (char.IsDigit(color[color.Length - 1]) ? "-" : "") + cell.Number
                : !string.IsNullOrEmpty(cell.Shape) ? ":" + cell.Shape + "/" + cell.Side : "";
            return color + clue + (cell.Solved ? "*" : "") + (cell.HighlightOn ? "^" : "");
        }
    }
}
