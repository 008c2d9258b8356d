/// <summary>
/// Contract for objects that receive elapsed time in seconds through TimelyUpdate.
/// </summary>
public interface ITimer
{
	void TimelyUpdate(double deltaSeconds);

}
