/*
 * Supplies device information when running in the Unity editor. Initialize creates one shared
 * instance and registers it with DeviceInfoManager only on the first call, so later calls return
 * the same object without registering again. The unique id comes from Util.GetUnityDeviceID. Most
 * other string getters return the literal text "null" rather than a null reference, the CPU ABI
 * getters return empty strings, and the platform is reported as Android.
 */
using UnityEngine;
using System.ComponentModel;

namespace ZalreLia.Utilities
{
    public class DeviceInfoUnityEditor : DeviceInformation
    {

        static DeviceInfoUnityEditor _instance;
        /// <summary>
        /// Initialize and return an instance.
        /// </summary>
        /// <returns>The <see cref="DeviceInfoUnityEditor"/> class instance.</returns>
        public static DeviceInfoUnityEditor Initialize()
        {
            if (_instance == null)
            {
                _instance = new DeviceInfoUnityEditor();
                DeviceInfoManager.Initialize(_instance);
            }
            return _instance;
        }

        public DeviceInfoUnityEditor() : base()
        {
        }


        public override string GetDeviceUniqueIdentifier()
        {
            return Util.GetUnityDeviceID();
        }


        public override string GetVendorId()
        {
            // Returns the four-letter text "null", so null-reference checks and
            // string.IsNullOrEmpty treat it as a real value.
            return "null";
        }

        public override string GetDeviceOSVersion()
        {
            return "null";
        }

        public override string GetDeviceModel()
        {
            return "null";
        }

        public override string GetDeviceMACId()
        {
            return "null";
        }

        public override string GetDeviceMACIdSHA1()
        {
            return "null";
        }

        public override string GetDeviceODIN1()
        {
            return "null";
        }

        public override string GetDeviceManufacturer()
        {
            return "Unity Editor";
        }

        public override int GetDeviceAPILevel()
        {
            return 8;
        }

        /// <summary>
        /// Gets the apk build version
        /// </summary>
        /// <returns>The version.</returns>
        public override string GetBuildVersion()
        {
            return "null";
        }

        /// <summary>
        /// Gets the Google's advertising Id.
        /// </summary>
        /// <returns>The advertiser identifier.</returns>
        public override string GetAdvertiserId()
        {
            return "null";
        }

        
        public override string GetBundleIdentifier()
        {
            return "null";
        }

        public override string GetDeviceCurrentCountry()
        {
            // Unlike the fixed getters, this returns the inherited deviceCurrentCountry field, so
            // the result is whatever the base class stored there.
            return deviceCurrentCountry;
        }

        public override string GetApplicationName()
        {
            return "null";
        }

        public override string GetCPU_ABI1()
        {
            return string.Empty;
        }

        public override string GetCPU_ABI2()
        {
            return string.Empty;
        }

        public override bool IsBuildPirated()
        {
            return false;
        }

        public override Plateform GetPlatform()
        {
            // Reports Android even in the editor, so platform checks take the Android path.
            return Plateform.Android;
        }
    }
}
