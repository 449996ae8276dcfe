/*
 * Drives the game from a console. Main loads the first scene, then hands each input line to Run
 * until Engine.QuitRequested is set, and saves PlayerPrefs last. Run picks a command by its first
 * word: frames advances time, hold and release change key state, click calls a screen's method
 * through Click, load switches scene, and show prints state through Show. Click looks buttons up
 * in Scenes.ButtonFor, so it depends on the scene builders having recorded them.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Plays Unity's part: registers the scenes and prefabs, loads MainMenu, then reads one command
    /// a line from standard input until its end or `quit`. The first argument, if any, is what
    /// MainMenu.Start reads as args[1] (a level file).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Scenes.Register();
            Engine.Load("MainMenu");
            Engine.Frames(1);
            Console.WriteLine("MainMenu loaded. Commands: frames N, hold KEY, release KEY, click OBJECT METHOD, load SCENE, show, quit");
            string line;
            // QuitRequested is tested before ReadLine, so a quit raised by game code during a
            // command ends the loop without waiting for another line. Trim lets " quit " end it
            // too.
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
                Run(line);
            // This is reached only on a normal exit; an exception that escapes Run leaves Main
            // before the save.
            PlayerPrefs.Save();
            return 0;
        }

        public static void Run(string line)
        {
            // RemoveEmptyEntries allows extra spaces, so "hold   a" splits into ["hold", "a"].
            // Tabs are not separators.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            try
            {
                switch (words[0])
                {
                    case "frames": Engine.Frames(int.Parse(words[1])); break;
                    case "hold": Input.Hold(Enum.Parse<KeyCode>(words[1], true)); break;
                    case "release": Input.Release(Enum.Parse<KeyCode>(words[1], true)); break;
                    case "click": Click(words[1], words[2]); break;
                    case "load": Engine.Load(words[1]); Engine.Frames(1); break;
                    case "show": Show(); break;
                    default: Console.WriteLine("Unknown command: " + words[0]); break;
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
            {
                // A missing argument throws IndexOutOfRangeException, a non-number after frames
                // throws FormatException, and a bad key name throws ArgumentException; all end
                // here and the loop goes on. A count beyond the int range throws
                // OverflowException, which this filter does not take.
                Console.WriteLine("Bad command: " + line.Trim());
            }
        }

        /// <summary>Calls the public method on the active object's scripts, as a UI button does, then runs the frame the click came in.</summary>
        static void Click(string objectName, string method)
        {
            GameObject target = GameObject.Find(objectName);
            if (target == null)
            {
                Console.WriteLine("No active object " + objectName);
                return;
            }
            // The method's own button where the scene places one, else the object itself.
            GameObject button = Scenes.ButtonFor.TryGetValue(objectName + "." + method, out string buttonName) ? GameObject.Find(buttonName) : target;
            // With no Button component, the ?. yields null, and null == false is false, so plain
            // objects pass. Only a mapped button that is not found, or a Button set
            // non-interactable, blocks the click.
            if (button == null || button.GetComponent<Button>()?.interactable == false)
            {
                Console.WriteLine("No button shown for " + objectName + " " + method + " (hidden or not interactable)");
                return;
            }
            // Type.EmptyTypes restricts the match to public parameterless instance methods. Every
            // script on the target that has one is called, in the order GetComponents returns
            // them.
            var calls = target.GetComponents<MonoBehaviour>()
                .Select(s => (script: s, method: s.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes)))
                .Where(c => c.method != null).ToList();
            if (calls.Count == 0) Console.WriteLine(objectName + " has no public method " + method);
            foreach (var call in calls)
            {
                try { call.method.Invoke(call.script, null); }
                catch (TargetInvocationException e) { Console.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message); }
            }
            // The extra frame runs only when at least one method was called.
            if (calls.Count > 0) Engine.Frames(1);
        }

        static void Show()
        {
            Console.WriteLine("scenes: " + string.Join(", ", Engine.LoadedScenes));
            foreach (GameObject go in Engine.Objects.Where(o => o.activeInHierarchy))
                foreach (Text text in go.GetComponents<Text>())
                    Console.WriteLine("text " + go.name + ": " + text.text.Replace("\n", " "));
            foreach (string box in GUI.BoxesDrawn) Console.WriteLine("hint: " + box);
            GameObject player = GameObject.Find("PlayerCharacter");
            // Only the Game scene builds PlayerCharacter, so in other scenes player is null and
            // the ?. skips the character line.
            CharacterMovement character = player?.GetComponent<CharacterMovement>();
            if (character != null)
                Console.WriteLine("character: " + character.CurrentState + (character.Alive ? "" : " (dead)") + " at " + player.transform.position);
            Console.WriteLine("energy " + GameManager.PlayerEnergy + ", coins " + GameManager.GatheredCoins + ", gems " + GameManager.GatheredGems + ", success " + GameManager.Success);
            PlayerProfile p = GameManager.ThePlayerProfile;
            if (p != null)
                Console.WriteLine("profile: coins " + p.Coins + ", gems " + p.Gems + ", level " + p.CurrentLevel + ", character " + p.SelectedCharacter +
                    ", unlocked " + p.UnlockedCharacters + ", abilities health " + p.AbilityMaxHealth + " coins " + p.AbilityCoins + " gems " + p.AbilitySpawnGem);
        }
    }
}
