/*
 * Keeps the level score: points for each scoring event during play, shown with a brief scale
 * punch, and end bonuses for interceptions and surviving bases in the final score.
 */
using UnityEngine;

public class ScoreBoard : MonoBehaviour
{
	public SpriteText ScoreText;
	public int DeployedUnitPoints = 100;
	public int KilledBasePoints = 500;
	public int KilledBarrierPoints = 250;
	public int KillPoints = 50;
	public int SurvivingBasePoints = 1000;
	public float ScoringPunch = 0.25f;
	public float ScoringPunchTime = 0.5f;
	
	private int score = 0;
	private PunchScale punch;
	
	void Start()
	{
		ScoreText.Text = score.ToString();
	}
	
	public void ScorePoints(EScoringEvent scoringEvent)
	{
		switch (scoringEvent)
		{
		case EScoringEvent.DEPLOYED_UNIT:
			score += DeployedUnitPoints;
			break;
		case EScoringEvent.KILLED_BASE:
			score += KilledBasePoints;
			break;
		case EScoringEvent.KILLED_BARRIER:
			score += KilledBarrierPoints;
			break;
		}
		ScoreText.Text = score.ToString();
		
		// Only one punch runs at a time, as on the life bar.
		if (punch == null)
		{
			punch = PunchScale.Do(ScoreText.gameObject, new Vector3(ScoringPunch, ScoringPunch, ScoringPunch), ScoringPunchTime, 0.0f, null, FinishAnim);
		}
	}
	
	private void FinishAnim(EZAnimation anim)
	{
		ScoreText.gameObject.transform.localScale = new Vector3(1, 1, 1);
		punch = null;
	}
	
	/// <summary>
	/// The points scored plus the bonuses for the player team's kills and bases still standing.
	/// </summary>
	public int CalculateFinalScore()
	{
		Team player = GameManager.instance.PlayerTeam;
		return score + player.KillCount * KillPoints + player.ActiveBaseCount * SurvivingBasePoints;
	}
}
