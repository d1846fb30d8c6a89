/*
 * Builds the AWS-backed services from a Config when Init is called: region and Cognito credentials
 * first, then the auth facade, the Lambda-backed execute facade and the analytics manager. Init
 * then raises analytics-ready and platform-ready in that order, synchronously, so handlers must be
 * attached before it runs. Auth and Execute stay null until Init.
 */
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.CognitoSync;
using Amazon.CognitoSync.SyncManager;
using Amazon.MobileAnalytics;
using Amazon.MobileAnalytics.MobileAnalyticsManager;
using Amazon.Runtime;
using Facebook.Unity;

namespace Normeno.SDK.Argo
{
    public class Platform
	{
		#region Properties

		public Auth.AuthFacade Auth;
		public Execute.ExecuteFacade Execute;

		public Config Config { get; private set; }
		private MobileAnalyticsManager _analytics;
		public MobileAnalyticsManager AnalyticsManager { get; private set; }
		
		private Amazon.RegionEndpoint region;
		private Amazon.CognitoIdentity.CognitoAWSCredentials credentials;


		#endregion


		private string configUrl;
		
		#region Constructors

		public Platform(Config config)
		{
			this.Config = config;
		}

		#endregion


		#region Events

		public event ReadyHandler OnPlatformReady;
		public event ReadyHandler OnAnalyticsReady;
		public delegate void ReadyHandler();

		#endregion


		#region Functions

		public void Init()
		{
			region = RegionEndpoint.GetBySystemName (this.Config.region);
			// The same credentials object goes to the Cognito adapter, the Lambda client and
			// analytics. The Lambda prefix is dynamoDbPrefix-qualifier, and the loaders rebuild
			// that prefix to match reply senders.
			credentials = new CognitoAWSCredentials (this.Config.identityPoolId, region);
			
			//ARGO + COGNITO SYNC (Black Box AUTH / CLOUD SAVE / CLOUD LOAD)
			Auth = new Auth.AuthFacade (new Auth.CognitoAdapter (region, credentials));
			
			// START LAMBDA (AWS EXECUTE)
			Execute = new Execute.ExecuteFacade (new Execute.LambdaAdapter (region, credentials, this.Config.dynamoDbPrefix + '-' + this.Config.qualifier));
			
			// START ANALYTICS
			_analytics = MobileAnalyticsManager.GetOrCreateInstance(this.Config.analyticsAppId, credentials, region);
			AnalyticsManager = _analytics;
			DispatchAnalyticsReady();
			
			// READY
			if (OnPlatformReady != null)
			{
				OnPlatformReady();
			}
		}

		protected void DispatchAnalyticsReady()
		{
			if(OnAnalyticsReady != null)
			{
				OnAnalyticsReady();
			}
		}

		#endregion
	}

}
