// Stand-in for the Tapjoy offerwall SDK (TapjoyUnity) and the maker's RGTapjoyManager front: no offerwall is ever available.
using UnityEngine;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        public static void GetCurrencyBalance() { Debug.Log("Tapjoy: no currency balance (offline)"); }
    }
}

public static class RGTapjoyManager
{
    public static bool IsOfferWallAvailable() { return false; }
    public static void ShowOfferwall(string placement) { Debug.Log("Tapjoy: no offerwall for " + placement); }
}
