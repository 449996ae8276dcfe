/*
 * Logs lines to the Unity console and, in STRING or BOTH mode, also appends them to FullLog. In
 * FILE mode, Write only reaches Debug.Log.
 */
using UnityEngine;

public class GameplayLog
{
	public enum LogMode {FILE, STRING, BOTH};
	public static LogMode CurrentLogMode;
	public static string FileName = "data.txt";
	public static string FullLog = string.Empty;
	
	public static void Write(string text)
	{
		if (CurrentLogMode == LogMode.STRING || CurrentLogMode == LogMode.BOTH)
			FullLog += text + "\n";
		
		Debug.Log("[" + text + "]");
	}
	
	public static void Clear()
	{
		if (CurrentLogMode == LogMode.STRING || CurrentLogMode == LogMode.BOTH)
			FullLog = string.Empty;
	}
}
