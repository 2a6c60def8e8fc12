// The screen layouts; a Layout object's LayoutID is the value of the layout it holds.
public enum LayoutNames
{
	PORTRAIT,
	LANDSCAPE_RIGHT,
}
