using System;
using UnityEngine;

/// <summary>
/// Tells which device configuration is active, from the device's model name: the Nabi children's
/// tablets ("NABI2-NV7A", …) and Fire TV boxes (models "AFTB", "AFTM", …, reported as
/// "Amazon AFTB").
/// </summary>
public class ConfigurationManager
{
	private static ConfigurationManager instance;

	public static ConfigurationManager Instance
	{
		get
		{
			if (instance == null)
				instance = new ConfigurationManager();
			return instance;
		}
	}

	public virtual bool ActiveIsNabi
	{
		get { return DeviceModel().Contains("NABI"); }
	}

	public virtual bool ActiveIsFireTV
	{
		get
		{
			foreach (string word in DeviceModel().Split(' ', '-', '_'))
			{
				if (word.StartsWith("AFT", StringComparison.Ordinal))
					return true;
			}
			return false;
		}
	}

	private static string DeviceModel()
	{
		return (SystemInfo.deviceModel ?? string.Empty).ToUpperInvariant();
	}
}
