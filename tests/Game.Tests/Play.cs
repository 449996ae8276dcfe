/*
 * Test helpers that start the game from a reset state and play levels through it. Menu clears the
 * static game state, points PlayerPrefs at a new temp file, seeds randomness and loads the main
 * menu. Start runs Menu, loads a level string as a single play and returns the character. Level
 * builds that string from rows of letters mapped through Cells. The other members read the
 * character, hold keys over frames, send click commands to the host and capture console output or
 * UI text.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Starts the game as the host does, from a fresh profile, and plays levels.</summary>
    static class Play
    {
        /// <summary>
        /// The keys are the only letters Level accepts in rows; any other letter makes the Cells
        /// lookup throw.
        /// </summary>
        public static readonly Dictionary<char, string> Cells = new Dictionary<char, string>
        {
            ['#'] = "Normal Cells", ['_'] = @"Normal Cells\Floor\Landable\Floor", ['.'] = @"Normal Cells\Empty",
            ['S'] = @"Normal Cells\Floor\Landable\StartL", ['X'] = @"Normal Cells\Floor\Landable\ExitR",
            ['P'] = @"Normal Cells\Floor\Landable\Potion", ['T'] = @"Normal Cells\Floor\Landable\Treasure",
            ['^'] = @"Normal Cells\Floor\Unlandable\Spikes", ['C'] = @"Normal Cells\Floor\Landable\Chopper",
            ['B'] = @"Normal Cells\Floor\Landable\Breakable", ['G'] = @"Normal Cells\Floor\Landable\Gate",
            ['O'] = @"Normal Cells\Floor\Landable\Button\Raise", ['D'] = @"Normal Cells\Floor\Landable\Button\Drop",
            ['H'] = @"Normal Cells\Floor\Landable\FloorWithHint", ['M'] = @"Normal Cells\Dynamic\MovingPlatform",
            ['W'] = @"Normal Cells\Dynamic\WoodPlatform", ['t'] = @"Normal Cells\Floor\Landable\Torch",
        };

        /// <summary>A level from rows of cell letters; params as "x,y=text".</summary>
        public static string Level(string[] rows, params string[] parameters)
        {
            // Each parameter splits at its first '=' only, so "2,0=a=b" gives key "2,0" and text
            // "a=b". A parameter without '=' or a repeated key throws.
            var extra = parameters.Select(p => p.Split('=', 2)).ToDictionary(p => p[0], p => p[1]);
            // The x loop is outer, so cells are written column by column, and rows[y] is the row
            // at Y=y. Width comes from rows[0], so a shorter later row throws.
            var cells = from x in Enumerable.Range(0, rows[0].Length)
                        from y in Enumerable.Range(0, rows.Length)
                        select $"<Cell X=\"{x}\" Y=\"{y}\" Name=\"{Cells[rows[y][x]]}\" Params=\"{extra.GetValueOrDefault(x + "," + y, "")}\" />";
            // For example, rows {"S_X"} give Width 3, Height 1 and three cells at X 0 to 2, Y 0.
            return $"<PlatformLevel Width=\"{rows[0].Length}\" Height=\"{rows.Length}\" Code=\"\">{string.Concat(cells)}</PlatformLevel>";
        }

        /// <summary>A fresh start of the program at the main menu.</summary>
        public static void Menu(bool freshProfile = true)
        {
            Engine.Reset();
            GameManager.ThePlayerProfile = null;
            GameManager.LevelToLoad = null;
            GameManager.SinglePlay = false;
            GameManager.CurrentLevel = 0;
            GameManager.Reset();
            LoadManager.Destroy = true;
            UnityLevel.CellToPrefab.Clear();
            // With freshProfile false, the previous file path is kept and so is its saved data.
            if (freshProfile) PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "game-tests-" + System.Guid.NewGuid() + ".json");
            Application.platform = RuntimePlatform.WindowsEditor;
            // A fixed seed makes random-driven play repeat from run to run.
            Random.InitState(7);
            Host.Scenes.Register();
            Engine.Load("MainMenu");
            Engine.Frames(2);
        }

        /// <summary>Plays a level as a single play, through LoadingScene, until the character stands.</summary>
        public static CharacterMovement Start(string level, System.Action<PlayerProfile> profile = null)
        {
            Menu();
            // The callback edits the profile that the menu has loaded, before the level starts.
            profile?.Invoke(GameManager.ThePlayerProfile);
            GameManager.SinglePlay = true;
            GameManager.LevelToLoad = level;
            LoadManager.LoadLevel("Game");
            Engine.Frames(6);
            return Character;
        }

        /// <summary>
        /// The character is looked up by name on every access, so these properties throw when no
        /// PlayerCharacter exists.
        /// </summary>
        public static CharacterMovement Character => GameObject.Find("PlayerCharacter").GetComponent<CharacterMovement>();
        public static Vector3 Position => Character.transform.position;
        public static Rigidbody Body => Character.GetComponent<Rigidbody>();

        public static void Hold(KeyCode key, int frames)
        {
            Input.Hold(key);
            Engine.Frames(frames);
            Input.Release(key);
        }

        public static void Click(string objectName, string method) => Host.Program.Run("click " + objectName + " " + method);

        /// <summary>What the action writes to standard output.</summary>
        public static string Output(System.Action action)
        {
            TextWriter console = System.Console.Out;
            StringWriter output = new StringWriter();
            System.Console.SetOut(output);
            // The finally block restores the console even when the action throws, and the
            // exception then propagates.
            try { action(); }
            finally { System.Console.SetOut(console); }
            return output.ToString();
        }

        public static string Text(string objectName) => GameObject.Find(objectName).GetComponent<UnityEngine.UI.Text>().text;
    }
}
