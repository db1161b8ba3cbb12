using UnityEngine;

namespace H.Framework.Config
{
	/// <summary>
	/// Database configuration.
	/// </summary>
	[CreateAssetMenu(fileName = "DatabaseConfig.asset", menuName = "Dorrania/Config/DatabaseConfig")]
	public class DatabaseConfig : AbstractConfig {

        /// <summary>
        /// Database url. Obtained from Firebase console.
        /// </summary>
        [SerializeField] string databaseURL = "[Database URL]";

        /// <summary>
        /// Property returning database URL.
        /// </summary>
        public string DatabaseURL { get { return databaseURL; } }
    }
}
