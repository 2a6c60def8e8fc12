/*
 * Moves a highlight marker onto a given transform, and the longer overload also resizes it and
 * sets its caption. When Text is null, only the marker changes.
 */
using UnityEngine;

public class HighlightedTutorialScreen : TutorialScreen {

	public HighlightedPoint Highlighter;
	public SpriteText Text;

	public override void Start()
	{
		base.Start();
	}

	public void SetHighlight(Transform t)
	{
		Highlighter.transform.position = t.position;
	}

	public void SetHighlight(Transform highlightPos, Vector2 highlightSize, string message)
	{
		SetHighlight(highlightPos);
		Highlighter.Size = highlightSize;

		if(Text != null)
			Text.Text = message;
	}

}
