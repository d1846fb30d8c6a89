/*
 * Serializable shape of the getConfig reply; GameConfigLoader reads only the length of
 * result.Items and Items[0].config.
 */
using System;

namespace Normeno.SDK.Argo
{
	[Serializable]
	public class GameConfigResponse {
		public GameConfigResponseResult result;
		public bool response;
		public int responseCode;
		public string table;
		public string keyfield;
		public string value;
		public int ts;
	}

	[Serializable]
	public class GameConfigResponseResult {
		/// <summary>
		/// JsonUtility matches by exact field name, so these capitalized names must match the
		/// reply's keys.
		/// </summary>
		public GameConfigResponseResultItem[] Items;
		public int Count;
		public int ScannedCount;
	}

	[Serializable]
	public class GameConfigResponseResultItem {
		public GameConfigJSON config;
		public string id;
	}
}
