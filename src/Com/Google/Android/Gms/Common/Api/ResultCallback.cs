/*
 * Declares a callback interface taking one value constrained to Result.
 */
namespace Com.Google.Android.Gms.Common.Api
{
    public interface ResultCallback<R> where R : Result
    {

        void onResult(R arg_Result_1);

    }

}
