/*
 * Pairs a wave with its duration. Evolve multiplies Duration by the decay rate, and Devolve
 * divides by it.
 */
using System;

[Serializable]
public class PhaseDurationPair
{
	public Phase Wave;
	public float Duration;
	public bool Notify = true;

	public void Evolve(PhaseManager phaseManager)
	{
		Wave.Evolve(phaseManager);
		Duration *= phaseManager.DurationDecayRate;
	}
	public void Devolve(PhaseManager phaseManager)
	{
		Wave.Devolve(phaseManager);
		Duration /= phaseManager.DurationDecayRate;
	}
}
