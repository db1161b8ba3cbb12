/*
 * Adds a Firebase Realtime Database copy to the PlayerPrefs save service, keyed by the same save
 * path. Reads return the local copy at once and start a fetch loop for that path. Every 15 seconds
 * the loop pulls the cloud value, merges it into the cached save and stores it locally. Non-local
 * writes go to prefs first. They then either start a save loop, which pushes the cached save every
 * 15 seconds through a merging transaction, or push once right away. Dictionaries keyed by path
 * hold the running loops and in-flight flags, so each path runs at most one fetch loop and one
 * save loop.
 */
using Firebase.Database;
using H.Common;
using H.Framework.Utils;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;

namespace H.Framework.PlayerSave
{
	public class FirebaseSaveService : PrefsSaveService, 
												ICloudSaveService
	{
		/// <summary>
		/// True while a read for the path awaits its answer. Fetch skips the path meanwhile, so a
		/// slow response does not let the 15-second loop stack requests.
		/// </summary>
		private readonly Dictionary<string, bool> cloudSaveFetching = 
			new Dictionary<string, bool>();

		/// <summary>
		/// Set to false for a path each time a non-local save is written. It is emptied by
		/// ClearStoredData and StopSaveCoroutines.
		/// </summary>
		private readonly Dictionary<string, bool> cloudSaveState = 
			new Dictionary<string, bool>();
		/// <summary>
		/// Holds one save loop per path. ScheduleCloudSave stops and removes an existing entry
		/// before adding, because Dictionary.Add throws on a duplicate key.
		/// </summary>
		private readonly Dictionary<string, Coroutine> 
			cloudSaveCoroutines = new Dictionary<string, Coroutine>();
		/// <summary>
		/// Holds one fetch loop per path. A new loop starts only when the path has none, or after
		/// FetchData has stopped the old one.
		/// </summary>
		private readonly Dictionary<string, Coroutine>
			cloudFetchCoroutines = new Dictionary<string, Coroutine>();

		private DatabaseReference firebaseDatabaseReference;
		private UnityAction<AbstractSaveData> onSaveFinished;
		private bool coroutinesEnabled = true;
		/// <summary>
		/// Seconds between rounds of both the fetch loops and the save loops.
		/// </summary>
		private readonly float delay = 15;

		/// <summary>
		/// Takes the root reference of the default Firebase database on first use and caches it.
		/// Save paths are used directly as child paths under it.
		/// </summary>
		private DatabaseReference DatabaseReference
		{
			get
			{
				if (firebaseDatabaseReference == null)
					firebaseDatabaseReference = FirebaseDatabase.DefaultInstance.RootReference;
				return firebaseDatabaseReference;
			}
		}

		#region ISaveServices implementation

		public UnityAction<AbstractSaveData> OnSaveFinished
		{
			get
			{
				return onSaveFinished;
			}

			set
			{
				onSaveFinished = value;
			}
		}

		/// <summary>
		/// Returns the local copy immediately, from the cache or from prefs. The cloud value
		/// arrives later: the fetch loop, started here if the path has none, merges it into the
		/// same cached object.
		/// </summary>
		public override T GetData<T>(string savePath, T prototype)
		{
			ScheduleFetchData(savePath, prototype);

			return base.GetData(savePath, prototype);
		}

		/// <summary>
		/// Same as GetData but starts no fetch loop.
		/// </summary>
		public T GetDataLocally<T>(string savePath, T prototype)
			where T : AbstractSaveData
		{
			return base.GetData(savePath, prototype);
		}

		/// <summary>
		/// Writes to prefs first. Local-only saves stop there; other saves continue to the cloud
		/// through either the save loop or a single immediate transaction.
		/// </summary>
		public override void SaveData<T>(string savePath, T saveData, UnityAction<string> errorHandler,
													bool useSaveCoroutines = true)
		{
			// When T is a base type but the object is a subclass, the call returns here and
			// neither prefs nor the cloud is written.
			if (typeof(T) != saveData.GetType())
				return;

			base.SaveData(savePath, saveData, errorHandler, true);

            if (saveData.IsLocal)
            {
                SaveDataLocally<T>(savePath, saveData, errorHandler);
                return;
            }

			InvalidateCloudSave(savePath);
			// The save loop does not push saveData itself. Each round it reads the cached save
			// through GetData, so later changes to the cached object are pushed too.
			if (useSaveCoroutines)
				ScheduleCloudSave(savePath, saveData, errorHandler);
			else
				SaveDataInFirebase(savePath, saveData, errorHandler);
            
		}

		public void SaveDataLocally<T>(string savePath, T save, UnityAction<string> errorHandler)
            where T : AbstractSaveData
		{
			base.SaveData(savePath, save, errorHandler, true);
		}

		/// <summary>
		/// Restarts the fetch loop so a fetch fires at once instead of up to 15 seconds later. A
		/// read already in flight for the path still blocks it.
		/// </summary>
		public void FetchData<T>(string savePath, T prototype)
			where T:AbstractSaveData
		{
			if (!cloudFetchCoroutines.ContainsKey(savePath))
				ScheduleFetchData(savePath, prototype);
			else
			{
				StopCoroutine(cloudFetchCoroutines[savePath]);
				cloudFetchCoroutines.Remove(savePath);
				ScheduleFetchData(savePath, prototype);
			}
		}

		/// <summary>
		/// Drops the cache and the cloud flags, then stops every save and fetch loop and clears the
		/// fetching flags.
		/// </summary>
		public override void ClearStoredData()
		{
			base.ClearStoredData();
			cloudSaveState.Clear();

			StopSaveCoroutines();
		}

		#endregion

		/// <summary>
		/// Stops the fetch loops as well as the save loops.
		/// </summary>
		public void StopCoroutines()
		{
			StopSaveCoroutines();
		}

		#region Save logic

		private bool IsFetching(string saveName)
		{
			return cloudSaveFetching.ContainsKey(saveName) &&
				cloudSaveFetching[saveName];
		}

		/// <summary>
		/// Sends one read for the path unless one is already pending. HandleOnFetchDataComplete
		/// clears the flag on both success and error.
		/// </summary>
		private void Fetch<T>(string savePath, T prototype,
						 UnityAction<string> fetchErrorHandler,
						 UnityAction<string, T> fetchCompletedHandler)
			where T: AbstractSaveData
		{
			if (IsFetching(savePath))
				return;

			SetFetchingStatus(savePath, true);
			// The continuation runs on Unity's main thread (its synchronization context), where
			// the saves are read and written.
			DatabaseReference.Child(savePath).GetValueAsync().
				ContinueWith((task) => HandleOnFetchDataComplete(savePath, prototype, task,
										fetchErrorHandler, fetchCompletedHandler), TaskScheduler.FromCurrentSynchronizationContext());
		}

		/// <summary>
		/// Does nothing when a loop already runs for the path, even if different handlers are
		/// passed. A null error handler falls back to logging.
		/// </summary>
		private void ScheduleFetchData<T>(string savePath, T prototype,
										 UnityAction<string> fetchErrorHandler = null, 
										UnityAction<string, T> fetchCompletedHandler = null)
			where T:AbstractSaveData
		{
			if (!cloudFetchCoroutines.ContainsKey(savePath))
			{
				if (fetchErrorHandler == null)
					fetchErrorHandler = HandleFetchSaveError;
				cloudFetchCoroutines.Add(savePath, 
										StartCoroutine(FetchSaveCor(savePath, prototype,
										fetchErrorHandler,
										fetchCompletedHandler)));
			}
		}

		/// <summary>
		/// The first fetch runs as soon as the coroutine starts, and later fetches follow every
		/// delay seconds until the loop is stopped.
		/// </summary>
		private IEnumerator FetchSaveCor<T>(string savePath, T prototype,
						 UnityAction<string> fetchErrorHandler,
						 UnityAction<string, T> fetchCompleteHandler = null)
			where T:AbstractSaveData
		{
			while(coroutinesEnabled)
			{
				Fetch(savePath, prototype, fetchErrorHandler, fetchCompleteHandler);
				yield return new WaitForSeconds(delay);
			}
		}

		/// <summary>
		/// When offline nothing is scheduled, but the prefs write in SaveData has already happened.
		/// </summary>
		private void ScheduleCloudSave<T>(string savePath, T prototype,
			UnityAction<string> errorHandler) 
			where T:AbstractSaveData
		{
			if (HFramework.Auth.IsOffline)
				return;
			
			if (cloudSaveCoroutines.ContainsKey(savePath))
			{
				StopCoroutine(cloudSaveCoroutines[savePath]);
				cloudSaveCoroutines.Remove(savePath);
			}

			cloudSaveCoroutines.Add(savePath,
											StartCoroutine(
											PerformCloudSaveSchedule(savePath, prototype,
																			errorHandler)));
		}

		/// <summary>
		/// Each round reads the current cached save through GetData, which also starts a fetch loop
		/// for the path if none exists. A null prototype is replaced once, and that fresh instance
		/// is kept for later rounds.
		/// </summary>
		private IEnumerator PerformCloudSaveSchedule<T>(string path, T prototype,
			UnityAction<string> errorHandler) 
			where T: AbstractSaveData
		{
			while (coroutinesEnabled)
			{
				if (prototype == null)
					prototype = ScriptableObject.CreateInstance<T>();

				SaveDataInFirebase(path, GetData(path, prototype), errorHandler);
				yield return new WaitForSeconds(delay);
			}
		}

		/// <summary>
		/// The transaction reads the stored cloud value, merges it into saveData and writes
		/// saveData back. Firebase may run the handler again with newer data if the value changed
		/// meanwhile; each run merges into saveData again.
		/// </summary>
		private void SaveDataInFirebase<T>(string savePath, T saveData, UnityAction<string> errorHandler)
			where T:AbstractSaveData
		{
			T saveFromDB = ScriptableObject.CreateInstance<T>();
			DatabaseReference.Child(savePath).RunTransaction(
				(data) =>
				{
					if (data.Value != null)
					{
						string valueText = data.Value as string;
						saveFromDB = JsonParser.FromJsonDecrypt(valueText, saveFromDB, true);
						saveData.MergeSave(saveFromDB);
					}

					// The merged local save, not the cloud copy, becomes the stored value.
					data.Value = JsonParser.ToJsonEncrypt(saveData);
					return TransactionResult.Success(data);
				}).ContinueWith((task) =>
				{
					// A wallet is refreshed once the transaction completes, whether it succeeded
					// or failed, before the finish callback runs.
					if (saveData as BaseWallet != null)
					{
						BaseWallet wallet = saveData as BaseWallet;
						wallet.RefreshWallet();
					}
					OnSaveFinish(task, saveData, errorHandler);
				}, TaskScheduler.FromCurrentSynchronizationContext());			
		}

		/// <summary>
		/// HandleTaskError returns true after reporting a faulted or canceled task, so
		/// onSaveFinished fires only on success.
		/// </summary>
		private void OnSaveFinish<T>(Task<DataSnapshot> task, 
						 			T saveData, UnityAction<string> errorHandler)
			where T : AbstractSaveData
		{
			if (!HUtils.HandleTaskError(task, errorHandler,
				"Saving player data in cloud faulted. Reason: {0}",
				"Saving player data in cloud canceled. Reason: {0}"))
			{
				if (onSaveFinished != null)
					onSaveFinished(saveData);
			}
		}

		/// <summary>
		/// The fetching flag is cleared first, so the next loop round can fetch again even after an
		/// error.
		/// </summary>
		private void HandleOnFetchDataComplete<T>(string savePath, T prototype, 
			Task<DataSnapshot> task, UnityAction<string> fetchErrorHandler,
			UnityAction<string, T> onFetchCompletedHandler)
			where T: AbstractSaveData
		{
			SetFetchingStatus(savePath, false);

			if (HUtils.HandleTaskError(task, fetchErrorHandler,
				 "Fetching faulted. Reason {0}",
				 "Fetching canceled. Reason {0}"))
			{
				return;
			}

			// A snapshot with no value becomes an empty string.
			string jsonData = (task.Result.Value ?? string.Empty).ToString();

			// An empty or missing stored value leaves local data alone.
			if (jsonData == string.Empty)
				return;

			// When a prototype is given, the parsed data goes into a new object of the prototype's
			// runtime type, and the prototype stays unchanged.
			T newSave = (prototype == null) ? 
				JsonParser.FromJsonDecrypt<T>(jsonData) :
				JsonParser.FromJsonDecrypt(jsonData, prototype);

			// An existing cached save merges the cloud data into itself. Callers that already hold
			// that object from GetData therefore see the update.
			if (playerSaves.ContainsKey(savePath))
				playerSaves[savePath].MergeSave(newSave);
			else
				playerSaves.Add(savePath, newSave);

			playerSaves[savePath].SaveLocally();

			if (onFetchCompletedHandler != null)
				onFetchCompletedHandler(savePath, playerSaves[savePath] as T);		
		}

		private void SetFetchingStatus(string saveName, bool status)
		{
			if (cloudSaveFetching.ContainsKey(saveName))
				cloudSaveFetching[saveName] = status;
			else
				cloudSaveFetching.Add(saveName, status);
		}

		#endregion

		#region Cloud save logic

		private void InvalidateCloudSave(string savePath)
		{
			ChangeSaveValidateStatus(savePath, false);
		}

		private bool IsSaveCloudValid(string savePath)
		{
			return cloudSaveState.ContainsKey(savePath) &&
				cloudSaveState[savePath];
		}

		private void ValidateCloudSave(string savePath)
		{
			ChangeSaveValidateStatus(savePath, true);
		}

		private void ChangeSaveValidateStatus(string savePath, bool state)
		{
			if (!cloudSaveState.ContainsKey(savePath))
				cloudSaveState.Add(savePath, state);
			else
				cloudSaveState[savePath] = state;
		}

		#endregion

		#region On Error

		private void HandleFetchSaveError(string message)
		{
			Debug.LogErrorFormat("Save fetch error: {0}", message);
		}

		#endregion

		/// <summary>
		/// Stops every save and fetch loop and clears their bookkeeping. A read already sent is
		/// still handled when its answer arrives.
		/// </summary>
		private void StopSaveCoroutines()
		{
			foreach(KeyValuePair<string, Coroutine> kvp in cloudSaveCoroutines)
			{
				StopCoroutine(kvp.Value);
			}
			cloudSaveCoroutines.Clear();
			cloudSaveState.Clear();

			foreach (KeyValuePair<string, Coroutine> kvp in cloudFetchCoroutines)
			{
				StopCoroutine(kvp.Value);
			}
			cloudFetchCoroutines.Clear();
			cloudSaveFetching.Clear();
		}
	}
}
