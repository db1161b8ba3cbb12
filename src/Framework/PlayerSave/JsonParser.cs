/*
 * Converts save objects to and from JSON with Unity's JsonUtility. Text passes through encrypt and
 * decrypt helpers that return it unchanged, so stored values are plain JSON. All readers fill
 * objects created with ScriptableObject.CreateInstance and then apply FromJsonOverwrite.
 */
using H.Common;
using UnityEngine;

namespace H.Framework.PlayerSave {

    internal static class JsonParser {
        public static T FromJsonDecrypt<T>(string json)
            where T : AbstractSaveData {
            string decrypted = DecryptString(json);
            return FromJson<T>(decrypted);
        }

        /// <summary>
        /// When overwriteInstance is false, the data goes into a new object of the instance's
        /// runtime type, and the prototype is left unchanged.
        /// </summary>
        public static T FromJsonDecrypt<T>(string json, T instance, bool overwriteInstance = false)
            where T : AbstractSaveData {
            string decrypted = DecryptString(json);
            return FromJson<T>(decrypted, instance, overwriteInstance);
        }

        public static string ToJsonEncrypt<T>(T obj)
            where T : AbstractSaveData {
            return EncryptString(ToJson(obj));
        }

        /// <summary>
        /// Builds a new T and overwrites its fields from the JSON. JsonUtility.FromJson cannot
        /// create ScriptableObjects, which is why an instance is created first and then
        /// overwritten.
        /// </summary>
        public static T FromJson<T>(string json)
                where T : AbstractSaveData {
            T instance = ScriptableObject.CreateInstance<T>();
            JsonUtility.FromJsonOverwrite(json, instance);
            return instance;
        }

        /// <summary>
        /// With overwriteInstance true, fields present in the JSON replace those in instance, and
        /// absent fields keep their values. Otherwise a new object of the instance's runtime type
        /// is filled, so a subclass prototype passed as its base T still yields the subclass.
        /// </summary>
        public static T FromJson<T>(string json, T instance, bool overwriteInstance = false)
            where T : AbstractSaveData {
            if (overwriteInstance) {
                JsonUtility.FromJsonOverwrite(json, instance);
                return instance;
            }

            ScriptableObject newT = ScriptableObject.CreateInstance(instance.GetType());
            JsonUtility.FromJsonOverwrite(json, newT);
            return newT as T;
        }

        public static string ToJson<T>(T obj)
            where T: AbstractSaveData {
            return JsonUtility.ToJson(obj);
        }

        private static string DecryptString(string text) {
            return text;
        }

        private static string EncryptString(string text) {
            return text;
        }

    }
}
