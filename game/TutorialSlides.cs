/*
 * Supplies Tutorial with the ordered slide sequence and the save-game key that marks it complete.
 */
using UnityEngine;

public class TutorialSlides : MonoBehaviour
{
    public TutorialScreen[] TutorialSlidePrefabs;
    public SaveGameData.ETutorial TutorialIndex = SaveGameData.ETutorial.NONE;

	// Use this for initialization
	void Start () {
        
	}

    void Update()
    {

    }
}
