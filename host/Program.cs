using System;
using Object = UnityEngine.Object;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    public static class Program
    {
        public static int Main()
        {
            bool quit = false;
            Application.quitting += () => quit = true;
            Scenes.Start();
            string line;
            while (!quit && (line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit") break;
                Console.Write(Commands.Execute(line));
            }
            return 0;
        }
    }

    /// <summary>The keyboard and the screen: typed commands feed input, run frames and print.</summary>
    public static class Commands
    {
        static readonly string[] Buttons = { "Fire1", "Fire2", "Fire3", "Jump" };

        public static string Execute(string line)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            // Names may hold spaces: the name is all the words between the command and the value.
            string arg = words.Length > 1 ? string.Join(' ', words.Skip(1).Take(words[0] == "set" || words[0] == "hold" ? words.Length - 2 : words.Length - 1)) : null;
            switch (words[0])
            {
                case "wait" when arg != null:
                    Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                    return "";
                case "press" when arg != null:
                    if (Buttons.Contains(arg)) Input.PressButton(arg);
                    else if (Enum.TryParse<KeyCode>(arg, out var key)) Input.PressKey(key);
                    else return $"unknown button or key: {arg}\n";
                    return "";
                case "hold" when words.Length >= 3:
                    Input.SetAxis(arg, float.Parse(words[^1], CultureInfo.InvariantCulture));
                    return "";
                case "click" when arg != null:
                    var button = Find(arg)?.GetComponent<Button>();
                    if (button == null) return $"no active button {arg}\n";
                    if (!button.interactable) return $"{arg} is not interactable\n";
                    button.onClick.Invoke();
                    Engine.Frame();
                    return "";
                case "set" when words.Length >= 3:
                    var target = Find(arg);
                    if (target?.GetComponent<Slider>() is Slider slider)
                        slider.value = float.Parse(words[^1], CultureInfo.InvariantCulture);
                    else if (target?.GetComponent<Dropdown>() is Dropdown drop)
                        drop.value = int.Parse(words[^1]);
                    else return $"no active slider or dropdown {arg}\n";
                    Engine.Frame();
                    return "";
                case "show":
                    return Show(arg);
                default:
                    return "commands: wait SECONDS | press NAME | hold AXIS VALUE | click NAME | set NAME VALUE | show [NAME] | quit\n";
            }
        }

        public static GameObject Find(string name) =>
            Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);

        public static string Show(string name = null)
        {
            var text = new StringBuilder($"scene: {SceneManager.GetActiveScene().name}\n");
            foreach (var go in Object.FindObjectsOfType<Transform>().Select(t => t.gameObject))
            {
                if (name != null && go.name != name) continue;
                text.Append($"  {go.name} {go.transform.position}");
                if (go.GetComponent<Text>() is Text t) text.Append($" text \"{t.text}\"");
                if (go.GetComponent<Image>() is Image i) text.Append($" fill {i.fillAmount:F2}");
                if (go.GetComponent<Button>() is Button b) text.Append(b.interactable ? " interactable" : " not interactable");
                if (go.GetComponent<Slider>() is Slider s) text.Append($" value {s.value:0.##}");
                if (go.GetComponent<Dropdown>() is Dropdown d) text.Append($" value {d.value} ({Screen.width}x{Screen.height})");
                if (go.GetComponent<Character>() is Character c) text.Append($" health {c.health:0.#}");
                text.Append('\n');
            }
            return text.ToString();
        }
    }
}
