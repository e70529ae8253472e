// Stand-in for the Fiksu app-marketing analytics plug-in: there is no Fiksu service here, so an
// uploaded event is not recorded or sent anywhere.
public static class Fiksu
{
	public static void UploadRegistrationEvent(string username)
	{
	}
}
