/*
 * Picks the startup path. A level already chosen for single play loads the "Game" scene at once.
 * Otherwise, the Windows player may take a level file path as its first command-line argument.
 */
using System;
using PlatformFramework.Core;
using UnityEngine;

public class MainMenu :  MonoBehaviour
{
	void Start ()
	{
        if (GameManager.SinglePlay)
        {
            LoadManager.LoadLevel("Game");
        }
        else
        {
            try
            {
                if (Application.platform == RuntimePlatform.WindowsPlayer)
                {
                    string[] args = Environment.GetCommandLineArgs();
                    // args[0] is the program itself, so a level file needs at least two entries.
                    if (args.Length >= 2)
                    {
                        string LevelPath = args[1];
                        // SinglePlay is set before the file is read. If ReadAllText throws, the
                        // exception is swallowed with SinglePlay left true, LevelToLoad unchanged
                        // and no scene load.
                        GameManager.SinglePlay = true;
                        GameManager.LevelToLoad = System.IO.File.ReadAllText(LevelPath);
                        LoadManager.LoadLevel("Game");
                    }
                }
            }
            catch (Exception)
            {
                
            }
        }
    }
}
