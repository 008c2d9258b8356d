/*
 * Starts a Flurry analytics session with debug logging enabled on Android and iOS, and tags it
 * with the device's unique identifier. Start and Update do nothing.
 */
using UnityEngine;
using Analytics;
using ZalreLia.Utilities;

public class RGFlurryManager : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public static void Initialize()
    {
        FlurryAndroid.SetLogEnabled(true);
        FlurryIOS.SetDebugLogEnabled(true);

        Flurry.Instance.StartSession("YOUR_FLURRY_ANDROID_API_KEY", "YOUR_FLURRY_IOS_API_KEY");

        Flurry.Instance.LogUserID(DeviceInfoManager.GetDeviceUniqueIdentifier()); 

    }
}
