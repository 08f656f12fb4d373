/// <summary>
/// The build's device configuration: which special build (Nabi, Fire TV) is active. RezPicker asks
/// it at start-up. Both are off in a plain build; the build (or a test) sets them.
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

	public bool ActiveIsNabi { get; set; }

	public bool ActiveIsFireTV { get; set; }
}
