/// <summary>
/// Holds no state; its constructor and finalizer both do nothing.
/// </summary>
public class ProbabilitySystem
{
	public ProbabilitySystem ()
	{
	}

	~ProbabilitySystem ()
	{
	}
}
