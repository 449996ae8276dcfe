using System;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

/// <summary>
/// Class for load the level by one line of porgram and set the value is destroy also
/// </summary>
public class LoadManager 
{
    public static bool Destroy = true;
    /// <summary>
    /// Set by LoadLevel before the loading scene opens; LoadNextLevel reads it once that scene
    /// starts.
    /// </summary>
    private static string NextLevel;
    private static readonly string LoadSceneName = "LoadingScene";

    public static AsyncOperation Operation { get; private set; }

    /// <summary>
    /// Load the level with tge set name
    /// </summary>
    /// <param name="nextLevel"></param>
    public static void LoadLevel(string nextLevel)
    {
        NextLevel = nextLevel;
        SceneManager.LoadScene(LoadSceneName);
    }
    public static void ReloadLevel()
    {
        LoadLevel(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Null until this runs, so readers of Operation must not run before the loading scene starts.
    /// </summary>
    public static void LoadNextLevel()
    {
        Operation = SceneManager.LoadSceneAsync(NextLevel);
    }
}
