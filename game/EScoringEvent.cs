/// <summary>
/// What the ScoreBoard gives points for.
/// </summary>
public enum EScoringEvent
{
	DEPLOYED_UNIT,
	KILLED_BASE,
	KILLED_BARRIER,
}
