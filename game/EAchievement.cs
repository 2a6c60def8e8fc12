// The achievements SocialConduit reports.
public enum EAchievement
{
	CLICKED_PLAY,
	BOOSTED,
	TELEPORTED,
	FAST_FORWARDED,
}
