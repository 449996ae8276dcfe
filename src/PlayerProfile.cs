/// <summary>
/// Holds the player's saved progress as public fields, which GameManager.SaveProfile turns into
/// JSON with JsonUtility. The constructor starts at level 1 with "Explorer" unlocked and selected.
/// The AbilityStartWith and AbilityStartInDungeonN fields keep their default of 0.
/// </summary>
public class PlayerProfile
{
    public int Coins;
    public int CurrentLevel;
    public int Gems;
    public int AbilityCoins;
    public int AbilityMaxHealth;
    public int AbilitySpawnGem;
    public int AbilityStartWithJewel;
    public int AbilityStartWithTreasure;
    public int AbilityStartInDungeonN;
    public string UnlockedCharacters;
    public string SelectedCharacter;

    public PlayerProfile()
    {
        this.Coins = 0;
        this.CurrentLevel = 1;
        this.Gems = 0;
        this.AbilityCoins = 0;
        this.AbilityMaxHealth = 0;
        this.AbilitySpawnGem = 0;
        this.UnlockedCharacters = "Explorer";
        this.SelectedCharacter = "Explorer";
    }
}
