/*
 * Points the default Firebase app's editor database at the URL passed to Init, guarded by the
 * dbInitialized flag.
 */
using UnityEngine;
using Firebase.Analytics;
using Firebase;
using Firebase.Unity.Editor;

namespace H.Framework.Database
{
    public class FirebaseDB : MonoBehaviour, IDatabaseService
    {
        private bool dbInitialized;

        public void Init(string url)
        {
            if (!dbInitialized)
            {
                FirebaseEditorExtensions.SetEditorDatabaseUrl(FirebaseApp.DefaultInstance, url);
            }
        }
    }
}
