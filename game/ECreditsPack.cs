// The credit packs the store offers.
public enum ECreditsPack
{
	SMALL_PACK,
	LARGE_PACK,
	MEGA_PACK,
	FREE_PACK,
}
