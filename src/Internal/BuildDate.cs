/*
 * Asset that holds a build date as a plain string.
 */
using UnityEngine;

namespace H.Internal
{
	public class BuildDate : ScriptableObject
	{
		public string buildDate;
	}
}
