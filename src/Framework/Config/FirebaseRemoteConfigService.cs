/*
 * Polls Firebase Remote Config in a loop while the component is enabled, and overlays fetched JSON
 * onto config objects. Enabling starts a coroutine that fetches, waits 30 seconds, activates, then
 * waits the delay set by Initialize. Each activation result adds to the changed flag, which
 * ApplyRemoteConfig clears before it copies a value.
 */
using System.Collections;
using UnityEngine;
using Firebase.RemoteConfig;

namespace H.Framework.Config
{
	public class FirebaseRemoteConfigService : MonoBehaviour, IRemoteConfigService
	{
		private bool isChanged;
		private float fetchDelay;

		private void OnEnable()
		{
			StartCoroutine(FetchCor());
		}

		private void OnDisable()
		{
			StopAllCoroutines();
		}

		public void Initialize(float fetchDelay)
		{
			this.fetchDelay = fetchDelay;
		}

		public void ApplyRemoteConfig(AbstractConfig config)
		{
			if (config == null)
			{
				return;
			}

			isChanged = false;

			ConfigValue configValue = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(config.ConfigID);

			if (configValue.Source != ValueSource.StaticValue)
			{
				JsonUtility.FromJsonOverwrite(configValue.StringValue, config);
			}

			config.remoteRefreshTimestamp = Time.realtimeSinceStartup;
		}

		public bool IsChanged 
		{
			get 
			{
				return isChanged;
			}
		}

		private IEnumerator FetchCor()
		{
			while (true)
			{
				FirebaseRemoteConfig.FetchAsync();

				yield return new WaitForSeconds(30);

				// The |= keeps the flag set across cycles until ApplyRemoteConfig clears it, so a
				// later cycle that activates nothing does not hide an earlier change.
				isChanged |= FirebaseRemoteConfig.ActivateFetched();
				
				yield return new WaitForSeconds(fetchDelay);
			}
		}
	}
}
