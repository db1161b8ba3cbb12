// Stand-in for Firebase Auth (Firebase.Auth): anonymous and Facebook sign-in against a local account table; the signed-in user is remembered in a file under persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Auth
{
    public interface IUserInfo
    {
        string DisplayName { get; }
        string ProviderId { get; }
    }

    public class Credential
    {
        internal string Provider, Token;
    }

    public static class FacebookAuthProvider
    {
        public static Credential GetCredential(string accessToken) { return new Credential { Provider = "facebook.com", Token = accessToken }; }
    }

    internal class ProviderInfo : IUserInfo
    {
        public string DisplayName { get; set; }
        public string ProviderId { get; set; }
        public string UserId { get; set; }
        public Uri PhotoUrl { get; set; }
    }

    public sealed class FirebaseUser : IUserInfo
    {
        internal readonly FirebaseAuth auth;
        internal readonly FirebaseAuth.Account account;
        internal FirebaseUser(FirebaseAuth auth, FirebaseAuth.Account account) { this.auth = auth; this.account = account; }

        public string DisplayName { get { return account.DisplayName ?? string.Empty; } }
        public string UserId { get { return account.Uid; } }
        public string ProviderId { get { return "firebase"; } }
        public Uri PhotoUrl { get { return string.IsNullOrEmpty(account.PhotoUrl) ? null : new Uri(account.PhotoUrl); } }
        public bool IsAnonymous { get { return account.FacebookId == null; } }

        public IEnumerable<IUserInfo> ProviderData
        {
            get
            {
                if (account.FacebookId == null) return new IUserInfo[0];
                return new IUserInfo[] { new ProviderInfo { ProviderId = "facebook.com", UserId = account.FacebookId, DisplayName = account.FacebookName ?? string.Empty,
                    PhotoUrl = string.IsNullOrEmpty(account.FacebookPhoto) ? null : new Uri(account.FacebookPhoto) } };
            }
        }

        public Task<FirebaseUser> LinkWithCredentialAsync(Credential credential) { return auth.Link(this, credential); }
    }

    public sealed class FirebaseAuth
    {
        internal class Account
        {
            public string Uid { get; set; }
            public string DisplayName { get; set; }
            public string PhotoUrl { get; set; }
            public string FacebookId { get; set; }
            public string FacebookName { get; set; }
            public string FacebookPhoto { get; set; }
        }

        // What the file holds: the remembered user and the stand-in server's accounts.
        internal class Stored
        {
            public string CurrentUid { get; set; }
            public Dictionary<string, Account> Accounts { get; set; } = new Dictionary<string, Account>();
        }

        static FirebaseAuth instance;
        static readonly object gate = new object();
        public static FirebaseAuth DefaultInstance
        {
            get { lock (gate) return instance ?? (instance = new FirebaseAuth()); }
        }

        readonly string file;
        readonly Stored stored;
        FirebaseUser current;

        FirebaseAuth()
        {
            file = Path.Combine(Application.persistentDataPath, "firebase_auth.json");
            stored = File.Exists(file) ? JsonSerializer.Deserialize<Stored>(File.ReadAllText(file)) ?? new Stored() : new Stored();
            if (stored.CurrentUid != null && stored.Accounts.TryGetValue(stored.CurrentUid, out Account a)) current = new FirebaseUser(this, a);
        }

        public event EventHandler StateChanged;

        public FirebaseUser CurrentUser { get { lock (gate) return current; } }

        public Task<FirebaseUser> SignInAnonymouslyAsync()
        {
            lock (gate)
            {
                // An anonymous user already signed in is given back, as the SDK does.
                if (current == null || !current.IsAnonymous)
                {
                    var a = new Account { Uid = Guid.NewGuid().ToString("N") };
                    stored.Accounts[a.Uid] = a;
                    SetCurrent(a);
                }
                return Task.FromResult(current);
            }
        }

        public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
        {
            lock (gate)
            {
                string fbId;
                if (!Verify(credential, out fbId)) return Invalid();
                Account a = FindByFacebook(fbId);
                if (a == null)
                {
                    a = new Account { Uid = Guid.NewGuid().ToString("N") };
                    AddFacebook(a, fbId);
                    stored.Accounts[a.Uid] = a;
                }
                SetCurrent(a);
                return Task.FromResult(current);
            }
        }

        public void SignOut()
        {
            lock (gate)
            {
                if (current == null) return;
                SetCurrent(null);
            }
        }

        internal Task<FirebaseUser> Link(FirebaseUser user, Credential credential)
        {
            lock (gate)
            {
                string fbId;
                if (!Verify(credential, out fbId)) return Invalid();
                Account holder = FindByFacebook(fbId);
                if (holder != null && holder != user.account)
                    return Task.FromException<FirebaseUser>(new FirebaseException(10, "This credential is already associated with a different user account."));
                if (user.account.FacebookId != null)
                    return Task.FromException<FirebaseUser>(new FirebaseException(11, "User has already been linked to the given provider."));
                AddFacebook(user.account, fbId);
                Save();
                return Task.FromResult(user);
            }
        }

        // The token must be the Facebook test user's: the stand-in's Facebook "server" knows no other.
        static bool Verify(Credential credential, out string facebookId)
        {
            facebookId = null;
            if (credential == null || credential.Provider != "facebook.com" || credential.Token != Facebook.Unity.TestUser.Token) return false;
            facebookId = Facebook.Unity.TestUser.Id;
            return true;
        }

        static Task<FirebaseUser> Invalid()
        {
            return Task.FromException<FirebaseUser>(new FirebaseException(3, "The supplied auth credential is malformed or has expired."));
        }

        Account FindByFacebook(string fbId)
        {
            foreach (Account a in stored.Accounts.Values) if (a.FacebookId == fbId) return a;
            return null;
        }

        static void AddFacebook(Account a, string fbId)
        {
            a.FacebookId = fbId;
            a.FacebookName = Facebook.Unity.TestUser.Name;
            a.FacebookPhoto = Facebook.Unity.TestUser.PictureUrl;
            if (string.IsNullOrEmpty(a.DisplayName)) a.DisplayName = a.FacebookName;
            if (string.IsNullOrEmpty(a.PhotoUrl)) a.PhotoUrl = a.FacebookPhoto;
        }

        void SetCurrent(Account a)
        {
            current = a == null ? null : new FirebaseUser(this, a);
            stored.CurrentUid = a == null ? null : a.Uid;
            Save();
            Debug.Log("[FirebaseAuth] " + (a == null ? "signed out" : "signed in as " + a.Uid));
            StateChanged?.Invoke(this, EventArgs.Empty);
        }

        void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonSerializer.Serialize(stored));
        }
    }
}
