/*
 * On the game over screen's replay button (shown after a defeat): plays the same mission again.
 */
using UnityEngine;

public class ReplayLevel : MonoBehaviour
{
	void Clicked()
	{
		CoreGame.Instance.LevelManager.ReloadLevel();
	}
}
