/*
 * Keeps saves in an in-memory cache keyed by path and stores them as JSON strings in PlayerPrefs
 * under that same path. The first read of a path loads it from prefs; if nothing is stored, a
 * default is created from the prototype and written. Later reads return the cached object.
 * GetData, SaveData and ClearStoredData are virtual so a subclass can add cloud storage around
 * them.
 */
using H.Common;
using H.Framework.Utils;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace H.Framework.PlayerSave
{
    public class PrefsSaveService : MonoBehaviour, ISaveService
    {
        protected Dictionary<string, AbstractSaveData> playerSaves =
            new Dictionary<string, AbstractSaveData>();

        protected readonly Dictionary<string, Coroutine> savingCor =
            new Dictionary<string, Coroutine>();
        #region Private functionality

        /// <summary>
        /// PlayerPrefs.GetString returns an empty string for a missing key, and that case yields
        /// null here.
        /// </summary>
        private T LoadSaveFromPrefs<T>(string pathToSave, T prototype)
            where T : AbstractSaveData
        {
            string json = PlayerPrefs.GetString(pathToSave);
            if (json == string.Empty)
                return null;
						
            return (prototype == null) ?
                JsonParser.FromJsonDecrypt<T>(json) :
                JsonParser.FromJsonDecrypt<T>(json, prototype);
        }

        #endregion

        public virtual T GetData<T>(string savePath, T prototype)
            where T : AbstractSaveData
        {
            return GetPlayerSave(savePath, prototype);

        }

        /// <summary>
        /// A default is a copy made by Instantiate, so the prototype itself is never cached or
        /// modified. SaveData is virtual, so in a subclass the default write below goes through the
        /// override and may also trigger a cloud save.
        /// </summary>
        protected T GetPlayerSave<T>(string savePath, T prototype)
            where T : AbstractSaveData
        {
            if (!playerSaves.ContainsKey(savePath))
            {
                T newSave = LoadSaveFromPrefs(savePath, prototype);
                if (newSave == null)
                {
                    if (prototype == null)
                        newSave = ScriptableObject.CreateInstance<T>();
                    else
                        newSave = Instantiate(prototype);

                    SaveData(savePath, newSave, null);
                }

                playerSaves[savePath] = newSave;
            }

            return playerSaves[savePath] as T;
        }

        public virtual void SaveData<T>(string savePath, T saveData, UnityAction<string> errorHandler,
            bool useSaveCoroutines = true)
            where T : AbstractSaveData
        {
            SaveDataInPrefs(savePath, saveData);
        }

        /// <summary>
        /// An empty serialization is not written, which keeps any value already stored.
        /// </summary>
        protected void SaveDataInPrefs<T>(string savePath, T saveData)
			where T : AbstractSaveData
        {
            string saveJson = JsonParser.ToJsonEncrypt(saveData);
            if (!string.IsNullOrEmpty(saveJson))
                PlayerPrefs.SetString(savePath, saveJson);

        }

        /// <summary>
        /// Only the cache is dropped. Prefs entries remain, so the next read of a path reloads it
        /// from prefs.
        /// </summary>
        public virtual void ClearStoredData()
        {
            playerSaves = new Dictionary<string, AbstractSaveData>();
        }
    }
}
