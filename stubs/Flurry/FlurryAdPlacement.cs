// Stand-in for the Flurry Android plug-in's FlurryAdPlacement: where an ad space shows its ad.
public enum FlurryAdPlacement
{
	FULLSCREEN
}
