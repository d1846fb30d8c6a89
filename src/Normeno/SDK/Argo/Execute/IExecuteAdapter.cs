using System;

namespace Normeno.SDK.Argo.Execute
{
    public delegate void ResponseSuccess(string sender, string response);
    public delegate void ResponseFailure(string sender, Exception exception);

    /// <summary>
    /// Server function back end behind ExecuteFacade; sender is the full function name.
    /// </summary>
    public interface IExecuteAdapter
    {
        event ResponseSuccess OnResponseSuccess;
        event ResponseFailure OnResponseFailure;

        void call(string method, string payloadJson = "{}");
    }
}
