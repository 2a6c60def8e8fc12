/*
 * Runs in the loading scene: it resumes normal time, shows the level name only in debug builds,
 * and hands over to the level manager to finish the load.
 */
using UnityEngine;
using System.Collections;

public class LoadingLevel : MonoBehaviour {
	public GUIText loadingText;

	void Awake() {
		CoreGame.Instance.DisableScreenAutoRotation();
	}

	// Use this for initialization
	void Start () {
		iTweenPath.paths.Clear();
		if(GameManager.instance != null) {
			GameManager.instance.TimeStuff.ResumeGame();
		}
		else {
			Time.timeScale = 1;
		}
		if(loadingText != null) {
			if(Debug.isDebugBuild) {
				if(CoreGame.Instance.LevelManager.ReturnFromComplete) {
					loadingText.text = "mainmenu";
				}
				else {
					loadingText.text = CoreGame.Instance.LevelManager.CurrentLevelNamePretty;
				}
			}
			else {
				loadingText.gameObject.SetActiveRecursively(false);
			}
		}
	}
	
	private IEnumerator WaitThenLoad() {
		yield return new WaitForEndOfFrame();

		CoreGame.Instance.LevelManager.FinishLoadingLevel();
	}

	// Update is called once per frame
	void Update () {
		// A coroutine starts every frame, and each one waits for the end of the frame before
		// calling FinishLoadingLevel.
		StartCoroutine(WaitThenLoad());	
	}
}
