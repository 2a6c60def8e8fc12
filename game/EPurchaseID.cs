/*
 * What the player can own. The value is an index: UnitManager's unit names and GameManager.TapUsed
 * are indexed by it, NONE (0) is the basic missile anyone may launch, MISSILE_n is the n-th missile
 * type, and the specials above 9 are used up and bought again.
 */
public enum EPurchaseID
{
	NONE,
	MISSILE_2,
	MISSILE_3,
	MISSILE_4,
	MISSILE_5,
	MISSILE_6,
	MISSILE_7,
	MISSILE_8,
	MISSILE_9,
	MISSILE_10,
	SPECIAL_NUKE,
	SPECIAL_REPAIR,
	SPECIAL_RESET,
}
