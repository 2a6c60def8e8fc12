/// <summary>
/// Depths (z) of the play layers. Missiles and barriers fly in the same plane as the paths drawn
/// for them (z 0), so their colliders meet.
/// </summary>
public static class GameLayers
{
	public const float MISSILE_DEPTH = 0.0f;
	public const float BARRIER_DEPTH = 0.0f;
}
