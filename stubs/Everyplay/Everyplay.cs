// Stand-in for the Everyplay gameplay-video plug-in: by default the device does not support it, so
// nothing records (IsSupported and IsRecording are false) and there is no recording or Everyplay
// page to show. Only a test can make it supported, by setting testSupported; then StartRecording
// and StopRecording turn IsRecording on and off (nothing is captured).
public static class Everyplay
{
	/// <summary>
	/// Host side: only tests set this. When true, IsSupported is true and recording can be started.
	/// </summary>
	public static bool testSupported;

	static bool isRecording;

	public static bool IsSupported()
	{
		return testSupported;
	}

	public static bool IsRecording()
	{
		return testSupported && isRecording;
	}

	public static void StartRecording()
	{
		if (testSupported)
			isRecording = true;
	}

	public static void StopRecording()
	{
		isRecording = false;
	}

	public static void PlayLastRecording()
	{
	}

	public static void ShowWithPath(string path)
	{
	}

	public static void SetMetadata(string key, object val)
	{
	}
}
