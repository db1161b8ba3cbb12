/*
 * Entry point the framework uses to reach saves. It adds a FirebaseSaveService and a MergeService
 * to its own GameObject when first needed, in Awake or on first property access. Every call passes
 * straight to them: reads, writes, fetches, resets, stop requests and account merges. Account
 * merges send the old uid together with the current uid from HInternal.Save.
 */
using H.Common;
using UnityEngine;
using UnityEngine.Events;
using H.Internal;

namespace H.Framework.PlayerSave
{
public class SaveModule : MonoBehaviour 
{
    private ICloudSaveService saveService;
    private MergeService mergeService;

    /// <summary>
    /// Calls InitializeModule on each access, so calls made before Awake still find a service.
    /// </summary>
    private ICloudSaveService SaveService
    {
        get
        {
            InitializeModule();
            return saveService;
        }
    }

    private MergeService MergeService
    {
        get
        {
            InitializeModule();
            return mergeService;
        }
    }
   
    public UnityAction<AbstractSaveData> OnSaveFinished
	{
		get
		{
            return SaveService.OnSaveFinished;
		}
		set
		{
			SaveService.OnSaveFinished = value;
		}
    }

    internal T GetSave<T>(string savePath, T prototype)
        where T : AbstractSaveData
    {
        return SaveService.GetData(savePath, prototype);
    }

    internal T GetSaveLocal<T>(string savePath, T prototype)
        where T:AbstractSaveData
    {
        return SaveService.GetDataLocally(savePath, prototype);
    }

    internal void SetSave<T> (string savePath, T save)
        where T:AbstractSaveData
    {
        SaveService.SaveData(savePath, save, null);
    }

    internal void SetSaveLocal<T>(string savePath, T gameSave)
        where T:AbstractSaveData
    {
        SaveService.SaveDataLocally(savePath, gameSave, null);
    }

    internal void FetchSave<T>(string savePath, T prototype, UnityAction<string> onError = null ,
                                UnityAction<string, T> onCompleted = null)
        where T:AbstractSaveData
    {
        SaveService.FetchData(savePath, prototype);
    }

    internal void Reset()
    {
        SaveService.ClearStoredData();
    }

    /// <summary>
    /// The new uid is read from HInternal.Save.UID at call time, so that uid must already be the
    /// new account's.
    /// </summary>
    internal void MergeOldAccountWithNew(string oldUId)
    {
        MergeService.MergeAccounts(oldUId, HInternal.Save.UID);
    }

    internal void StopCloudCoroutines(string configName)
    {
        SaveService.StopCoroutines();
    }

    #region Private logic

    private void Awake()
    {
        InitializeModule();
    }

    /// <summary>
    /// Adds each component only while its field is null, so repeated calls do not add duplicates.
    /// </summary>
    private void InitializeModule()
    {
        if (saveService == null)
            saveService = gameObject.AddComponent<FirebaseSaveService>();
        if (mergeService == null)
            mergeService = gameObject.AddComponent<MergeService>();
            
    }

    private void OnCloudSaveErrorHandler(string message)
    {
        Debug.LogErrorFormat("Cloud save error occured: {0}", message);
    }

	private void HandleOnFetchError(string message)
	{
		Debug.LogErrorFormat("Fetching error: {0}", message);
    }

    #endregion

   
}
}
