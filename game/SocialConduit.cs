using UnityEngine;

/// <summary>
/// Signs the player in to the platform's achievements and reports progress towards them.
/// </summary>
public class SocialConduit : MonoBehaviour
{
	void Start()
	{
		Social.localUser.Authenticate(Authenticated);
	}

	void Authenticated(bool success)
	{
		Debug.Log("social sign in: " + success);
	}

	// progress is a percentage, 100 for done
	public static void ReportAchievement(EAchievement achievement, float progress)
	{
		if (Social.localUser.authenticated)
		{
			Social.ReportProgress(achievement.ToString(), progress, Reported);
		}
	}

	static void Reported(bool success)
	{
		if (!success)
		{
			Debug.Log("achievement not reported");
		}
	}
}
