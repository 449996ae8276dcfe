/*
 * Runs the screen shown after a level ends. On success, Start credits the level's gathered coins
 * and gems to the saved profile. On failure, it offers a gem-paid or ad-rewarded retry. The
 * on-screen totals start at the old values, and Update counts those texts up one unit per interval
 * until they match the profile. RetryGems or a fully watched rewarded ad re-arms the same level
 * and reveals the retry button, whose handler ReplayLevel loads the game scene.
 */
using UnityEngine;
using GooglePlayGames.BasicApi;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using GooglePlayGames;

public class PostGameUI : MonoBehaviour {

    /// <summary>
    /// Seconds between count-up steps, so at most ten steps per second; 30 gathered coins take at
    /// least three seconds to finish counting.
    /// </summary>
    private const float COIN_UPDATE_INTERVAL = 0.1f;

    public Text TextLevelOutCome;

    public Text TextGatheredCoins;

    public Text TextGatheredGems;

    public GameObject ButtonNext;

    public GameObject ButtonRetryAd;

    public GameObject ButtonRetryGem;

    public GameObject ButtonDoRetry;

    /// <summary>
    /// Level-relative time of the last count-up step; starting at zero lets the first step happen
    /// once 0.1 seconds have passed.
    /// </summary>
    float timeForCoinUpdate = 0;

    // Use this for initialization
    void Start () {
        // The texts are filled before the success branch adds the rewards, so they show the old
        // totals and Update animates the gain.
        TextGatheredCoins.text = GameManager.ThePlayerProfile.Coins.ToString ();
        TextGatheredGems.text = GameManager.ThePlayerProfile.Gems.ToString ();

        if (GameManager.Success) {

            //Increment the number of coins and rubies
            GameManager.ThePlayerProfile.Gems += GameManager.GatheredGems;
            GameManager.ThePlayerProfile.Coins += GameManager.GatheredCoins;

            //Deactivate unused buttons
            ButtonRetryAd.SetActive (false);
            ButtonRetryGem.SetActive (false);
            ButtonDoRetry.SetActive (false);

            //Set the next level as the current one
            GameManager.ThePlayerProfile.CurrentLevel = GameManager.CurrentLevel + 1;
            // Saving right after the level advance keeps the new level whatever happens with the
            // score and progress reports below, whose callbacks ignore the outcome.
            GameManager.SaveProfile ();

            //Report the score to googleplay if logged
            Social.ReportScore (GameManager.ThePlayerProfile.Coins, GooglePlayGamesClass.leaderboard_collected_coins, success => {
            });

            //Report to googleplay that the level as ended (it could already reported this)
            Social.ReportProgress (GooglePlayGamesClass.achievement_way_to_go, 100.0f, (bool success) => {
            });

        } else {
            //Deactivate the next button
            ButtonNext.SetActive (false);

            // Without enough gems for the retry cost, only the ad retry stays offered; in both
            // cases the final retry button stays hidden until a retry is paid for.
            if (GameManager.ThePlayerProfile.Gems < GetRetryGems ()) {
                ButtonRetryGem.SetActive (false);
                ButtonDoRetry.SetActive (false);
            } else {
                // For example, a cost of 1 gives "1 Gem" and a cost of 3 gives "3 Gems" under the
                // RETRY line.
                ButtonRetryGem.GetComponent<Text>().text = "RETRY\n(" + GetRetryGems () + " Gem" + (GetRetryGems () > 1 ? "s" : "") + ")";
                ButtonDoRetry.SetActive (false);
            }
        }

        TextLevelOutCome.text = GameManager.Success ? "LEVEL COMPLETED!" : "YOU DIED";
    }

    int GetRetryGems(){
        // Integer division raises the cost every three levels: levels 0 to 2 cost 1 gem, 3 to 5
        // cost 2, and level 7 costs 3.
        return GameManager.CurrentLevel / 3 + 1;
    }

    // Update is called once per frame
    void Update () {
        if (Time.timeSinceLevelLoad - this.timeForCoinUpdate > COIN_UPDATE_INTERVAL) {
            //Update only every few second
            timeForCoinUpdate = Time.timeSinceLevelLoad;

            // The displayed text is the counter's own state, so it must always hold a plain
            // integer for int.Parse; only upward steps are ever taken.
            int currentCoins = int.Parse (this.TextGatheredCoins.text);
            if (currentCoins < GameManager.ThePlayerProfile.Coins) {
                currentCoins++;
                this.TextGatheredCoins.text = currentCoins.ToString ();
            }

            int currentGems = int.Parse (this.TextGatheredGems.text);
            if (currentGems < GameManager.ThePlayerProfile.Gems) {
                currentGems++;
                this.TextGatheredGems.text = currentGems.ToString ();
            }
        }
    }

    public void RetryGems(){
        GameManager.ThePlayerProfile.CurrentLevel = GameManager.CurrentLevel;
        GameManager.ThePlayerProfile.Gems -= GetRetryGems();
        GameManager.SaveProfile ();
        // Set directly because Update only counts upward and would never lower the displayed gems
        // after the payment.
        TextGatheredGems.text = GameManager.ThePlayerProfile.Gems.ToString ();

        ButtonRetryAd.SetActive(false);
        ButtonRetryGem.SetActive(false);
        ButtonDoRetry.SetActive(true);
    }

    public void RetryAd(){
        if (Advertisement.IsReady ()) {
            // Nothing happens when no ad is ready; only a fully watched ad re-arms the level, so a
            // skipped or failed ad leaves the buttons unchanged.
            Advertisement.Show("rewardedVideo", new ShowOptions() {
                resultCallback = result => {
                    if(result == ShowResult.Finished) {
                        GameManager.ThePlayerProfile.CurrentLevel = GameManager.CurrentLevel;
                        GameManager.SaveProfile ();

                        ButtonRetryAd.SetActive(false);
                        ButtonRetryGem.SetActive(false);
                        ButtonDoRetry.SetActive(true);
                    }
                }
            });
        }
    }

    public void ReplayLevel (){
        // Full progress is reported on every replay, including one started from Play; the callback
        // ignores the result.
        Social.ReportProgress (GooglePlayGamesClass.achievement_just_one_more_try, 100.0f, (bool success) => {
        });

        //Load the game scene
        LoadManager.LoadLevel("Game");
    }

    public void Play(){
        //Set a random level to play
        UIMainMenu.SetRandomLevel();
        // This runs after SetRandomLevel has picked from UIMainMenu.AllLevels, which the main menu
        // must already have loaded, and before ReplayLevel starts the game scene.
        GameManager.Reset();
        ReplayLevel();
    }

    public void Quit(){
        Application.Quit ();
    }

    public void MainMenu(){
        LoadManager.LoadLevel("MainMenu");
    }
}
