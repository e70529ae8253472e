/// <summary>
/// The narrator's one-time hints. The intro tutorial and the highlight hints follow the weapon
/// family hints; new members go at the end because the played hints are saved.
/// </summary>
public enum NarratorMessageID
{
	IntroAimWeapon,
	IntroGuns,
	IntroPlates,
	IntroGrenade,
	IntroExactoKnife,
	IntroSilverBlade,
	IntroFPSWeapon,
	IntroSlashWeapon,
	IntroMeleeWeapon,
	IntroTapAndHold,
	IntroTapToCreate,
	IntroWelcome,
	IntroHitBoss,
	IntroOpenMenu,
	IntroWeaponCustomization,
	IntroNewBoss,
	IntroScratchCard
}
