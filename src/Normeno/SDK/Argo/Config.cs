/*
 * Serializable settings filled by JsonUtility from the downloaded config; the field names must
 * match the JSON keys.
 */
using System;

namespace Normeno.SDK.Argo
{
    [Serializable]
    public class Config
	{
		public string region;
		public string analyticsAppId;
		public string identityPoolId;
		public string dynamoDbPrefix;

		public string androidArnSNS;
		public string gcmProjectId;
		public string iosArnSNS;
		public string s3Bucket;
		public string qualifier;
	}
}
