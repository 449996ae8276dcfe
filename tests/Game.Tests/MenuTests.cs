/*
 * Checks the main menu, shop, Google Play panel and post-level screen through the same test host.
 * Menu starts the menu, Click takes an object name and a method name, and the asserts read texts,
 * button interactability and whether objects are active. Tests change GameManager.ThePlayerProfile
 * directly and run a frame so the UI shows the new values. Restart starts the menu again from a
 * copy of the saved PlayerPrefs file, so a test can check what a relaunch keeps. PostLevel plays a
 * tiny level and finishes it with a chosen win flag, level and gem count, so the post-level screen
 * can be tested.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.Play;

namespace Game.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// The five top-level panels; several tests assert that exactly one of them is active.
        /// </summary>
        static readonly string[] Panels = { "MainMenuPanel", "GooglePlayServicesPanel", "CreditsPanel", "ShopPanel", "OptionsPanel" };
        /// <summary>
        /// Skill buy buttons, in the same order as the profile fields AbilityMaxHealth,
        /// AbilityCoins and AbilitySpawnGem that they raise.
        /// </summary>
        static readonly string[] Skills = { "BuySkillExtraEnergy", "BuySkillMoreCoinsInTreasures", "BuySkillIncreaseGemProbability" };
        static PlayerProfile P => GameManager.ThePlayerProfile;
        /// <summary>
        /// Searches Engine.Objects, not GameObject.Find, so inactive objects are found too and
        /// their activeSelf can be asserted; First throws if no object has the name.
        /// </summary>
        static GameObject Obj(string n) => Engine.Objects.First(o => o.name == n);
        static string Label(string n) => Obj(n).GetComponentInChildren<Text>().text;
        static bool Usable(string n) => Obj(n).GetComponent<Button>().interactable;
        static float[] Alphas(string n) => Obj(n).GetComponentsInChildren<Image>().Select(i => i.color.a).ToArray();
        /// <summary>
        /// Single throws unless exactly one avatar under CharactersRTNode is active, so this also
        /// checks that only the shown character is visible.
        /// </summary>
        static string Avatar() => Obj("CharactersRTNode").transform.Cast<Transform>().Single(t => t.gameObject.activeSelf).name;
        static void Ui(string m) => Click("UIMainMenu", m);

        // A second start that reads PlayerPrefs back from the file the first one saved.
        static void Restart()
        {
            // Each call copies the current prefs file to its name plus ".2" and switches to the
            // copy, so the file the previous run saved stays untouched.
            string copy = PlayerPrefs.FilePath + ".2";
            File.Copy(PlayerPrefs.FilePath, copy, true);
            PlayerPrefs.FilePath = copy;
            Menu(false);
        }

        // Runs frames, returning the loaded scenes each time they change.
        static List<string> Scenes(int frames)
        {
            // Only changes are recorded. Frames showing LoadingScene, LoadingScene, Game give
            // ["LoadingScene", "Game"], and scenes loaded together are joined as "A+B".
            var seen = new List<string>();
            for (int i = 0; i < frames; i++)
            {
                Engine.Frame();
                string now = string.Join("+", Engine.LoadedScenes);
                if (seen.LastOrDefault() != now) seen.Add(now);
            }
            return seen;
        }

        static void PostLevel(bool win, int level, int gems, bool signIn = false)
        {
            CharacterMovement c = Start(Level(new[] { "####", "S__X", "####" }));
            if (signIn) { PlayGamesPlatform.DebugLogEnabled = true; PlayGamesPlatform.Activate(); Social.localUser.Authenticate(_ => { }); }
            // The fixed rewards give known totals after a win: 100 + 30 = 130 coins, gems + 3, and
            // CurrentLevel + 1.
            P.Coins = 100; P.Gems = gems;
            GameManager.CurrentLevel = level; GameManager.Success = win;
            GameManager.GatheredCoins = 30; GameManager.GatheredGems = 3;
            c.FinishLevel();
            // Two frames after FinishLevel let the post-level screen load and set up its buttons.
            Engine.Frames(2);
        }

        [Fact] // 1: first start saves an encrypted profile; the next start shows what was saved.
        public void ProfileIsSavedEncryptedAndLoadedOnTheNextStart()
        {
            Menu();
            string stored = PlayerPrefs.GetString("LocalProfile");
            // A stored string without "Coins" shows the profile is not kept as plain JSON.
            Assert.DoesNotContain("Coins", stored);
            Assert.True(new DESEncryption().TryDecrypt(stored, "YOUR_PROFILE_ENCRYPTION_KEY", out string json));
            Assert.Equal("Explorer", JsonUtility.FromJson<PlayerProfile>(json).SelectedCharacter);
            P.Coins = 321; P.Gems = 4; P.CurrentLevel = 9;
            GameManager.SaveProfile();
            Restart();
            Assert.Equal(new[] { "321", "4", "9" }, new[] { Text("TextCoins"), Text("TextGems"), Text("TextLevel") });
        }

        [Fact] // 2: each menu button shows only its panel; shop tabs; Space cheat; quit.
        public void MenuPanelsShowOneAtATimeSpaceCreditsCoinsAndQuitEnds()
        {
            Menu();
            // The shop is opened last and left open, because the tab checks after the loop need
            // it.
            foreach (var (m, panel) in new[] { ("OpenCredits", "CreditsPanel"), ("OpenOptions", "OptionsPanel"), ("OpenMainMenu", "MainMenuPanel"), ("OpenShop", "ShopPanel") })
            {
                Ui(m);
                Assert.All(Panels, n => Assert.Equal(n == panel, Obj(n).activeSelf));
                if (m != "OpenShop") Ui("OpenMainMenu");
            }
            Ui("ShowUnlockSkills");
            // The tab that is showing has its own button disabled and the other enabled.
            Assert.Equal(new[] { false, true, true, false }, new[] { Obj("PanelCharacters").activeSelf, Obj("PanelSkills").activeSelf, Usable("ButtonCharacters"), Usable("ButtonSkills") });
            Ui("ShowUnlockCharacters");
            Assert.Equal(new[] { true, false, false, true }, new[] { Obj("PanelCharacters").activeSelf, Obj("PanelSkills").activeSelf, Usable("ButtonCharacters"), Usable("ButtonSkills") });
            Hold(KeyCode.Space, 3);
            // Holding Space for three frames leaves 55499 coins shown.
            Assert.Equal("55499", Text("TextCoins"));
            Ui("OpenMainMenu");
            Ui("QuitGame");
            Assert.True(Engine.QuitRequested);
        }

        [Fact] // 3: a finished rewarded ad adds one gem, once, and saves it.
        public void EarnGemAddsOneSavedGem()
        {
            Menu();
            Ui("EarnGem");
            // Two frames let the rewarded ad finish before the gem count is read.
            Engine.Frames(2);
            Assert.Equal("1", Text("TextGems"));
            Restart();
            Assert.Equal(1, P.Gems);
        }

        [Fact] // 4: sign-in opens its panel and is remembered; logout forgets it.
        public void GooglePlaySignInIsRememberedAndLogoutForgetsIt()
        {
            Menu();
            // Before the panel is opened no Play Games instance exists; after Restart it is signed
            // in again without a click, which shows that sign-in is remembered.
            Assert.Null(PlayGamesPlatform.Instance);
            Ui("OpenGooglePlayServices");
            Assert.True(PlayGamesPlatform.Instance.SignedIn);
            Assert.All(Panels, n => Assert.Equal(n == "GooglePlayServicesPanel", Obj(n).activeSelf));
            Restart();
            Assert.True(PlayGamesPlatform.Instance.SignedIn);
            Ui("OpenGooglePlayServices");
            Ui("ShowLeaderboards");
            Ui("ShowTrophies");
            Ui("Logout");
            Assert.False(PlayGamesPlatform.Instance.SignedIn);
            Assert.All(Panels, n => Assert.Equal(n == "MainMenuPanel", Obj(n).activeSelf));
            // After Logout a relaunch creates no instance at all.
            Restart();
            Assert.Null(PlayGamesPlatform.Instance);
        }

        [Fact] // 5: browsing wraps and shows the avatar; cost, buy, then select, saved.
        public void CharacterShopBrowsesBuysAndSelects()
        {
            Menu();
            Ui("OpenShop");
            // Going back from the first character wraps to Elf, the last; two Next steps from
            // there land on Knight.
            Ui("PreviousCharacter");
            Assert.Equal(("Elf", "Elf"), (Text("CurrentCharacterText"), Avatar()));
            Ui("NextCharacter");
            Ui("NextCharacter");
            Assert.Equal(("Knight", "Knight"), (Text("CurrentCharacterText"), Avatar()));
            Assert.Equal(("10000 coins", false), (Label("BuyOrSelectCharacter"), Usable("BuyOrSelectCharacter")));
            P.Coins = 10000;
            Engine.Frame();
            // With exactly the price in hand the label switches to the buy text and the button
            // becomes usable.
            Assert.Equal(("Buy ( +10000 coins)", true), (Label("BuyOrSelectCharacter"), Usable("BuyOrSelectCharacter")));
            Click("BuyOrSelectCharacter", "SelectOrBuy");
            // Buying spends the coins and unlocks the character, but the selection stays Explorer
            // until a second click.
            Assert.Equal((0, "Explorer Knight", "Explorer"), (P.Coins, P.UnlockedCharacters, P.SelectedCharacter));
            Assert.Equal("Select", Label("BuyOrSelectCharacter"));
            Click("BuyOrSelectCharacter", "SelectOrBuy");
            Restart();
            Ui("OpenShop");
            Assert.Equal(("Knight", 0, "Knight"), (P.SelectedCharacter, P.Coins, Avatar()));
        }

        [Fact] // Host: each click runs its frame, so the next click meets buttons that have started and updated.
        public void ShopClicksInARowBuyTheKnightBeforeSelectingIt()
        {
            Menu();
            foreach (string line in new[] { "hold Space", "frames 2", "release Space", "click UIMainMenu OpenShop", "click UIMainMenu NextCharacter", "click BuyOrSelectCharacter SelectOrBuy" })
                Host.Program.Run(line);
            Assert.Equal((45499, "Explorer Knight", "Explorer"), (P.Coins, P.UnlockedCharacters, P.SelectedCharacter));
            Assert.Equal("Select", Label("BuyOrSelectCharacter"));
            Click("BuyOrSelectCharacter", "SelectOrBuy");
            Ui("ShowUnlockSkills");
            // Buying extra energy costs 500 (45499 to 44999); stripping the printed coin line
            // checks that the click writes nothing else.
            Assert.Equal("", Output(() => Click("BuySkillExtraEnergy", "Buy")).Replace("44999\n", ""));
            Assert.Equal((44999, "Knight", 1), (P.Coins, P.SelectedCharacter, P.AbilityMaxHealth));
        }

        [Fact] // 6: each skill shows its cost, is locked when poor, buys its own level; levels show.
        public void SkillShopShowsCostsBuysLevelsAndShowsThem()
        {
            Menu();
            // 499 is one below the first skill price of 500, so every skill is locked. 1500 then
            // pays for exactly three purchases, ending at 0.
            P.Coins = 499;
            Ui("OpenShop");
            Ui("ShowUnlockSkills");
            Assert.All(Skills, s => Assert.Equal(("500 coins", false), (Label(s), Usable(s))));
            P.Coins = 1500;
            Engine.Frame();
            Assert.All(Skills, s => Assert.True(Usable(s)));
            foreach (string s in Skills) Click(s, "Buy");
            Assert.Equal((0, 1, 1, 1), (P.Coins, P.AbilityMaxHealth, P.AbilityCoins, P.AbilitySpawnGem));
            // At AbilityCoins 3 the next level costs 100000, and with 0 coins every skill button
            // is locked.
            P.AbilityCoins = 3;
            Engine.Frame();
            Assert.All(Skills, s => Assert.False(Usable(s)));
            Assert.Equal("100000 coins", Label("BuySkillMoreCoinsInTreasures"));
            // Each skill shows five images: one fully opaque image per bought level, the rest at
            // half alpha (level 1 gives one opaque image, level 3 gives three).
            Assert.Equal(new[] { 1, .5f, .5f, .5f, .5f }, Alphas("UpdateSkillExtraEnergy"));
            Assert.Equal(new[] { 1, 1, 1, .5f, .5f }, Alphas("UpdateSkillCoins"));
            Assert.Equal(new[] { 1, .5f, .5f, .5f, .5f }, Alphas("UpdateSkillGemProbability"));
        }

        [Fact] // 7: Play picks an offline level and goes through the loading scene into the game.
        public void PlayGoesThroughLoadingIntoARandomOfflineLevel()
        {
            Menu();
            Ui("Play");
            // The first frame shows LoadingScene at "0"; the next replaces it with Game at "100";
            // a third builds LevelBlocks.
            Engine.Frames(1);
            Text shown = Obj("Percentage").GetComponent<Text>();
            Assert.Equal(("0", "LoadingScene"), (shown.text, Engine.LoadedScenes.Single()));
            Engine.Frame();
            Assert.Equal(("100", "Game"), (shown.text, Engine.LoadedScenes.Single()));
            Engine.Frame();
            Assert.NotNull(GameObject.Find("LevelBlocks"));
            Assert.Contains(GameManager.LevelToLoad, Resources.LoadAll("OfflineLevels/").Select(l => l.ToString()));
        }

        [Fact] // 16: a win adds the rewards, moves on, saves and reports.
        public void PostLevelWinAddsRewardsSavesAndReports()
        {
            string run = Output(() => PostLevel(true, 4, 2, signIn: true));
            // 130 is the post-win coin total from PostLevel, reported to the coin leaderboard.
            Assert.Contains("score 130 on " + GooglePlayGamesClass.leaderboard_collected_coins + " reported", run);
            Assert.Equal(new[] { "Game", "PostLevel" }, Engine.LoadedScenes);
            Assert.Equal("LEVEL COMPLETED!", Text("TextLevelOutCome"));
            Assert.Equal((130, 5, 5), (P.Coins, P.Gems, P.CurrentLevel));
            Assert.Equal(130, PlayGamesPlatform.Instance.Scores[GooglePlayGamesClass.leaderboard_collected_coins]);
            Assert.Equal(100, PlayGamesPlatform.Instance.Achievements[GooglePlayGamesClass.achievement_way_to_go]);
            // GameObject.Find returns null for inactive objects, so this asserts that the gem
            // retry is not shown after a win.
            Assert.Null(GameObject.Find("ButtonRetryGem"));
            Restart();
            Assert.Equal("5", Text("TextLevel"));
        }

        [Fact] // 16: a loss offers gem and ad retries, then Replay; MainMenu, Play after a win, Quit.
        public void PostLevelLossRetriesAndNavigates()
        {
            PostLevel(false, 4, 2, signIn: true);
            Assert.Equal("YOU DIED", Text("TextLevelOutCome"));
            Assert.Null(GameObject.Find("ButtonNext"));
            Assert.Null(GameObject.Find("ButtonDoRetry"));
            Click("PostGameUI", "RetryGems");
            // At level 4 a gem retry costs 4 / 3 + 1 = 2 gems, which takes both gems and leaves
            // the level unchanged.
            Assert.Equal((0, 4), (P.Gems, P.CurrentLevel));
            Assert.Equal(new[] { false, false, true }, new[] { "ButtonRetryAd", "ButtonRetryGem", "ButtonDoRetry" }.Select(n => Obj(n).activeSelf));
            Click("PostGameUI", "ReplayLevel");
            Assert.Equal(new[] { "LoadingScene", "Game" }, Scenes(4));
            Assert.Equal(100, PlayGamesPlatform.Instance.Achievements[GooglePlayGamesClass.achievement_just_one_more_try]);
            Character.FinishLevel();
            Engine.Frames(2);
            // With 0 gems left the gem retry, which costs 2, is hidden when the level ends again.
            Assert.Null(GameObject.Find("ButtonRetryGem"));
            Click("PostGameUI", "RetryAd");
            Assert.Equal(new[] { false, true }, new[] { "ButtonRetryAd", "ButtonDoRetry" }.Select(n => Obj(n).activeSelf));
            Click("PostGameUI", "MainMenu");
            Assert.Equal(new[] { "LoadingScene", "MainMenu", "LoadingScene", "Game" }, Scenes(9));
            // Success is set directly so that the next finish offers Play instead of the retries.
            GameManager.Success = true;
            Character.FinishLevel();
            Engine.Frames(2);
            Click("PostGameUI", "Play");
            Assert.Equal(new[] { "LoadingScene", "Game" }, Scenes(4));
            Assert.Contains(GameManager.LevelToLoad, Resources.LoadAll("OfflineLevels/").Select(l => l.ToString()));
            Character.FinishLevel();
            Engine.Frames(2);
            Click("PostGameUI", "Quit");
            Assert.True(Engine.QuitRequested);
        }

        [Fact] // Host: a method whose button is hidden does not run, as in Unity's UI.
        public void HiddenButtonsMethodDoesNotRun()
        {
            PostLevel(false, 3, 1);
            // At level 3 the gem price is 3 / 3 + 1 = 2 and only 1 gem is held, so the button is
            // hidden and the click only prints a message.
            Assert.StartsWith("No button shown for PostGameUI RetryGems", Output(() => Click("PostGameUI", "RetryGems")));
            Assert.Equal(1, P.Gems);
        }

        [Fact] // Rule: every character without its own entry costs DEFAULT_COST, not the "Default" entry.
        public void EveryOtherCharacterCostsDefaultCost()
        {
            Menu();
            P.Coins = UnlockCharactersManager.DEFAULT_COST - 1;
            Ui("OpenShop");
            // Starting at 1 skips the first character, who is owned already; with one coin short
            // of DEFAULT_COST each later one shows "10000 coins" and is locked.
            for (int i = 1; i < UnlockCharactersManager.CharacterNames.Length; i++)
            {
                Ui("NextCharacter");
                Assert.Equal(("10000 coins", false), (Label("BuyOrSelectCharacter"), Usable("BuyOrSelectCharacter")));
            }
        }

        [Theory] // Rule: retry costs CurrentLevel / 3 + 1 gems, "Gem" for one, hidden when short.
        [InlineData(2, 1, "RETRY\n(1 Gem)")]
        [InlineData(3, 2, "RETRY\n(2 Gems)")]
        [InlineData(3, 1, null)]
        public void RetryGemPrice(int level, int gems, string text)
        {
            PostLevel(false, level, gems);
            // Traces: level 2 gives 2 / 3 + 1 = 1 and the singular "Gem"; level 3 gives 2, and 1
            // gem is short, so Find returns null and ?. yields null. The ad retry is active in
            // every case.
            Assert.Equal(text, GameObject.Find("ButtonRetryGem")?.GetComponent<Text>().text);
            Assert.Equal(1, Engine.Objects.Count(o => o.name == "ButtonRetryAd" && o.activeSelf));
        }

        [Theory] // Rule: the last level can be bought, then the skill shows MAX.
        [InlineData(4, "1000000 coins", true)]
        [InlineData(5, "MAX", false)]
        public void SkillLastLevel(int level, string text, bool usable)
        {
            Menu();
            P.Coins = 1000000;
            // Level 4 needs 1000000 coins, exactly the amount held, so the skill can still be
            // bought. At level 5 it shows MAX and is locked, and the number of opaque images
            // equals the level.
            P.AbilitySpawnGem = level;
            Ui("OpenShop");
            Ui("ShowUnlockSkills");
            Assert.Equal((text, usable), (Label("BuySkillIncreaseGemProbability"), Usable("BuySkillIncreaseGemProbability")));
            Assert.Equal(level, Alphas("UpdateSkillGemProbability").Count(a => a == 1));
        }
    }
}
