/*
 * Draws AI random choices from UnityEngine.Random: an attack index below a_limit, and integer or
 * float percentages.
 */
using System;
using UnityEngine;

public class AIProbabilitySystem : ProbabilitySystem {

	public AIProbabilitySystem()
	{
	}

	~AIProbabilitySystem()
	{
	}
	
    public int GetAttackIndex(int a_limit)
    {
        return UnityEngine.Random.Range(0, a_limit);
    }

    public int GetPercentage(int a_id)
    {
        // Integer Range excludes its maximum, so 101 gives 0 through 100.
        return UnityEngine.Random.Range(0, 101);
    }

    public float GetPercentage(float a_id)
    {
        return UnityEngine.Random.Range(0f, 100f);
    }
}
