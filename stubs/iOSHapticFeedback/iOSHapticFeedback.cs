// Stand-in for the iOS haptic feedback plug-in: the device has no haptic engine, so a trigger does nothing.
public class iOSHapticFeedback
{
    public enum iOSFeedbackType { Failure }
    public static readonly iOSHapticFeedback Instance = new iOSHapticFeedback();
    public void Trigger(iOSFeedbackType type) { }
}
