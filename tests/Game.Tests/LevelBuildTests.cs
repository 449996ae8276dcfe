/*
 * Builds levels and reads the results back: one hand-written grid with extra cell texts, and every
 * level file under Resources/OfflineLevels. The first test checks the block count, start position,
 * energy, button actions, help text and the chosen avatar. The second checks that each file builds
 * with no unknown cell or error, leaves the character standing, and gives the same width that
 * XMLLevel reads from that file.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static CharacterMovement.CharacterState;
using static Game.Tests.Play;

namespace Game.Tests
{
    public class LevelBuildTests
    {
        static readonly string[] Row = { "######", "WSOWWH", "#G_DX#" };

        [Fact]
        public void InitLevelBuildsEveryCellSetsUpBlocksAndPlacesTheCharacter()
        {
            // Each extra text is "column,row=value". A plain value becomes the button's actions
            // unchanged, while Event@(1,2)@(9,9) becomes one C action per coordinate pair.
            CharacterMovement character = Start(Level(Row, "2,1=O 1 2", "3,2=Event@(1,2)@(9,9)", "5,1=Read me"), p => { p.SelectedCharacter = "Knight"; p.AbilityMaxHealth = 2; });
            // For this 6-by-3 grid the expected block count is (6 + 20) × (3 + 6) = 26 × 9 = 234.
            Assert.Equal((6 + 20) * (3 + 6), GameObject.Find("LevelBlocks").transform.childCount);
            Assert.Equal(new Vector3(1.5f, -3, 0).ToString(), Position.ToString());
            Assert.Equal(CharacterMovement.CharacterState.Stand, character.CurrentState);
            // A Knight with AbilityMaxHealth 2 starts with energy 10.
            Assert.Equal(10, GameManager.PlayerEnergy);
            Assert.Equal("O 1 2", string.Join("|", GameObject.Find("2_1").GetComponentInChildren<ButtonTrigger>().Actions));
            Assert.Equal("C 1 2|C 9 9", string.Join("|", GameObject.Find("3_2").GetComponentInChildren<ButtonTrigger>().Actions));
            Assert.Equal("Read me", GameObject.Find("5_1").GetComponent<HelpText>().Text);
            var wood = new[] { "3_1", "4_1" }.Select(n => GameObject.Find(n).transform.FindChild("Wood").localPosition).ToArray();
            Assert.Equal(wood[0].ToString(), wood[1].ToString());
            Assert.True(GameObject.Find("Knight").activeSelf);
            Assert.False(GameObject.Find("PlayerCharacter").transform.FindChild("Explorer").gameObject.activeSelf);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void EachShippedLevelBuildsWithKnownCellsAndReadsBack()
        {
            foreach (string file in System.IO.Directory.GetFiles(System.IO.Path.Combine(System.AppContext.BaseDirectory, "Resources", "OfflineLevels")))
            {
                // Output returns the text written while the level is built, which must not mention
                // an unknown cell.
                string output = Output(() => Start(System.IO.File.ReadAllText(file)));
                Assert.DoesNotContain("Unknown cell", output);
                Assert.Empty(Engine.Errors);
                Assert.Equal(Stand, Character.CurrentState);
                Assert.Equal(GameManager.LoadedLevel.Width, PlatformFramework.Xml.XMLLevel.LoadFromXML(file).Width);
            }
        }
    }
}
