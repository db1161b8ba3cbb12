using System;
using H.Common;

namespace H.Framework.PlayerSave {

	/// <summary>
	/// Wallet for hard currency. All merge logic comes from BaseWallet. The override keeps the hook
	/// but only saves through its own slot.
	/// </summary>
	[Serializable]
	[UnityEngine.CreateAssetMenu(fileName = "PlayerWallet.asset", menuName = "Dorrania/Save/PlayerWallet")]
	public class PlayerWalletSave : BaseWallet {

		/// <summary>
		/// hardCurrency is the cash that is used for purchases in game. Can be changed only via
		/// AddCurrency, RemoveCurrency & MergeSave 
		/// becaus merging logic is needed to avoid player experiencing differences 
		/// in balance when migrating one devices to another
		/// </summary>
		public long HardCurrency {
			get {
				return currencyAmount;
			}
			private set {
				currencyAmount = value;
			}
		}

		public override bool IsLocal {
			get {
				return false;
			}
		}

		/// <summary>
		/// Merges wallet save with another <see cref="T:AbstractSaveData"/>. Depending on implentation can be used to overwrite save data with a new one, combine both or use some other logic.
		/// </summary>
		/// <param name="mergeWith">Save to merge with.</param>
		public override void MergeSave(AbstractSaveData mergeWith) {
			base.MergeSave(mergeWith);
		}

		/// <summary>
		/// Saves save locally.
		/// </summary>
		public override void SaveLocally() {
			HCommon.Save.SavePlayerWallet(this, true);
		}
	}
}
