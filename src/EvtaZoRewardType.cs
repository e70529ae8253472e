/// <summary>
/// Holds a fixed set of lowercase, underscore-separated string keys that name reward kinds, plus a
/// "none" value; because they are const fields, callers compile the values in, so changing one
/// requires rebuilding those callers.
/// </summary>
public sealed class EvtaZoRewardType
{
	public const string None = "none";
	public const string LikeFacebook = "like_facebook";
	public const string RateGame = "rate_game";
	public const string FollowTwitter = "follow_twitter";
	public const string CreateAccount = "create_account";
	public const string Tapjoy = "tapjoy";
	public const string FacebookInvite = "facebook_invite";
	public const string Kiip = "kiip";
	public const string CheckOutGames = "check_out_games";
	public const string InstantBattle = "instant_battle";
	public const string FreeScratchCard = "free_scratch_card";
}
