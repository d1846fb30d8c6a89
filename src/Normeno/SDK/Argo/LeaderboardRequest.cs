/*
 * Request body built by ExecuteFacade.GetLeaderboard; limit stays 0 unless a positive value is
 * given.
 */
using System;

namespace Normeno.SDK.Argo
{
	[Serializable]
	public class LeaderboardRequest {
		public string level;
		public int limit;
	}
}
