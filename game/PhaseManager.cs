/*
 * Spawns enemy phases on a timer and reports wave progress on the first player's HUD. StartGame
 * totals the units and groups the Waves array into numbered waves, each ending at a Notify phase
 * or the last phase. It then runs StartWaves (one pass) or StartSurvival (repeated passes), which
 * spawn each phase for ControlTeam and wait its Duration. The shared secondsRemaining counter is
 * decremented once a second by UpdateText. Notify phases and the opening countdown wait for it to
 * reach zero, so a wave announcement never comes before its countdown ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PhaseManager : MonoBehaviour
{
	public PhaseDurationPair[] Waves;
	public float StartTime;
	public bool Evolving = true;
	public bool SurvivalMode;
	public bool AlwaysWin = true;
	public int StartingWave = -1;
	public Team ControlTeam;
	/// <summary>
	/// Global index of the next phase; in survival it keeps growing across passes, and other
	/// methods map it back with a modulo on Waves.Length.
	/// </summary>
	private int current = 0;
	
	public float DurationDecayRate = 0.95f;
	public int CountGrowRate = 1;
	public float SpeedUpRate = 1.1f;
	
	public bool UseTimer = true;
	
	//UI properties
	private int unitCount;
	private bool finishedWaves;
	private int secondsRemaining = 0;
	
	private Player1HUD player1;
	private Player2HUD player2;
	
    private bool paused;
    private bool updatingText;
    
    private int currentWave;
    private int totalWaveCount;
    /// <summary>
    /// One entry per wave; entry k becomes the summed Duration from notify phase k up to the next
    /// notify, and the last entry is only a placeholder.
    /// </summary>
    private List<float> waveDurations = new List<float>();

    public int CurrentPhase
    {
    	get { return this.current; }
    }
    
    // Use this for initialization
    void Start () 
	{

	}
	
	void StartGame()
	{
		player1 = GameManager.instance.gui.Player1;
		player2 = GameManager.instance.gui.Player2;
		player1.WaveLabel.Text = string.Empty;
		if(!SurvivalMode)
		{
			player1.ProgressBar.gameObject.SetActiveRecursively(true);
			player1.ProgressBar.Value = 1.0f;
		}
		
		//find how many waves there are
		//a wave is considered to end when a WaveEvent notify is triggered
		float currentTime = 0.0f;
		unitCount = 0;
		for(int i = 0; i < Waves.Length; i++)
		{
			PhaseDurationPair pair = Waves[i];
			unitCount += pair.Wave.UnitCount();
			// Example with durations 10, 5 (notify), 8, 4 (notify, last): the first notify adds
			// 10, and the last phase overwrites it with 5+8=13 and adds 13, giving two waves with
			// durations 13 and 13.
			if(pair.Notify || i == Waves.Length - 1)
			{
				//last wave or notify, so record this wave
				if(totalWaveCount > 0)
				{
					//this is the duration of the one before
					waveDurations[totalWaveCount - 1] = currentTime;
				}
				
				totalWaveCount++;
				
				waveDurations.Add(currentTime);
				
				currentTime = pair.Duration;	
			}
			else
			{
				currentTime += pair.Duration;
			}
		}
			
		//send the unit count to the gameManager
		GameManager.instance.UnitCount = unitCount;
		
		//then start the game
		
		if(Waves.Length > 0)
		{
			if(SurvivalMode)
			{
				this.StartCoroutine("StartSurvival");
			}
			else
			{
				this.StartCoroutine("StartWaves");
			}
		}

		// StartCoroutine runs the chosen spawner up to its first yield, which sets
		// secondsRemaining before this countdown checks it.
		StartCoroutine(this.UpdateText());
	}
	
	void StopCountdown()
	{
		StopCoroutine("UpdateText");
		player1.CountdownText.Text = "--";
		updatingText = false;
	}
	
	public void GameEnding()
	{
		StopCountdown();
		player1.WaveLabel.Text = string.Empty;
		this.gameObject.SetActiveRecursively(false);
	}
	
	IEnumerator UpdateText()
	{
		updatingText = true;
		// With StartTime 5 the counter starts at 4 and shows 3, 2, 1, 0, -1, then stops; while
		// paused it keeps looping without counting down.
		while(this.gameObject.active && secondsRemaining >= 0)
		{
			yield return new WaitForSeconds(1);
			if(!paused)
			{
				secondsRemaining--;
				player1.CountdownText.Text = secondsRemaining.ToString();
			}
			else
			{
				player1.CountdownText.Text = "--";
			}
		}
		player1.CountdownText.Text = "--";
		updatingText = false;
	}
	
	public bool SurvivedWave(int count)
	{
		// Example with four phases and count 9: phase 1 of pass 2; the wave counts as survived
		// once that spawn has no units left.
		int phaseNum = count % Waves.Length;
		int waveNum = (count - phaseNum) / Waves.Length;
		if(phaseNum < Waves.Length && Waves[phaseNum].Wave.SpawnedUnitCount(waveNum) > 0)
		{
			return false;
		}
		return true;
	}
	
	private void NotifyNextWave()
	{
		// A negative counter means the countdown has ended; it is restarted only if it isn't
		// running and another wave follows.
		if(secondsRemaining < 0)
		{
			if(!updatingText && currentWave + 1 < totalWaveCount)
			{
				//so text didnt get shown at the start
				secondsRemaining = (int)(waveDurations[currentWave] - 1);
				StartCoroutine(UpdateText());
			}
		}
		else
		{
			//the transition isnt over, so reset the timer
			if(currentWave + 1 < totalWaveCount)
			{
				secondsRemaining = (int)(waveDurations[currentWave] - 1);
			}
		}
		//else, the transition is over, but the counter is about to end, so leave it alone
		
		//update wave count
		currentWave++;
		player1.WaveLabel.Text = currentWave.ToString() + " of " + totalWaveCount;
		// Example: wave 1 of 4 leaves the bar at 0.75.
		player1.ProgressBar.Value = 1.0f - ((float)currentWave / totalWaveCount);
		//send text message
		if(currentWave == totalWaveCount)
		{
			// A single-wave game shows no announcement at all.
			if(totalWaveCount > 1)
			{
				GameManager.instance.gui.MissionUpdate.TriggerText("FINAL", "WAVE");
			}
		}
		else
		{
			GameManager.instance.gui.MissionUpdate.TriggerText("WAVE", currentWave.ToString());
		}
	}
	
	IEnumerator StartWaves()
	{
		finishedWaves = false;
		current = 0;
		
		secondsRemaining = (int)StartTime - 1;
		if(StartingWave < 0)
		{
			//starting countdown		
			yield return new WaitForSeconds(StartTime);
			
			// The opening countdown is driven by UpdateText, so this frame loop is what holds the
			// first spawn until it reaches zero.
			while(secondsRemaining > 0)
			{
				yield return new WaitForEndOfFrame();
			}
		}
		
		//start spawning things
		foreach(PhaseDurationPair p in Waves)
		{
			// Phases below StartingWave are only dummy-spawned, with no wait, to catch up to the
			// skip point.
			if(current >= StartingWave)
			{
				p.Wave.Spawn(ControlTeam, current);
				
				if(p.Notify)
				{
					// Holds the announcement until the countdown reset by the previous notify has
					// run out.
					while(secondsRemaining > 0)
					{
						yield return new WaitForEndOfFrame();
					}
					
					NotifyNextWave();
				}
				
				current++;
				
				yield return new WaitForSeconds(p.Duration);
			}
			else
			{
				//tell all npcs that they should evolve
				p.Wave.DummySpawn(current);
				current++;
			}
		}
		

		// Update restarts StartWaves in survival mode while this is set, so this happens only
		// without a ControlTeam.
		if(ControlTeam == null)
		{
			finishedWaves = true;
		}
		else
		{
			finishedWaves = false;
		}
		
		player1.WaveLabel.Text = totalWaveCount + " of " + totalWaveCount;
		player1.ProgressBar.Value = 0.0f;
		player1.CountdownText.Text = "--";
	}
	
	IEnumerator StartSurvival()
	{
		if(UseTimer)
		{
			GameManager.instance.gui.ShowCounterBox();
		}
		
		finishedWaves = false;
		current = 0;
		
		//starting countdown
		secondsRemaining = (int)StartTime - 1;
		if(StartingWave < 0)
		{		
			yield return new WaitForSeconds(StartTime);
			
			while(secondsRemaining > 0)
			{
				yield return new WaitForEndOfFrame();
			}
		}
		
		//start spawning things
		while(!GameManager.instance.GameEnded)
		{
			for(int i = 0; i < Waves.Length; i++)
			{
				if(current >= StartingWave)
				{
					PhaseDurationPair p = Waves[i];

					player1.WaveLabel.Text = "Wave " + (current+1).ToString();
					
					p.Wave.Spawn(ControlTeam, current);
					
					secondsRemaining = (int)p.Duration;
					
					// Read before Evolve or Devolve runs, so this wait uses the duration the phase
					// was spawned with.
					float waveTime = p.Duration;
					
					if(Evolving)
					{
						Waves[i].Evolve(this);
					}
					else
					{
						Waves[i].Devolve(this);
					}

					GameManager.instance.UnitCount += Waves[i].Wave.UnitCount();
					
					current++;
					
					yield return new WaitForSeconds(waveTime);
					
				}			
				else
				{
					PhaseDurationPair p = Waves[i];
					
					p.Wave.DummySpawn(current);
						
					current++;
				}
			}
		}
		
		Debug.Log("FINISHED SURVIVAL");
	}

	// Update is called once per frame
	void Update () 
	{
		if(SurvivalMode && finishedWaves && Waves.Length > 0)
		{
			StartCoroutine("StartWaves");
		}
	}
	
	public void SkipWave()
	{
		// The restart sets current back to zero and dummy-spawns the phases before this one;
		// because StartingWave is no longer negative, the StartTime wait is skipped.
		StartingWave = current;
		if(SurvivalMode)
		{
			StopCoroutine("StartSurvival");
			StartCoroutine("StartSurvival");
		}
		else
		{
			StopCoroutine("StartWaves");
			StartCoroutine("StartWaves");
			// the restart waits on the countdown from the start time: run it again if it has already ended
			if(!updatingText)
				StartCoroutine(UpdateText());
		}
	}
	
	public int KilledUnitInPhase(int phase)
	{
		// A negative phase, or one with no match, counts as zero kills.
		if(phase >= 0)
		{
			int phaseNum = phase % Waves.Length;
			int waveNum = (phase - phaseNum) / Waves.Length;
			if(phaseNum < Waves.Length)
			{
				return Waves[phaseNum].Wave.KilledUnit(waveNum);
			}
		}
		
		return 0;
	}
	
	public void Pause()
	{
		// Freezing the counter also holds any notify phase that is waiting for it to reach zero.
		paused = true;	
		GameManager.instance.PlayerTeam.fundsManager.Pause();
	}
	
	public void Resume()
	{
		paused = false;
		GameManager.instance.PlayerTeam.fundsManager.Resume();
	}
}
