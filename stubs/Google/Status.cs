// Stand-in for Google Play services' Status: the plain type a Result returns.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }
}
