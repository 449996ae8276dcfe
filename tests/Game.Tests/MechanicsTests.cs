/*
 * Plays whole-game scenarios through a test host. Each test builds a level from rows of cell
 * letters with Level, plus optional "x,y=..." cell parameters, and starts it with Start. It then
 * feeds held keys and steps frames through Engine, and asserts on scene objects, the character's
 * Position, GameManager fields and the gameplay log. Cells are looked up by GameObject names of
 * the form "x_y". A test may call Start a second time to play another level. The last test runs
 * the host as a separate dotnet process and drives it with a text script on standard input.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static CharacterMovement.CharacterState;
using static Game.Tests.Play;

namespace Game.Tests
{
    public class MechanicsTests
    {
        /// <summary>
        /// GameObject.Find returns null for an unknown or inactive name, so .transform then throws
        /// a NullReferenceException instead of failing an assert.
        /// </summary>
        static Transform Cell(string name) => GameObject.Find(name).transform;

        [Fact]
        public void AButtonOpensItsGateAnotherClosesItAndItClosesAgainLater()
        {
            // Row "SO_GD" puts an O at 1,0, whose parameter names the G at 3 0, and a D at 4,0,
            // whose Event parameter names the same cell; walking right crosses both in that order.
            Start(Level(new[] { "SO_GD" }, "1,0=O 3 0", "4,0=Event@(3,0)"));
            Gate gate = Cell("3_0").GetComponentInChildren<Gate>();
            // The closed height is read before any input, so the later asserts can measure opening
            // as closed + Amplitude, compared to 3 decimal places.
            float closed = gate.transform.position.y;
            Hold(KeyCode.RightArrow, 20);
            Engine.Frames(60);
            Assert.Equal(closed + gate.Amplitude, gate.transform.position.y, 3);
            // Walking on reaches the D cell, which closes the gate again; the character must also
            // have passed x 5, so the closing happens behind it.
            Hold(KeyCode.RightArrow, 80);
            Engine.Frames(30);
            Assert.Equal(closed, gate.transform.position.y, 3);
            Assert.True(Position.x > 5);

            // This level has no closing cell, so only TimeToClose can bring the gate back down
            // within the extra 100 frames.
            Start(Level(new[] { "SO_G" }, "1,0=O 3 0"));
            gate = Cell("3_0").GetComponentInChildren<Gate>();
            gate.TimeToClose = 2;
            Hold(KeyCode.RightArrow, 20);
            Engine.Frames(60);
            Assert.Equal(closed + gate.Amplitude, gate.transform.position.y, 3);
            Engine.Frames(100);
            Assert.Equal(closed, gate.transform.position.y, 3);

            // Each tuple holds a direction, a starting Y angle and the Y angle expected after 40
            // frames with Amplitude 80: Normal from 300 stops at 21, Inverse from 90 stops at 9.
            foreach (var (direction, start, stop) in new[] { (Gate.GateDirection.Normal, 300f, 21f), (Gate.GateDirection.Inverse, 90f, 9f) })
            {
                gate = new GameObject("RotatingGate").AddComponent<Gate>();
                (gate.Type, gate.Direction, gate.Amplitude) = (Gate.GateType.Rotate, direction, 80);
                gate.transform.rotation = Quaternion.Euler(0, start, 0);
                // The new gate gets one frame before Open is called.
                Engine.Frame();
                gate.Open();
                Engine.Frames(40);
                // eulerAngles.y is a float in the 0 to 360 range, so it is rounded before being
                // compared with the whole-number stop angle.
                Assert.Equal((Gate.GateState.Stopped, stop), (gate.CurrentState, MathF.Round(gate.transform.rotation.eulerAngles.y)));
            }
        }

        [Fact]
        public void ABreakableFloorShakesAndFallsUnderTheCharacter()
        {
            Start(Level(new[] { "SB", "#.", "#_" }));
            // The B at 1,0 sits over an empty cell at 1,1, with "_" below that at 1,2.
            BreakableFloor floor = Cell("1_0").GetComponentInChildren<BreakableFloor>();
            Hold(KeyCode.RightArrow, 20);
            Engine.Frames(20);
            Assert.False(floor.GetComponent<Rigidbody>().isKinematic);
            Engine.Frames(80);
            // Unity overloads == so a destroyed object compares equal to null; Assert.Null would
            // not see that and would fail.
            Assert.True(floor == null);
            Assert.Equal(-6, Position.y, 2);
        }

        [Fact]
        public void AHardLandingBreaksTheBreakableFloorsBesideIt()
        {
            Start(Level(new[] { "S...", "#B_B", "#..." }));
            Hold(KeyCode.RightArrow, 20);
            Engine.Frames(40);
            // Both B cells on either side of the "_" at 2,1 must have stopped being kinematic,
            // meaning both started falling.
            Assert.False(Cell("1_1").GetComponentInChildren<BreakableFloor>().GetComponent<Rigidbody>().isKinematic);
            Assert.False(Cell("3_1").GetComponentInChildren<BreakableFloor>().GetComponent<Rigidbody>().isKinematic);
        }

        [Fact]
        public void AMovingPlatformCarriesWhatRestsOnIt()
        {
            Start(Level(new[] { "S.M.", "#..." }));
            Transform platform = Cell("2_0").GetComponentInChildren<MovingPlatformBehaviour>().transform;
            // Five frames let the platform start moving before the character is placed 0.05 above
            // it; five more let the character settle before the start X values are taken.
            Engine.Frames(5);
            Character.transform.position = platform.position + new Vector3(0, 0.05f, 0);
            Engine.Frames(5);
            float characterX = Position.x, platformX = platform.position.x;
            Engine.Frames(50);
            Assert.True(Math.Abs(platform.position.x - platformX) > 0.1f);
            // The platform must really move (more than 0.1), and the character must move by the
            // same amount to 2 decimal places.
            Assert.Equal(platform.position.x - platformX, Position.x - characterX, 2);
        }

        [Fact]
        public void AHintShowsItsTextWhileTheCharacterStandsOnIt()
        {
            Start(Level(new[] { "SH" }, "1,0=Mind the gap"));
            Assert.False(Cell("1_0").FindChild("Sign").gameObject.activeSelf);
            Hold(KeyCode.RightArrow, 20);
            Engine.Frames(5);
            // GUI.BoxesDrawn must hold exactly the hint's text and nothing else.
            Assert.Equal(new[] { "Mind the gap" }, GUI.BoxesDrawn);
            Assert.True(Cell("1_0").FindChild("Sign").gameObject.activeSelf);
        }

        [Fact]
        public void TheCameraFollowsAndDecorationsVary()
        {
            Start(Level(new[] { "St___" }));
            Hold(KeyCode.RightArrow, 40);
            Engine.Frames(20);
            // Precision 0 compares after rounding, so the camera only has to be within about half
            // a unit of the character on x.
            Assert.Equal(Position.x, Camera.main.transform.position.x, 0);
            Assert.Equal(1, Cell("1_0").FindChild("Torch").childCount);
            // The cell at 2,0 may show no enabled renderer or one, never more.
            Assert.InRange(Cell("2_0").GetComponentsInChildren<Renderer>().Count(r => r.enabled), 0, 1);
            GameObject torch = new GameObject("Torch");
            for (int i = 0; i < 3; i++) Host.Prefabs.Child(torch, "Flame" + i, Vector3.zero);
            torch.AddComponent<RandomChild>();
            Engine.Frame();
            Assert.Equal(1, torch.transform.childCount);

            Start(Level(new[] { "S.", "#_" }));
            Input.Hold(KeyCode.RightArrow);
            // Engine.Frame sits in the loop's iterator, so the first check runs before any frame
            // with the arrow held; the offset must then match on every one of the 50 frames,
            // compared through Vector3's rounded text.
            for (int i = 0; i < 50; i++, Engine.Frame())
                Assert.Equal((Position + new Vector3(0, 1.5f, -10)).ToString(), Camera.main.transform.position.ToString());
        }

        [Fact]
        public void UpAtTheExitWalksOutAndWinsTheLevel()
        {
            CharacterMovement c = Start(Level(new[] { "SX" }));
            Hold(KeyCode.RightArrow, 20);
            Engine.Frames(20);
            Hold(KeyCode.UpArrow, 1);
            // One frame of Up at the exit is enough to switch the state to Finish.
            Assert.Equal(Finish, c.CurrentState);
            Engine.Frames(200);
            Assert.True(GameManager.Success);
            Assert.True(Position.z > 10);
            // PostLevel is loaded next to Game, not in place of it.
            Assert.Equal(new[] { "Game", "PostLevel" }, Engine.LoadedScenes);
        }

        [Fact]
        public void TheHudShowsAHeartForEachEnergyAndTheGatheredCoins()
        {
            Start(Level(new[] { "S_" }));
            Image[] hearts = GameObject.Find("HeartsPanel").GetComponentsInChildren<Image>();
            // Hearts are counted by full opacity: 3 are opaque at the start, and after setting
            // energy to 5 and one frame, 5 are. The sixth heart stays fully transparent.
            Assert.Equal(3, hearts.Count(h => h.color.a == 1));
            GameManager.PlayerEnergy = 5;
            GameManager.GatheredCoins = 42;
            Engine.Frame();
            Assert.Equal(5, hearts.Count(h => h.color.a == 1));
            Assert.Equal(0, hearts[5].color.a);
            Assert.Equal("42", Text("CointText"));
        }

        [Fact]
        public void TheGameplayLogRecordsSessionWoodFloorsJumpsPlatformsAndBlades()
        {
            Start(Level(new[] { "#WWM#", "S_C__" }));
            // Up held for two frames makes the character jump from 0,1 before it walks right under
            // the W and M cells of row 0.
            Hold(KeyCode.UpArrow, 2);
            Engine.Frames(60);
            Hold(KeyCode.RightArrow, 120);
            string log = GameplayLog.FullLog;
            // Log entries are separated by "\n"; the session line always comes first, followed by
            // the W at 1,0.
            Assert.StartsWith("SessionStarted 1.0\nPlatformDisplacement 1 0 ", log);
            Assert.Contains("\nPlatformDisplacement 2 0 ", log);
            Assert.Contains("\nJump 0 -3 0 ", log);
            Assert.Contains("\nMovingPlatform ", log);
            Assert.Contains("\nBLADE (Period, TimeIn, TimeOut, TimeInPeriod, TimeOutPeriod, X1, X2, Alive)", log);
        }

        [Fact]
        public void AnEnemyTriggerSetsTheEnemyRunningAndAGapReportsTheLoss()
        {
            Start(Level(new[] { "S_" }));
            // The enemy is built by hand: a Rigidbody without gravity and six children, each with
            // an Animation component, one of which gets shown.
            GameObject enemy = new GameObject("Enemy");
            Rigidbody body = enemy.AddComponent<Rigidbody>();
            body.useGravity = false;
            EnemyBehaviour behaviour = enemy.AddComponent<EnemyBehaviour>();
            for (int i = 0; i < 6; i++) Host.Prefabs.Child(enemy, "Enemy" + i, Vector3.zero).AddComponent<Animation>();
            GameObject area = new GameObject("Area");
            // Placing the trigger one unit above the character makes it overlap the character from
            // the first frame.
            area.transform.position = Position + new Vector3(0, 1, 0);
            area.AddComponent<BoxCollider>().isTrigger = true;
            area.AddComponent<EnemyTrigger>().EnemyNode = enemy.transform;
            area.GetComponent<EnemyTrigger>().CharacterName = "PlayerCharacter";
            area.AddComponent<GapLost>().CharacterName = "PlayerCharacter";
            Assert.Contains("File: Segment Failed", Output(() => Engine.Frames(3)));
            // Exactly one of the six children must be active. Its index sets the speed: child 2
            // gives 1.5 + 2 * 0.75 = 3, and the body then moves at -3 on x.
            int shown = Enumerable.Range(0, 6).Single(i => enemy.transform.GetChild(i).gameObject.activeSelf);
            Assert.Equal(1.5f + shown * 0.75f, behaviour.Speed);
            Assert.Equal(-behaviour.Speed, body.velocity.x);
        }

        [Fact]
        public void ALevelFileGivenOnTheCommandLineIsPlayedToItsExit()
        {
            string host = Path.Combine(AppContext.BaseDirectory, "Host.dll");
            string level = Path.Combine(AppContext.BaseDirectory, "Resources", "OfflineLevels", "DefaultLevel.xml");
            ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
            start.ArgumentList.Add(host);
            start.ArgumentList.Add(level);
            // A fresh prefs file per run keeps this process from reading or changing saved
            // profiles from other runs.
            start.Environment["PLAYERPREFS_PATH"] = Path.Combine(Path.GetTempPath(), "one-level-" + Guid.NewGuid() + ".json");
            using Process process = Process.Start(start);
            process.StandardInput.Write("frames 8\nhold RightArrow\nframes 150\nrelease RightArrow\nframes 60\nhold UpArrow\nframes 230\nshow\nquit\n");
            // Closing standard input ends the script, so the host sees no more commands after
            // quit.
            process.StandardInput.Close();
            // Reading all output before WaitForExit keeps the child from blocking on a full output
            // pipe.
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            Assert.Contains("scenes: Game, PostLevel", output);
            Assert.Contains("text TextLevelOutCome: LEVEL COMPLETED!", output);
        }
    }
}
