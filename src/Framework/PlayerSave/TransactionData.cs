/*
 * Serializable record of a device's balance and how many times that balance was set. The
 * constructor counts as one set, and each Balance assignment adds one, even when the value is
 * unchanged.
 */
using System.Linq;
using UnityEngine;

namespace H.Framework.PlayerSave
{
	[System.Serializable]
	public class TransactionData
	{
		[SerializeField]
		private string deviceId;
		[SerializeField]
		private long balance;
		[SerializeField]
		private int transactions;

		public TransactionData(string deviceId, long balance)
		{
			this.deviceId = deviceId;
			this.balance = balance;

			transactions = 1;
		}

		public long Balance
		{
			get
			{
				return balance;
			}
			set
			{
				balance = value;
				transactions++;
			}
		}

		public int Transactions
		{
			get
			{
				return transactions;
			}
		}

		public string DeviceID
		{
			get
			{
				return deviceId;
			}
		}

		/// <summary>
		/// Equality needs the set count, the device id and the balance to match. Two devices with
		/// the same balance but different set counts are therefore not equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			TransactionData other = obj as TransactionData;
			if (other == null)
				return false;
			if (transactions != other.transactions)
				return false;
			if (deviceId != other.deviceId)
				return false;
			if (balance != other.balance)
				return false;

			return true;
		}

		/// <summary>
		/// Sums the hashes of the device id's characters and adds the balance truncated to int. The
		/// count is left out, which still keeps equal objects hashing alike.
		/// </summary>
		public override int GetHashCode()
		{
			int toReturn = 0;
			foreach (char ch in deviceId.ToList())
				toReturn += ch.GetHashCode();
			toReturn += (int)balance;

			return toReturn;
		}
	}
}
