// Stand-in for the Flurry Android plug-in's FlurryAndroidManager: the events through which the
// plug-in reports whether an ad space has an ad. FlurryAndroid raises them.
using System;

public static class FlurryAndroidManager
{
	public static event Action<string> adAvailableForSpaceEvent;
	public static event Action<string> adNotAvailableForSpaceEvent;

	internal static void RaiseAdAvailable(string adSpace)
	{
		if (adAvailableForSpaceEvent != null)
			adAvailableForSpaceEvent(adSpace);
	}

	internal static void RaiseAdNotAvailable(string adSpace)
	{
		if (adNotAvailableForSpaceEvent != null)
			adNotAvailableForSpaceEvent(adSpace);
	}
}
