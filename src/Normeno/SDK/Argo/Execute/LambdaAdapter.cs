/*
 * Sends each call as an asynchronous Lambda invoke named prefix-method and raises one success or
 * failure event per reply, with the full function name as sender.
 */
using System;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.Lambda;
using Amazon.Lambda.Model;
using Amazon.Runtime;

namespace Normeno.SDK.Argo.Execute
{
    public class LambdaAdapter : IExecuteAdapter
	{
		
		#region Members

		private IAmazonLambda lambdaClient;
		private string lambdaPrefix;

		#endregion
		
		
		#region Constructors

		public LambdaAdapter(RegionEndpoint region, CognitoAWSCredentials credentials, String lambdaPrefix) {
			this.lambdaPrefix = lambdaPrefix;
			this.lambdaClient = new AmazonLambdaClient(credentials, region);
		}

		#endregion
		

		#region Events

		public event ResponseSuccess OnResponseSuccess;
		public event ResponseFailure OnResponseFailure;
		
		#endregion
		
		
		#region IExecuteAdapter Implementations

		public void call(string method, string payloadJson="{}")
		{
			lambdaClient.InvokeAsync(new InvokeRequest()
				{
					FunctionName = lambdaPrefix + '-' + method,
					Payload = payloadJson
				}, HandleResponseReceived);
		}

		#endregion
		#region Event Handlers
		
		void HandleResponseReceived(AmazonServiceResult<InvokeRequest, InvokeResponse> response)
		{
			if (response.Exception == null) {
				// The payload is decoded as UTF-8 and a newline is appended. An error thrown
				// inside the function arrives here without an exception, as a payload with an
				// errorMessage key, and the loaders check for that key.
				OnResponseSuccess(response.Request.FunctionName, System.Text.Encoding.UTF8.GetString(response.Response.Payload.ToArray()) + "\n");	
			} else {
				OnResponseFailure(response.Request.FunctionName, response.Exception);	
			}
		}

		#endregion
		
	}
}
