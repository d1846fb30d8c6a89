/*
 * Serializable reply shape that reads only the ts field.
 */
using System;

namespace Normeno.SDK.Argo
{
	[Serializable]
	public class GenericResponse {
		public int ts;
	}
}
