using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Small shared helpers.
/// </summary>
public static class TFUtils
{
	public const string ErrorLogFileName = "ErrorLog.txt";

	/// <summary>
	/// Appends a line to the error log kept in the persistent data folder, so the steps reached
	/// before a failure can be read after it. Each line starts with the seconds since start-up.
	/// </summary>
	public static void ErrorLog(string message)
	{
		string path = Path.Combine(Application.persistentDataPath, ErrorLogFileName);
		File.AppendAllText(path, string.Format(System.Globalization.CultureInfo.InvariantCulture, "[{0:0.000}] {1}{2}", Time.realtimeSinceStartup, message, Environment.NewLine));
	}
}
