// Stand-in for the AWS SDK's Lambda client: each call goes to the game's server stand-in and is answered on the next frame.
using System;
using System.IO;
using System.Text;
using Amazon.CognitoIdentity;
using Amazon.Lambda.Model;
using Amazon.Runtime;
using UnityEngine;

namespace Amazon.Runtime
{
    public class AmazonServiceResult<TRequest, TResponse>
    {
        public TRequest Request { get; internal set; }
        public TResponse Response { get; internal set; }
        public Exception Exception { get; internal set; }
    }
}

namespace Amazon.Lambda.Model
{
    public class InvokeRequest
    {
        public string FunctionName { get; set; }
        public string Payload { get; set; }
    }

    public class InvokeResponse
    {
        public MemoryStream Payload { get; internal set; }
    }
}

namespace Amazon.Lambda
{
    public interface IAmazonLambda
    {
        void InvokeAsync(InvokeRequest request, Action<AmazonServiceResult<InvokeRequest, InvokeResponse>> callback);
    }

    public class AmazonLambdaClient : IAmazonLambda
    {
        public AmazonLambdaClient(CognitoAWSCredentials credentials, RegionEndpoint region) { }

        /// <summary>
        /// Unlike the SDK, which calls the function on AWS Lambda, this stub ignores the
        /// constructor's credentials and region and answers locally from GameServer via
        /// StandIn.Later.
        /// </summary>
        public void InvokeAsync(InvokeRequest request, Action<AmazonServiceResult<InvokeRequest, InvokeResponse>> callback)
        {
            StandIn.Later(() =>
            {
                var result = new AmazonServiceResult<InvokeRequest, InvokeResponse> { Request = request };
                try
                {
                    string answer = GameServer.Invoke(request.FunctionName, request.Payload);
                    result.Response = new InvokeResponse { Payload = new MemoryStream(Encoding.UTF8.GetBytes(answer)) };
                    Debug.Log("[Lambda] " + request.FunctionName);
                }
                catch (Exception e)
                {
                    result.Exception = e;
                    Debug.Log("[Lambda] " + request.FunctionName + " failed: " + e.Message);
                }
                callback(result);
            });
        }
    }
}
