// Stand-in for the iOS native store check: payments are allowed, and the billing stand-in answers unpaid.
public static class IOSNativeManager
{
    public static bool CanMakePayment() { return true; }
}
