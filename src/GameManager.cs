using UnityEngine;
using PlatformFramework.Core;

/// <summary>
/// Global state shared between scenes; static fields survive scene loads.
/// </summary>
public static class GameManager {
	
	/// <summary>
	/// Player Profile
	/// </summary>
	public static PlayerProfile ThePlayerProfile;
	
	/// <summary>
	/// The name of the level to load
	/// </summary>
	public static string LevelToLoad;
	
	/// <summary>
	/// If this it's a single play level or composition of levels (mission).
	/// </summary>
	public static bool SinglePlay = false;
	
	/// <summary>
	/// The level that was last loaded.
	/// </summary>
	public static PlatformFramework.Core.Level LoadedLevel;
	
	/// <summary>
	/// Indicates the current playerenergy.
	/// </summary>
	public static int PlayerEnergy = 0;
	
	/// <summary>
	/// The current maximum energy
	/// </summary>
	public static int MaxEnergy = 0;
	
	/// <summary>
	/// The current number of playerlives left.
	/// </summary>
	public static int PlayerLives = 0;
	
	/// <summary>
	/// Indicates how much coins were gathered in this playthrough.
	/// </summary>
	public static int GatheredCoins { get; set;}
	
	/// <summary>
	/// Indicates how much gems were gathered in this playthrough.
	/// </summary>
	public static int GatheredGems = 0;
	
	/// <summary>
	/// The time it took to complete the level.
	/// </summary>
	public static float LevelTime = 0.0f;
	
	/// <summary>
	/// The current level
	/// </summary>
	public static int CurrentLevel = 0;

	public static bool Success = false;

	public static WWW RequestLogin;
	public static string Username = string.Empty;
	public static string Password = string.Empty;
	public static string UserId = string.Empty;
	public static int LevelRate = 0;
	public static int HumanOrComputer = 0;

	/// <summary>
	/// Clears only the per-playthrough results; energy, lives and level time are left as they are.
	/// </summary>
	public static void Reset()
	{
		Success = false;
		GatheredCoins = 0;
		GatheredGems = 0;

	}

	//Saves the profile to Player Prefs.
	public static void SaveProfile()
	{
		// The profile is stored as DES-encrypted JSON under the "LocalProfile" key; reading it
		// back needs the same key string.
		DESEncryption des = new DESEncryption();
		string json = JsonUtility.ToJson (ThePlayerProfile);
		string encryptedJson = des.Encrypt(json, "YOUR_PROFILE_ENCRYPTION_KEY");
		
		PlayerPrefs.SetString("LocalProfile", encryptedJson);
		// Forces the write to disk now instead of waiting for application quit.
		PlayerPrefs.Save();		
	}
}
