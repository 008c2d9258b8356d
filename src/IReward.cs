/*
 * Reward contract: settable elapsed duration, per-tick Update, attempt, claim, reset and delivery.
 */
using System;

public interface IReward
{
	// Properties
	double ElapseDuration { get; set; }

	// Getters
	object Amount { get; }
	string Type { get; }
	bool IsDeliverable { get; }
	void Attempt(string parameter);
	void Claim(bool skip);
	void Reset();
	void Update(double deltaSeconds);
	void Deliver();
}
