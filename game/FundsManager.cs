/*
 * A team's funds (scrap): bases are built, repaired and upgraded with them, and kills, pickups
 * and refunds add to them. While the game runs they also grow by IncomePerSecond, except while
 * paused (the phases pause them along with their own countdown). The local player's funds show
 * in the HUD.
 */
using UnityEngine;

public class FundsManager : MonoBehaviour
{
	public float StartingFunds = 500.0f;
	public float IncomePerSecond = 5.0f;
	
	private float funds;
	private bool paused = false;
	private SpriteText fundsText;
	
	public float Funds
	{
		get { return funds; }
	}
	
	void Awake()
	{
		funds = StartingFunds;
	}
	
	void StartGame()
	{
		if(GameManager.instance.PlayerTeam.fundsManager == this)
			fundsText = GameManager.instance.gui.Player1.FundsText;
		ShowFunds();
	}
	
	void Update()
	{
		if(!paused && GameManager.instance.GameStarted && !GameManager.instance.GameEnded)
			AddFunds(IncomePerSecond * Time.deltaTime);
	}
	
	/// <summary>
	/// Takes the amount only when all of it is there.
	/// </summary>
	public bool SpendFunds(float amount)
	{
		if(funds < amount)
			return false;
		
		funds -= amount;
		ShowFunds();
		return true;
	}
	
	public void AddFunds(float amount)
	{
		funds += amount;
		ShowFunds();
	}
	
	public void GiveFunds(float amount)
	{
		AddFunds(amount);
	}
	
	public void Pause()
	{
		paused = true;
	}
	
	public void Resume()
	{
		paused = false;
	}
	
	// The text changes only when the whole amount does, not with each frame's income.
	private int shown = -1;
	
	void ShowFunds()
	{
		if(fundsText != null && (int)funds != shown)
		{
			shown = (int)funds;
			fundsText.Text = shown.ToString();
		}
	}
}
