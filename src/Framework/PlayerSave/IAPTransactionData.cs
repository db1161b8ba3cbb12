/*
 * Holds a receipt id and a bought amount, and compares two records by those two fields.
 */
using System.Linq;
using UnityEngine;

namespace H.Framework.PlayerSave
{
	[System.Serializable]
	public class IAPTransactionData : MonoBehaviour
	{
		[SerializeField]
		public readonly string recieptID;
		[SerializeField]
		public readonly long buyAmount;

		public IAPTransactionData(string recieptID, long amount)
		{
			this.recieptID = recieptID;
			this.buyAmount = amount;
		}

		/// <summary>
		/// Two records are equal only when both the receipt id and the amount match.
		/// </summary>
		public override bool Equals(object obj)
		{
			IAPTransactionData other = obj as IAPTransactionData;
			if (recieptID != other.recieptID)
				return false;
			if (buyAmount != other.buyAmount)
				return false;

			return true;
		}

		public override int GetHashCode()
		{
			int toReturn = 0;
			foreach (char ch in recieptID.ToList())
				toReturn += ch.GetHashCode();
			toReturn += (int)buyAmount;
			return -1;
		}
	}
}
