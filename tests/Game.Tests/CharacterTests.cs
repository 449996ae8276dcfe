/*
 * Drives the player character through small text levels built with the Play helpers, pressing keys
 * and on-screen buttons over stretches of frames and checking the character's state, direction,
 * position and body afterwards. Each test builds its level with Start(Level(rows)), and one test
 * calls Start again to run further cases on fresh copies of the same level.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static CharacterMovement.CharacterState;
using static Game.Tests.Play;

namespace Game.Tests
{
    public class CharacterTests
    {
        [Fact]
        public void KeysAndScreenButtonsDriveRunWallCrashAndTurn()
        {
            CharacterMovement c = Start(Level(new[] { "S___" }));
            Input.Hold(KeyCode.RightArrow);
            Engine.Frames(5);
            Assert.Equal(Run, c.CurrentState);
            // After 60 more frames of running right in this four-cell row, the state is WallCrash,
            // and it turns back to Stand once the key is released.
            Engine.Frames(60);
            Assert.Equal(WallCrash, c.CurrentState);
            Input.Release(KeyCode.RightArrow);
            Engine.Frames(60);
            Assert.Equal(Stand, c.CurrentState);
            // Pressing the other direction from standing first gives Turn; CharacterDirection
            // reads LEFT only after 15 more frames.
            Hold(KeyCode.LeftArrow, 3);
            Assert.Equal(Turn, c.CurrentState);
            Engine.Frames(15);
            Assert.Equal(CharacterMovement.DIRECTION.LEFT, c.CharacterDirection);
            float x = Position.x;
            // The PressLeft and ReleaseLeft buttons act like holding and releasing the arrow key:
            // the character runs more than 0.3 units left in 10 frames and stands again within 3
            // frames of the release.
            Click("UIGameScene", "PressLeft");
            Engine.Frames(10);
            Assert.Equal(Run, c.CurrentState);
            Assert.True(Position.x < x - 0.3f);
            Click("UIGameScene", "ReleaseLeft");
            Engine.Frames(3);
            Assert.Equal(Stand, c.CurrentState);
        }

        [Fact]
        public void JumpInPlaceRisesAndRunningJumpGetsTheMinimumSideSpeed()
        {
            CharacterMovement c = Start(Level(new[] { "S___" }));
            Input.Hold(KeyCode.UpArrow);
            Engine.Frames(2);
            // Up with no side key gives CantJump rather than a jump, with zero sideways velocity.
            Assert.Equal(CantJump, c.CurrentState);
            Assert.Equal(0, Body.velocity.x);
            Input.Release(KeyCode.UpArrow);
            Engine.Frames(60);
            Assert.Equal(Stand, c.CurrentState);
            Input.Hold(KeyCode.RightArrow);
            Engine.Frames(2);
            Hold(KeyCode.UpArrow, 1);
            Assert.Equal(Jump, c.CurrentState);
            // With right held for two frames first, an up press gives Jump, and the sideways speed
            // equals ForceMinJumpSpeed to three decimal places.
            Assert.Equal(c.ForceMinJumpSpeed, Body.velocity.x, 3);
        }

        [Fact]
        public void RunningOffAnEdgeFallsAndLandsStanding()
        {
            CharacterMovement c = Start(Level(new[] { "S.", "#_" }));
            Input.Hold(KeyCode.RightArrow);
            Engine.Frames(20);
            Assert.Equal(Fall, c.CurrentState);
            Input.Release(KeyCode.RightArrow);
            Engine.Frames(60);
            Assert.Equal(Stand, c.CurrentState);
            // The character ends standing at y -3 with energy 3, so this drop costs no energy.
            Assert.Equal(-3, Position.y, 2);
            Assert.Equal(3, GameManager.PlayerEnergy);
        }

        [Fact]
        public void FallingPastALedgeWithHangHeldHangsThenClimbsOrReleasesDownTheWall()
        {
            CharacterMovement c = Start(Level(new[] { "S._", "#_#" }));
            Input.Hold(KeyCode.LeftShift);
            // Holding LeftShift while running off the ledge ends in Hang, and the body is
            // kinematic while hanging.
            Hold(KeyCode.RightArrow, 38);
            Engine.Frames(3);
            Assert.Equal(Hang, c.CurrentState);
            Assert.True(Body.isKinematic);
            Hold(KeyCode.UpArrow, 2);
            Assert.Equal(Climb, c.CurrentState);
            Engine.Frames(130);
            Assert.Equal(Stand, c.CurrentState);

            Start(Level(new[] { "S._", "#_#" }));
            Input.Hold(KeyCode.LeftShift);
            Hold(KeyCode.RightArrow, 38);
            Engine.Frames(3);
            // Letting go of LeftShift while hanging gives Release. The character then stands at
            // (2, -3), rounded to one decimal, and an up press there does not reach Finish.
            Input.Release(KeyCode.LeftShift);
            Engine.Frames(2);
            Assert.Equal(Release, Character.CurrentState);
            Engine.Frames(60);
            Assert.Equal((Stand, 2, -3), (Character.CurrentState, System.Math.Round(Position.x, 1), System.Math.Round(Position.y, 1)));
            Hold(KeyCode.UpArrow, 2);
            Assert.NotEqual(Finish, Character.CurrentState);

            Start(Level(new[] { "S._", "#_#" }));
            Input.Hold(KeyCode.LeftShift);
            // A shorter run of 13 frames also ends in Hang, at x 2.15.
            Hold(KeyCode.RightArrow, 13);
            Engine.Frames(60);
            Assert.Equal((Hang, 2.15), (Character.CurrentState, System.Math.Round(Position.x, 2)));
        }

        [Fact]
        public void DownAtAnEdgeDropsAndUpAtAWallReaches()
        {
            CharacterMovement c = Start(Level(new[] { "S.", "#.", "##" }));
            // After walking right and then holding left, a down press starts Drop, which has
            // turned into Release 124 frames later.
            Hold(KeyCode.RightArrow, 9);
            Engine.Frames(10);
            Hold(KeyCode.LeftArrow, 13);
            Hold(KeyCode.DownArrow, 2);
            Assert.Equal(Drop, c.CurrentState);
            Engine.Frames(124);
            Assert.Equal(Release, c.CurrentState);

            c = Start(Level(new[] { "._", "S#" }));
            // Starting beside the # cell, an up press gives Reach, which becomes Hang within 35
            // frames.
            Hold(KeyCode.UpArrow, 2);
            Assert.Equal(Reach, c.CurrentState);
            Engine.Frames(35);
            Assert.Equal(Hang, c.CurrentState);
        }

        [Fact]
        public void TheSelectedAvatarShows()
        {
            Start(Level(new[] { "S_" }), p => p.SelectedCharacter = "Elf");
            Transform player = GameObject.Find("PlayerCharacter").transform;
            // Besides any Animator on the player object itself, only the selected avatar's
            // Animator is found below it, and that Animator starts disabled.
            Assert.Equal(new[] { "Elf" }, player.GetComponentsInChildren<Animator>().Where(a => a.transform != player).Select(a => a.name));
            Assert.False(player.FindChild("Elf").GetComponent<Animator>().enabled);
        }
    }
}
