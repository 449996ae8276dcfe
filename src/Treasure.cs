using UnityEngine;

/// <summary>
/// Chest that plays its open animation once and pays out coins and a possible gem two seconds
/// later.
/// </summary>
public class Treasure : MonoBehaviour {
	public int Coins = 0;
	public bool Opened = false;
	
	// Use this for initialization
	void Start () {
		Opened = false;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public bool Open()
	{
		if (!Opened)
		{
			GetComponent<Animator>().SetTrigger("Open");
			Opened = true;
	        // The payout waits for the animation; if the object is destroyed first, it never
	        // happens.
	        Invoke("DestroyCoins", 2f);
			return true;
		}
		else return false;
	}

	public void DestroyCoins()
	{
		transform.FindChild ("coins").GetComponent<Renderer> ().enabled = false;
		GetCoins ();
		GetGems ();
	}

	void GetCoins(){
		int baseNumCoins = 50;
		
		// Levels multiplier
		float multiplLevel = 1 * (Mathf.Log10 (GameManager.CurrentLevel + 1));
		float coins = baseNumCoins * multiplLevel;

		// Coin multiplier
		float multiplCoins = 1 + GameManager.ThePlayerProfile.AbilityCoins / 5f;
		// Each coin ability point adds 20 percent, e.g. 5 points doubles the amount.
		coins *= multiplCoins;

		// Gets amount of coins randomly within 75%-125% range
		float low = 0.75f * coins;
		float high = 1.25f * coins;
		// Example: level 9, no ability, 50 coins, drawn from 37.5..62.5 and rounded down.
		float other = Random.Range(low, high);

		// Gets the coins
		GameManager.GatheredCoins += Mathf.FloorToInt(other);

		// Gladiator gets the coins twice
		if (GameManager.ThePlayerProfile.SelectedCharacter.Equals ("Gladiator")) {
			// Gladiator gets the same roll added a second time, not a new roll.
			GameManager.GatheredCoins += Mathf.FloorToInt(other);
		}
		
		// Reports the achievement as complete on every chest opened; the result is ignored.
		Social.ReportProgress ("ACHIEVEMENT_ID_COINS", 100d, (bool sProgress) => { });
	}

	void GetGems(){
		float baseGemChance = 0.05f;

		// Gem chance bonus
		baseGemChance += 0.05f * GameManager.ThePlayerProfile.AbilitySpawnGem;

		// Elf multiplier
		if (GameManager.ThePlayerProfile.SelectedCharacter.Equals ("Elf")) {
			baseGemChance *= 2;
		}

		// Chance to gain a gem
		float randomGemNumber = Random.value;
		if (randomGemNumber < baseGemChance) { 
			GameManager.GatheredGems++;
			Social.ReportProgress ("ACHIEVEMENT_ID_GEM", 100d, (bool sProgress) => { });
		}
		
	}


}
