/*
 * Drives the main menu scene. Awake shows the main panel and signs in to Google Play Games again
 * when an earlier sign-in was remembered. It also starts ads, loads or creates the encrypted
 * player profile and caches the level list before refreshing the coin, gem and level texts. Panels
 * are switched through OpenPanel over the AllObjects set built in Awake. The shop keeps
 * UnlockCharactersManager.SelectedCharacter in step with the character model shown. EarnGem sets a
 * rewarded-ad gem request, and Update serves it once an ad is ready.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

/// <summary>
/// Performs all functionality for main menu.
/// </summary>
public class UIMainMenu : MonoBehaviour
{
    public Text TextCoins;

    public Text TextGems;

    public Text TextLevel;

    //panel of the shop of characters
    public Text CurrentCharacterText;

    public GameObject MainMenu;

    public GameObject GooglePlayServices;

    public GameObject Credits;

    public GameObject Shop;

    public GameObject Options;

    public Button ButtonCharacters;

    public Button ButtonSkills;

    public GameObject PanelCharacters;

    public GameObject PanelSkills;

    /// <summary>
    /// Pending request for a rewarded ad; it persists across frames until Update can show an ad,
    /// and the ad's result callback clears it.
    /// </summary>
    private bool WantsToShowAd = false;

    /// <summary>
    /// Static so that the level assets loaded once by LoadAllLevels survive scene changes and serve
    /// SetRandomLevel from other screens.
    /// </summary>
    public static Object[] AllLevels = null;

    // Use this for initialization
    void Awake ()
    {
        // Must be built before OpenMainMenu, since OpenPanel hides every entry in this array; it
        // replaces any value assigned in the Inspector.
        AllObjects = new GameObject[]{this.MainMenu, GooglePlayServices, Credits, Shop, Options};
        OpenMainMenu ();

        // The stored flag is 1 only after a successful sign-in from OpenGooglePlayServices and 0
        // after Logout, so sign-in is only retried for players who opted in; the outcome is
        // ignored.
        if (PlayerPrefs.HasKey ("GooglePlayGames")
            && PlayerPrefs.GetInt ("GooglePlayGames") == 1) {
            // enables debug logging.
            PlayGamesPlatform.DebugLogEnabled = true;

            PlayGamesPlatform.Activate ();

            Social.localUser.Authenticate ((bool success) => {
            });
        }

        this.InitAds ();

        //Init or read the player profile from PlayerPref
        DESEncryption crypto = new DESEncryption ();

        // A first run creates a default profile and saves it at once, so later launches take the
        // decrypt path.
        if (!PlayerPrefs.HasKey ("LocalProfile")) {
            //If there is no profile init another one
            GameManager.ThePlayerProfile = new PlayerProfile ();
            GameManager.SaveProfile ();
        }else {
            string encryptedProfile = PlayerPrefs.GetString ("LocalProfile");
            string decryptedJsonFile;
            // The profile is stored as encrypted JSON; if decryption fails, only an error is
            // logged and GameManager.ThePlayerProfile is not assigned here.
            if(crypto.TryDecrypt(encryptedProfile, "YOUR_PROFILE_ENCRYPTION_KEY", out decryptedJsonFile)){
                GameManager.ThePlayerProfile = JsonUtility.FromJson<PlayerProfile> (decryptedJsonFile);
            }else{
                Debug.LogError("Error loading stored profile");
            }
        }
        
        //Load all the levels
        LoadAllLevels ();

        //Update the amount of Coins and Rubies
        this.UpdateInfo ();
    }

    public void UpdateInfo ()
    {
        TextCoins.text = GameManager.ThePlayerProfile.Coins.ToString ();
        TextGems.text = GameManager.ThePlayerProfile.Gems.ToString ();
        TextLevel.text = GameManager.ThePlayerProfile.CurrentLevel.ToString ();
    }

    /// <summary>
    /// Resources.LoadAll runs only while AllLevels is null; later calls keep the cached array.
    /// </summary>
    public static void LoadAllLevels ()
    {
        //Load the all levels if they are not been loaded
        UIMainMenu.AllLevels = (UIMainMenu.AllLevels != null) ? UIMainMenu.AllLevels : Resources.LoadAll ("OfflineLevels/");
    }

    /// <summary>
    /// Sets a random level to load.
    /// </summary>
    public static void SetRandomLevel ()
    {
        // The integer overload excludes the upper bound, so with 5 levels the index is 0 to 4.
        int index = UnityEngine.Random.Range (0, UIMainMenu.AllLevels.Length);
        GameManager.LevelToLoad = AllLevels [index].ToString ();
    }

    public void Play ()
    {
        //Set a random level to play
        LoadManager.Destroy = false;
        GameManager.SinglePlay = true;
        GameManager.Reset ();
        SetRandomLevel ();
        LoadManager.LoadLevel ("Game");
    }

    public void QuitGame ()
    {
        Application.Quit ();
    }

    public void EarnGem ()
    {
        this.WantsToShowAd = true;
    }

    public void Update ()
    {
        if (Input.GetKeyDown (KeyCode.Space)) {
            GameManager.ThePlayerProfile.Coins += 55499;
            this.UpdateInfo ();
            Debug.Log ("Coins credited");
        }

        // Checked every frame so that a request made before an ad is ready is served later; the
        // flag is cleared whatever the result, but only a finished ad grants one gem and saves the
        // profile.
        if (this.WantsToShowAd) {
            if (Advertisement.IsReady ()) {
                Advertisement.Show("rewardedVideo", new ShowOptions() {
                    resultCallback = result => {
                        if(result == ShowResult.Finished) {
                            GameManager.ThePlayerProfile.Gems++;
                            GameManager.SaveProfile ();
                            this.UpdateInfo ();
                        }
                        this.WantsToShowAd = false;
                    }
                });
            }
        }
    }
    
    void InitAds ()
    {
        if (Advertisement.isSupported) { // If the platform is Supported
            // The false argument leaves test mode off; initialization is skipped on platforms
            // Unity Ads does not support.
            Advertisement.Initialize ("UNITY_ADS_GAME_ID", false); // Initialize Unity Ads with your iOS or Android GameID
        }
    }

    public void OpenMainMenu ()
    {
        OpenPanel (this.MainMenu);
    }

    public void OpenCredits ()
    {
        OpenPanel (Credits);
    }

    public void OpenShop ()
    {
        OpenPanel (Shop);
        // The order matters: the characters tab is shown, the preview index is synced from the
        // profile's chosen character, and then the matching model is displayed.
        ShowUnlockCharacters ();
        UnlockCharactersManager.SelectCurrent ();
        UpdateCurrentCharacter ();
    }

    public void OpenGooglePlayServices ()
    {
        // enables debug logging.
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate ();

        // Sign-in is remembered and the services panel opened only on success; on failure the
        // current panel stays.
        Social.localUser.Authenticate ((bool success) => {
            if (success) {
                PlayerPrefs.SetInt ("GooglePlayGames", 1);
                PlayerPrefs.Save ();
                OpenPanel (GooglePlayServices);
            }
        });
    }

    public void ShowLeaderboards ()
    {
        Social.ShowLeaderboardUI ();
    }

    public void ShowTrophies ()
    {
        Social.ShowAchievementsUI ();
    }

    public void Logout ()
    {
        // Clearing the flag stops Awake from signing in automatically on the next launch.
        PlayGamesPlatform.Instance.SignOut ();
        PlayerPrefs.SetInt ("GooglePlayGames", 0);
        PlayerPrefs.Save ();
        OpenMainMenu ();
    }

    public void OpenOptions ()
    {
        OpenPanel (Options);
    }

    /// <summary>
    /// Filled in Awake with the five top-level panels, which OpenPanel hides before showing one.
    /// </summary>
    public GameObject[] AllObjects;

    void OpenPanel (GameObject panel)
    {
        // Hiding every panel first leaves only the requested one visible; for example, OpenCredits
        // hides the main menu, services, shop and options panels.
        foreach (GameObject go in AllObjects) {
            go.SetActive (false);
        }
        
        panel.SetActive (true);
    }

    public void ShowUnlockCharacters ()
    {
        this.PanelCharacters.SetActive (true);
        this.PanelSkills.SetActive (false);
        // The button of the visible tab is disabled so that only the other tab can be chosen.
        this.ButtonCharacters.interactable = false;
        this.ButtonSkills.interactable = true;
    }

    public void ShowUnlockSkills ()
    {
        this.PanelCharacters.SetActive (false);
        this.PanelSkills.SetActive (true);
        this.ButtonCharacters.interactable = true;
        this.ButtonSkills.interactable = false;
    }

    public void NextCharacter ()
    {
        UnlockCharactersManager.SelectedCharacter++;
        // Wraps around: with the four names, index 3 steps to 0.
        if (UnlockCharactersManager.SelectedCharacter >= UnlockCharactersManager.CharacterNames.Length) {
            UnlockCharactersManager.SelectedCharacter = 0;
        }
        this.UpdateCurrentCharacter ();
    }

    public void PreviousCharacter ()
    {
        UnlockCharactersManager.SelectedCharacter--;
        // Wraps backward: index 0 steps to the last name, which is index 3 with four names.
        if (UnlockCharactersManager.SelectedCharacter < 0) {
            UnlockCharactersManager.SelectedCharacter = UnlockCharactersManager.CharacterNames.Length - 1;
        }
        this.UpdateCurrentCharacter ();
    }

    private void UpdateCurrentCharacter ()
    {
        this.CurrentCharacterText.text = BuyOrSelectCharacter.GetNameOfSelected ();
        // GameObject.Find returns only active objects, so the character root must be active when
        // this runs.
        GameObject charactersRoot = GameObject.Find ("CharactersRTNode");
        // Passing true includes inactive children, which is needed because all models but one are
        // hidden; the parent test skips the root itself and deeper descendants, so only direct
        // child models are toggled.
        foreach (Transform tr in charactersRoot.GetComponentsInChildren<Transform>(true)) {
            if (tr.parent != charactersRoot.transform) {
                continue;
            }
            // Only the child whose name equals the selected character's name is shown and all
            // others are hidden, so child names must match the character names exactly.
            if (tr.name.Equals (BuyOrSelectCharacter.GetNameOfSelected ())) {
                tr.gameObject.SetActive (true);
            } else {
                tr.gameObject.SetActive (false);
            }
        }
    }
}
