// Stand-in for Google Play services' Status (Com.Google.Android.Gms.Common.Api), the type that the game's Result binding returns; no call reads it.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }
}
