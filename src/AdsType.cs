/// <summary>
/// Names six kinds of ad or announcement as enum values.
/// </summary>
public enum AdsType
{
	StartUpAds,
	StartUpAnnouncement,
	StartUpUpdateAnnouncement,
	BossDeath,
	FreeCoinAds,
	MoreGamesAds
}
