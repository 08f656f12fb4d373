// Stand-in for the Unity engine's Screen and SystemInfo, plus the reset of the stand-in's settable device and scene settings (outside code, not rebuilt).
namespace UnityEngine
{
	/// <summary>The display, as a landscape phone unless the host or a test sets it.</summary>
	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static float dpi { get; set; } = 320f;
	}

	public static class SystemInfo
	{
		/// <summary>The device model string; settable by the host or a test.</summary>
		public static string deviceModel { get; set; } = "Generic Android Phone";
	}

	/// <summary>Puts the settable device and scene settings of these stand-ins back to their defaults (for Engine.Reset).</summary>
	internal static class StandInSettings
	{
		internal static void Reset()
		{
			Screen.width = 1280; Screen.height = 720; Screen.dpi = 320f;
			SystemInfo.deviceModel = "Generic Android Phone";
			AndroidJavaObject.screenLayoutSize = 2;
			AndroidJavaObject.activityAnswers["isInNabiMode"] = false;
			AndroidJavaObject.activityAnswers["isWhisperSyncComplete"] = true;
			Physics.gravity = new Vector3(0f, -9.81f, 0f);
			RenderSettings.ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
			RenderSettings.skybox = null;
		}
	}
}
