/// <summary>
/// The game's sound effects; SoundManager.Clips holds one clip for each, at its value.
/// </summary>
public enum ESoundEffect
{
	NONE,
	MISSILE_EXPLODE,
	BASE_EXPLODE,
	BASE_LAUNCH,
	BUILD_BASE,
	REPAIR_BASE,
	COOLDOWN_FINISHED,
	BOOST,
	SPLIT_MISSILE,
	TELEPORT_START,
	TELEPORT_END,
	NUKE_EXPLODE,
	PICKUP_GOODIES,
	WARNING,
	MISSION_SUCCESS,
}
