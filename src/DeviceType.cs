/// <summary>
/// Names the two device platforms, iOS and android.
/// </summary>
public enum DeviceType
{
	iOS,
	android
}
