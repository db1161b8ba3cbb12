/*
 * Adds a FirebaseDB component on first use and passes the database URL to it. The DatabaseService
 * getter runs InitializeModule, so Init works even if the module was never initialized.
 */
using UnityEngine;
using H.Common;
using H.Framework.PlayerSave;

namespace H.Framework.Database
{
    public class DatabaseModule : MonoBehaviour, IModule
    {
		private IDatabaseService databaseService;

		private IDatabaseService DatabaseService
		{
			get
			{
				InitializeModule();
				return databaseService;
			}
		}

		public void InitializeModule()
		{
			if (databaseService == null)
			{
				databaseService = gameObject.AddComponent<FirebaseDB>();				
			}
		}

		public void Init(string url)
		{
			DatabaseService.Init(url);
		}
	}
}
