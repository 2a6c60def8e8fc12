// How a level is played: defending against waves, or one of the duel modes.
public enum EGameMode
{
	DEFENSE,
	SINGLE_PLAYER,
	GRAVITY_TENNIS,
}
