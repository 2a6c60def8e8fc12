// A mission is NONE until StartMission makes it ACTIVE, then ends SUCCESS or FAILED.
public enum EMissionStatus
{
	NONE,
	ACTIVE,
	SUCCESS,
	FAILED,
}
