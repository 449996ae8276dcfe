/*
 * Builds each scene in code and registers the builders under their scene names, after the prefabs.
 * Each builder creates root objects, adds the game's scripts, and gives those scripts the
 * children, labels and panels made by the helpers here. Child comes from Prefabs through a static
 * import. Reaches and Buttons also fill ButtonFor, which Program.Click reads to find the button
 * for a target's method, so an entry exists only after its scene builder has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Host.Prefabs;

namespace Host
{
    /// <summary>
    /// The four scenes, built with just the objects that the scripts look up or have assigned, and
    /// registered with the engine stand-in together with the prefabs.
    /// </summary>
    public static class Scenes
    {
        /// <summary>The button that a screen reaches a method through: "Object.Method" to the button's name.</summary>
        public static readonly Dictionary<string, string> ButtonFor = new Dictionary<string, string>();

        public static void Register()
        {
            Prefabs.Register();
            Engine.RegisterScene("MainMenu", MainMenu);
            Engine.RegisterScene("LoadingScene", LoadingScene);
            Engine.RegisterScene("Game", Game);
            Engine.RegisterScene("PostLevel", PostLevel);
        }

        /// <summary>Makes the object a button that calls the method on the target object.</summary>
        static GameObject Reaches(GameObject button, string target, string method)
        {
            button.AddComponent<Button>();
            ButtonFor[target + "." + method] = button.name;
            return button;
        }

        static void Buttons(GameObject panel, string target, params string[] methods)
        {
            // Each button is named "Button" plus the method, for example ButtonPlay for
            // UIMainMenu.Play.
            foreach (string method in methods) Reaches(Child(panel, "Button" + method, Vector3.zero), target, method);
        }

        static Text Label(GameObject parent, string name, string text = "")
        {
            Text label = Child(parent, name, Vector3.zero).AddComponent<Text>();
            label.text = text;
            return label;
        }

        static GameObject Panel(GameObject parent, string name, bool active = true)
        {
            // The panel's Title label shows the panel's own name. Every call here keeps the
            // default active true.
            GameObject panel = Child(parent, name, Vector3.zero);
            Label(panel, "Title", name);
            panel.SetActive(active);
            return panel;
        }

        /// <summary>
        /// The script sits on the button object itself and no ButtonFor entry is made. Click
        /// therefore finds the object as its target and falls back to it as the button. The empty
        /// Text child is left for the script to fill.
        /// </summary>
        static GameObject Clickable(GameObject parent, string name, Type script)
        {
            GameObject button = Child(parent, name, Vector3.zero);
            button.AddComponent<Button>();
            button.AddComponent(script);
            Label(button, "Text");
            return button;
        }

        static void MainMenu()
        {
            // Inside Scenes, the name MainMenu means this builder method, so global:: is needed to
            // reach the MainMenu script type.
            new GameObject("MainMenu").AddComponent<global::MainMenu>();
            GameObject canvas = new GameObject("UIMainMenu");
            UIMainMenu ui = canvas.AddComponent<UIMainMenu>();
            ui.TextCoins = Label(canvas, "TextCoins");
            ui.TextGems = Label(canvas, "TextGems");
            ui.TextLevel = Label(canvas, "TextLevel");
            ui.MainMenu = Panel(canvas, "MainMenuPanel");
            ui.GooglePlayServices = Panel(canvas, "GooglePlayServicesPanel");
            ui.Credits = Panel(canvas, "CreditsPanel");
            ui.Shop = Panel(canvas, "ShopPanel");
            ui.Options = Panel(canvas, "OptionsPanel");
            Buttons(ui.MainMenu, "UIMainMenu", "Play", "EarnGem", "OpenCredits", "OpenOptions", "OpenShop", "OpenGooglePlayServices", "QuitGame");
            Buttons(ui.GooglePlayServices, "UIMainMenu", "ShowLeaderboards", "ShowTrophies", "Logout");
            // Reaches returns the object, and the shop's two tab buttons are handed to the UI
            // script as their Button components.
            ui.ButtonCharacters = Reaches(Child(ui.Shop, "ButtonCharacters", Vector3.zero), "UIMainMenu", "ShowUnlockCharacters").GetComponent<Button>();
            ui.ButtonSkills = Reaches(Child(ui.Shop, "ButtonSkills", Vector3.zero), "UIMainMenu", "ShowUnlockSkills").GetComponent<Button>();
            ui.PanelCharacters = Panel(ui.Shop, "PanelCharacters");
            Buttons(ui.PanelCharacters, "UIMainMenu", "NextCharacter", "PreviousCharacter");
            ui.PanelSkills = Panel(ui.Shop, "PanelSkills");
            ui.CurrentCharacterText = Label(ui.PanelCharacters, "CurrentCharacterText");
            Clickable(ui.PanelCharacters, "BuyOrSelectCharacter", typeof(BuyOrSelectCharacter));
            Clickable(ui.PanelSkills, "BuySkillExtraEnergy", typeof(BuySkillExtraEnergy));
            Clickable(ui.PanelSkills, "BuySkillMoreCoinsInTreasures", typeof(BuySkillMoreCoinsInTreasures));
            Clickable(ui.PanelSkills, "BuySkillIncreaseGemProbability", typeof(BuySkillIncreaseGemProbability));
            foreach (Type skill in new[] { typeof(UpdateSkillExtraEnergy), typeof(UpdateSkillCoins), typeof(UpdateSkillGemProbability) })
            {
                GameObject levels = Child(ui.PanelSkills, skill.Name, Vector3.zero);
                levels.AddComponent(skill);
                // Each of the three skill objects gets five Level images.
                for (int i = 0; i < 5; i++) Child(levels, "Level" + i, Vector3.zero).AddComponent<Image>();
            }
            GameObject avatars = new GameObject("CharactersRTNode");
            // The avatar node is a separate root, not under the canvas, with one empty child per
            // character name.
            foreach (string name in UnlockCharactersManager.CharacterNames) Child(avatars, name, Vector3.zero);
        }

        static void LoadingScene()
        {
            new GameObject("LoadingScene").AddComponent<LoadingSceneBehaviour>();
            GameObject percentage = new GameObject("Percentage");
            percentage.AddComponent<Text>();
            percentage.AddComponent<ShowPercentageLoad>();
        }

        /// <summary>InitLevel comes first, so that the blocks exist before the others start.</summary>
        static void Game()
        {
            new GameObject("InitLevel").AddComponent<InitLevel>();

            GameObject player = new GameObject("PlayerCharacter") { tag = "Character" };
            player.transform.rotation = Quaternion.Euler(0, 90, 0);
            player.AddComponent<CharacterMovement>();
            player.AddComponent<CharacterLog>();
            player.AddComponent<Rigidbody>();
            CapsuleCollider body = player.AddComponent<CapsuleCollider>();
            // Centre 0.9 and height 1.8 make the capsule span y 0..1.8 from the player's origin,
            // under the 3-high cell. Radius 0.25 makes it 0.5 wide.
            body.center = new Vector3(0, 0.9f, 0);
            body.height = 1.8f;
            body.radius = 0.25f;
            player.AddComponent<Animator>();
            foreach (string name in UnlockCharactersManager.CharacterNames)
                Child(player, name, Vector3.zero).AddComponent<Animator>().avatar = new Avatar { name = name };
            Child(player, "mixamorig:LeftHand", new Vector3(0, 1, 0.2f));

            // The MainCamera tag is what Camera.main looks for, so scripts that read Camera.main
            // get this camera.
            GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            CameraSideFollow follow = camera.AddComponent<CameraSideFollow>();
            follow.ObjectToFollow = player;
            follow.ExtraTranslate = new Vector3(0, 1.5f, -10);
            follow.MaxSpeed = 1;

            GameObject hud = new GameObject("UIGameScene");
            UIGameScene ui = hud.AddComponent<UIGameScene>();
            ui.HeartsPanel = Child(hud, "HeartsPanel", Vector3.zero);
            for (int i = 0; i < 10; i++) Child(ui.HeartsPanel, "Heart" + i, Vector3.zero).AddComponent<Image>();
            ui.CointText = Label(hud, "CointText");
        }

        static void PostLevel()
        {
            GameObject canvas = new GameObject("PostGameUI");
            PostGameUI ui = canvas.AddComponent<PostGameUI>();
            ui.TextLevelOutCome = Label(canvas, "TextLevelOutCome");
            ui.TextGatheredCoins = Label(canvas, "TextGatheredCoins");
            ui.TextGatheredGems = Label(canvas, "TextGatheredGems");
            // These buttons are Text objects that gain a Button through Reaches, with the caption
            // set here. Click refuses the method once the script makes the button
            // non-interactable.
            ui.ButtonNext = Reaches(Label(canvas, "ButtonNext", "NEXT").gameObject, "PostGameUI", "Play");
            ui.ButtonRetryAd = Reaches(Label(canvas, "ButtonRetryAd", "RETRY (AD)").gameObject, "PostGameUI", "RetryAd");
            ui.ButtonRetryGem = Reaches(Label(canvas, "ButtonRetryGem", "RETRY").gameObject, "PostGameUI", "RetryGems");
            ui.ButtonDoRetry = Reaches(Label(canvas, "ButtonDoRetry", "RETRY NOW").gameObject, "PostGameUI", "ReplayLevel");
        }
    }
}
