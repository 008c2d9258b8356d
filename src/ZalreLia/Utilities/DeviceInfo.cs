/*
 * Exposes device information by inheriting the Android implementation unchanged.
 */
using UnityEngine;

namespace ZalreLia.Utilities
{
    public class DeviceInfo : DeviceInfoAndroid
    {
        
        public DeviceInfo():base()
        {
        }
    }
    
}
