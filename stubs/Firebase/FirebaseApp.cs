// Stand-in for the Firebase SDK core: FirebaseApp, FirebaseException and Firebase.Unity.Editor's SetEditorDatabaseUrl.
using System;
using UnityEngine;

namespace Firebase
{
    public sealed class FirebaseApp
    {
        public static FirebaseApp DefaultInstance { get; } = new FirebaseApp();
        internal string DatabaseUrl { get; set; }
    }

    public class FirebaseException : Exception
    {
        public int ErrorCode { get; }
        public FirebaseException(int errorCode, string message) : base(message) { ErrorCode = errorCode; }
    }
}

namespace Firebase.Unity.Editor
{
    public static class FirebaseEditorExtensions
    {
        public static void SetEditorDatabaseUrl(this FirebaseApp app, string databaseUrl)
        {
            // Only stored and logged; the database stub never reads it, where the SDK connects to
            // that URL.
            app.DatabaseUrl = databaseUrl;
            Debug.Log("[Firebase] database URL " + databaseUrl);
        }
    }
}
