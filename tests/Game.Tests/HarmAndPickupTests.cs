/*
 * Checks what harms, kills or rewards the character: landings by their height, death and the
 * PostLevel scene load that follows, the K key, spikes, a blade, a potion and treasure chests.
 * Results are read from GameManager's energy, coins, gems and Success flag and from GameplayLog's
 * text. Payout builds a one-chest level with chosen profile settings, reseeds Random after the
 * build and pays the chest out directly through DestroyCoins. Two calls with the same seed can
 * therefore be compared.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static CharacterMovement.CharacterState;
using static Game.Tests.Play;

namespace Game.Tests
{
    public class HarmAndPickupTests
    {
        [Theory]
        [InlineData(4, 0, false)]
        [InlineData(2, 2, true)]
        [InlineData(1, 3, true)]
        public void ALandingKillsHurtsOrLeavesTheEnergyByItsSpeed(int cellsDown, int energyLeft, bool alive)
        {
            // Builds cellsDown + 1 rows: "S." first, "#_" last and "#." in between. For cellsDown
            // 2 that gives "S.", "#.", "#_".
            string[] rows = Enumerable.Range(0, cellsDown + 1).Select(y => y == 0 ? "S." : y == cellsDown ? "#_" : "#.").ToArray();
            CharacterMovement c = Start(Level(rows));
            Hold(KeyCode.RightArrow, 20);
            Engine.Frames(100);
            // Four rows down kills with energy 0, two rows leave energy 2, and one row leaves
            // energy 3.
            Assert.Equal(alive, c.Alive);
            Assert.Equal(energyLeft, GameManager.PlayerEnergy);
        }

        [Fact]
        public void DeathLeadsToThePostLevelSceneAfterTwoSeconds()
        {
            CharacterMovement c = Start(Level(new[] { "S_" }));
            // Escape kills the character, and GameManager.Success stays false.
            Hold(KeyCode.Escape, 1);
            Assert.False(c.Alive);
            Assert.False(GameManager.Success);
            // PostLevel is not loaded after 98 more frames, but two frames later the loaded scenes
            // are Game then PostLevel.
            Engine.Frames(98);
            Assert.DoesNotContain("PostLevel", Engine.LoadedScenes);
            Engine.Frames(2);
            Assert.Equal(new[] { "Game", "PostLevel" }, Engine.LoadedScenes);
            Assert.Contains("Lost due to Escape", GameplayLog.FullLog);
        }

        [Fact]
        public void KEndsTheRunEvenInGodMode()
        {
            CharacterMovement c = Start(Level(new[] { "S_" }));
            // With GodMode set, Escape does not kill, but K still does, and the death is logged as
            // Suicide.
            c.GodMode = true;
            Hold(KeyCode.Escape, 1);
            Assert.True(c.Alive);
            Hold(KeyCode.K, 1);
            Assert.False(c.Alive);
            Assert.Contains("Lost due to Suicide", GameplayLog.FullLog);
        }

        [Fact]
        public void SpikesKillARunnerButNotAWalker()
        {
            CharacterMovement c = Start(Level(new[] { "S__^" }));
            Hold(KeyCode.RightArrow, 60);
            Assert.False(c.Alive);
            Assert.Contains("Lost due to Spikes", GameplayLog.FullLog);

            c = Start(Level(new[] { "S^" }));
            // Holds of 3 frames with 5-frame pauses between them carry the character past x 1
            // alive, while the 60-frame hold in the first level kills it.
            for (int i = 0; i < 12; i++)
            {
                Hold(KeyCode.RightArrow, 3);
                Engine.Frames(5);
            }
            Assert.True(c.Alive);
            Assert.True(Position.x > 1);
        }

        [Fact]
        public void ABladeKillsWhoStandsUnderIt()
        {
            CharacterMovement c = Start(Level(new[] { "SC" }));
            // After walking right beside the C cell and waiting 200 frames, the character is dead,
            // logged as Collision with Edge.
            Hold(KeyCode.RightArrow, 20);
            Engine.Frames(200);
            Assert.False(c.Alive);
            Assert.Contains("Lost due to Collision with Edge", GameplayLog.FullLog);
        }

        [Fact]
        public void DrinkingAPotionAddsEnergyAndUsesTheBottle()
        {
            CharacterMovement c = Start(Level(new[] { "SP" }));
            Hold(KeyCode.RightArrow, 20);
            Engine.Frames(20);
            // Down beside the potion starts Drink. When it ends, energy is 4 and no object tagged
            // Bottle is left.
            Hold(KeyCode.DownArrow, 2);
            Assert.Equal(Drink, c.CurrentState);
            Engine.Frames(250);
            Assert.Equal(Stand, c.CurrentState);
            Assert.Equal(4, GameManager.PlayerEnergy);
            Assert.Empty(GameObject.FindGameObjectsWithTag("Bottle"));
        }

        [Fact]
        public void OpeningATreasurePaysCoinsOnceAfterTwoSeconds()
        {
            Start(Level(new[] { "ST" }));
            Hold(KeyCode.RightArrow, 20);
            Engine.Frames(20);
            Hold(KeyCode.UpArrow, 1);
            Treasure chest = GameObject.FindGameObjectsWithTag("Treasure")[0].GetComponent<Treasure>();
            Assert.True(chest.Opened);
            // Open returns false on a chest that is already open, so the chest pays once.
            Assert.False(chest.Open());
            // The coins arrive between 99 and 101 frames after opening, 11 to 18 of them, and the
            // coins child's Renderer is then disabled.
            Engine.Frames(99);
            Assert.Equal(0, GameManager.GatheredCoins);
            Engine.Frames(2);
            Assert.InRange(GameManager.GatheredCoins, 11, 18);
            Assert.False(chest.transform.FindChild("coins").GetComponent<Renderer>().enabled);
        }

        static (int coins, int gems) Payout(string character, int level, int abilityCoins, int abilityGem, int seed)
        {
            Start(Level(new[] { "ST" }), p => { p.SelectedCharacter = character; p.CurrentLevel = level; p.AbilityCoins = abilityCoins; p.AbilitySpawnGem = abilityGem; });
            // Reseeding after Start fixes the roll made in DestroyCoins, whatever random calls the
            // level build made.
            Random.InitState(seed);
            GameObject.FindGameObjectsWithTag("Treasure")[0].GetComponent<Treasure>().DestroyCoins();
            return (GameManager.GatheredCoins, GameManager.GatheredGems);
        }

        [Fact]
        public void TreasureCoinsGrowWithLevelAndAbilityAndGladiatorGetsTheRollTwice()
        {
            // At level 9 with no coin ability the payout lies in 37 to 62, and ability 5 lifts it
            // to 75 to 125. With the same seed, Gladiator's coins are exactly twice Explorer's.
            Assert.InRange(Payout("Explorer", 9, 0, 0, 1).coins, 37, 62);
            Assert.InRange(Payout("Explorer", 9, 5, 0, 1).coins, 75, 125);
            Assert.Equal(2 * Payout("Explorer", 1, 0, 0, 3).coins, Payout("Gladiator", 1, 0, 0, 3).coins);
        }

        [Fact]
        public void AGemComesWithTheAbilityChanceAndElfDoublesIt()
        {
            // With gem ability 10 and seed 3, an Elf gets a gem where an Explorer does not. With
            // seed 1, ability 2 yields a gem and 0 yields none.
            Assert.Equal(1, Payout("Elf", 1, 0, 10, 3).gems);
            Assert.Equal(0, Payout("Explorer", 1, 0, 10, 3).gems);
            Assert.Equal(1, Payout("Explorer", 1, 0, 2, 1).gems);
            Assert.Equal(0, Payout("Explorer", 1, 0, 0, 1).gems);
        }
    }
}
