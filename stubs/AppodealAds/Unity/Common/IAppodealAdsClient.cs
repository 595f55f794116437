// Stands in for the ad plug-in's client interface: the calls that Appodeal hands on.
namespace AppodealAds.Unity.Common
{
    public interface IAppodealAdsClient
    {
        void disableLocationPermissionCheck();
        void initialize(string appKey, int adTypes);
        bool isLoaded(int adTypes);
        bool show(int adTypes);
    }
}
