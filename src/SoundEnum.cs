/// <summary>
/// The interface sounds that SoundManager plays by name; each clip loads from Resources
/// "Sounds/" plus the member name.
/// </summary>
public enum SoundEnum
{
	soundButtonClick,
	soundFail,
	soundGetItem,
	soundNotificationLoud,
	soundPunch1,
	soundPunch2,
	soundPurchase
}
