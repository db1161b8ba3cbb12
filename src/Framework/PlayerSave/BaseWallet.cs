using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace H.Framework.PlayerSave {
    /// <summary>
    /// Base player currency container. Can be used for container add/remove/merge logic.
    /// </summary>
    [System.Serializable]
    public class BaseWallet : H.Common.AbstractSaveData {

        /// <summary>
        /// currencyAmount can be changed only via AddCurrency, RemoveCurrency &
        /// MergeSave because merging logic is needed to avoid player experiencing differences 
        /// in balance when migrating one devices to another
        /// </summary>
        [SerializeField] [HideInInspector] internal long currencyAmount;
        /// <summary>
        /// Invokes with player total hard currency update
        /// </summary>
        public UnityAction<long> OnCurrencyUpdate;
        /// <summary>
        /// Non-IAP transactions data per device to keep all transactions record during player's lifetime.
        /// Subject to change to per player.
        /// </summary>
        [SerializeField] protected List<TransactionData> transactionsData = new List<TransactionData>();
        /// <summary>
        /// IAP transactions data record to keep all transactions record during player's lifetime.
        /// </summary>
        [SerializeField] protected List<IAPTransactionData> iapTransactionsData = new List<IAPTransactionData>();
        /// <summary>
        /// Keep track of currency transactions during single gameplay
        /// </summary>
        private long currencySinceGameplayStart;

        /// <summary>
        /// Add in-app currency amount to player's pool.
        /// </summary>
        /// <param name="amount">Amount to add.</param>
        /// <returns>Total player amount after operation.</returns>
        public long AddCurrency(long amount) {
            return UpdateCurrency(amount, true);
        }
        /// <summary>
        /// Add IAP currency amount to player's pool
        /// </summary>
        /// <param name="amount">Amount to add.</param>
        /// <returns>Total player amount after operation.</returns>
        public long AddIAPCurrency(long amount) {
            return UpdateCurrency(amount, false);
        }
        /// <summary>
        /// Remove in-app currency amount from player's pool
        /// </summary>
        /// <param name="amount">Amount to remove</param>
        /// <returns>Total player amount after operation.</returns>
        public long RemoveCurrency(long amount) {
            return UpdateCurrency(-amount, true);
        }

        /// <summary>Get currency amount changed sinde last gameplay start</summary>
        /// <returns>The currency since gameplay start.</returns>
        internal long GetCurrencySinceGameplayStart() {
            return currencySinceGameplayStart;
        }

        /// <summary>Reset the currency counter on gameplay start</summary>
        internal void ResetCurrencyOnGameplayStart() {
            this.currencySinceGameplayStart = 0L;
        }

        /// <summary>
        /// recordTransaction is false for IAP amounts because those are kept in iapTransactionsData
        /// per receipt. The session counter is updated in both cases.
        /// </summary>
        protected long UpdateCurrency(long amount, bool recordTransaction = true) {
            this.currencyAmount += amount;
            if (OnCurrencyUpdate != null) {
                OnCurrencyUpdate(currencyAmount);
            }
            if (recordTransaction) {
                RecordTransactionData(amount);
            }
            this.currencySinceGameplayStart += amount;
            SaveLocally();
            return this.currencyAmount;
        }

        /// <summary>
        /// Sets the balance without recording a transaction or saving. It is used when the balance
        /// is rebuilt from the records.
        /// </summary>
        protected long SetCurrency(long amount) {
            this.currencyAmount = amount;
            if (OnCurrencyUpdate != null) {
                OnCurrencyUpdate(currencyAmount);
            }
            return this.currencyAmount;
        }

        public List<TransactionData> TransactionsData {
            get {
                return this.transactionsData;
            }
            set {
                this.transactionsData = value;
            }

        }

        public List<IAPTransactionData> IAPTransactionsData {
            get {
                return this.iapTransactionsData;
            }
            set {
                this.iapTransactionsData = value;
            }

        }

        /// <summary>
        /// Keeps one running balance per device. Merging picks, per device, the record with the
        /// most transactions, so a device's total must stay cumulative.
        /// </summary>
        public void RecordTransactionData(long transactionValue) {
            string deviceID = H.Internal.DeviceDataHelper.AppDeviceID;
            var transaction = transactionsData.Find(x => x.DeviceID == deviceID);
            if (transaction == null) {
                transaction = new TransactionData(deviceID, transactionValue);
                transactionsData.Add(transaction);
            } else {
                transaction.Balance += transactionValue;
            }
        }

        public void RecordIAPTransactionData(string recieptID, long transactionValue) {
            IAPTransactionData iapTransaction = new IAPTransactionData(recieptID, transactionValue);
            iapTransactionsData.Add(iapTransaction);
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
        public override void MergeSave(H.Common.AbstractSaveData mergeWith) {
            // The balance is rebuilt from the merged records instead of being summed, so the same
            // history seen on two devices is not counted twice.
            this.currencyAmount = 0;

            long iapCurrency = 0;
            long otherCurrency = 0;

            // The longer list becomes the merge base and is extended in place. Whichever wins,
            // iapTransactionsData ends up holding a copy of the merged list.
            if ((mergeWith as BaseWallet).IAPTransactionsData.Count >= IAPTransactionsData.Count) {
                iapCurrency = GetIAPTotalValue((mergeWith as BaseWallet).IAPTransactionsData, IAPTransactionsData);
            } else {
                iapCurrency = GetIAPTotalValue(IAPTransactionsData, (mergeWith as BaseWallet).IAPTransactionsData);
            }


            // Unlike the IAP merge, transactionsData is left pointing at the chosen list itself,
            // which may be the other save's list.
            if ((mergeWith as BaseWallet).TransactionsData.Count >= TransactionsData.Count) {
                otherCurrency = GetOtherTotalValue((mergeWith as BaseWallet).TransactionsData, TransactionsData);
            } else {
                otherCurrency = GetOtherTotalValue(TransactionsData, (mergeWith as BaseWallet).TransactionsData);
            }

            // Example: device A with balance 50 and device B with 30, plus receipts worth 100,
            // gives 180. No update event fires here. RefreshWallet raises it.
            this.currencyAmount = otherCurrency + iapCurrency;
        }

        public virtual void RefreshWallet() {

            long otherCurrency = GetOtherTotalValue(TransactionsData);
            long iapCurrency = GetIAPTotalValue(IAPTransactionsData);

            SetCurrency(otherCurrency + iapCurrency);
        }

        private long GetOtherTotalValue(List<TransactionData> transactions) {
            long total = 0;
            foreach (var item in transactions) {
                total += item.Balance;
            }
            return total;
        }

        private long GetIAPTotalValue(List<IAPTransactionData> iapTransactions) {
            long total = 0;
            foreach (var item in iapTransactions) {
                total += item.buyAmount;
            }
            return total;
        }

        /// <summary>
        /// Per device, the record with the larger Transactions count wins; on a tie the mergeTo
        /// record stays. Devices found only in mergeFrom are added.
        /// </summary>
        private long GetOtherTotalValue(List<TransactionData> mergeTo, List<TransactionData> mergeFrom) {
            long total = 0;
            List<TransactionData> selectedTransactionsList = mergeTo;
            foreach (var transaction in mergeFrom) {
                var selectedTransaction = selectedTransactionsList.FindIndex(x => x.DeviceID == transaction.DeviceID);
                if (selectedTransaction >= 0) {
                    if (selectedTransactionsList[selectedTransaction].Transactions < transaction.Transactions) {
                        selectedTransactionsList[selectedTransaction] = transaction;
                    }
                } else {
                    selectedTransactionsList.Add(transaction);
                }
            }
            foreach (var item in selectedTransactionsList) {
                total += item.Balance;
            }
            transactionsData = selectedTransactionsList;
            return total;
        }

        private long GetIAPTotalValue(List<IAPTransactionData> mergeTo, List<IAPTransactionData> mergeFrom) {
            long total = 0;
            List<IAPTransactionData> selectedTransactionsList = mergeTo;
            foreach (var transaction in mergeFrom) {
                // Duplicates are detected through Contains, so this depends on how
                // IAPTransactionData defines equality.
                if (!selectedTransactionsList.Contains(transaction)) {
                    selectedTransactionsList.Add(transaction);
                }
            }
            foreach (var item in selectedTransactionsList) {
                total += item.buyAmount;
            }
            iapTransactionsData = new List<IAPTransactionData>(selectedTransactionsList);
            return total;
        }

        /// <summary>
        /// Saves save locally.
        /// </summary>
        public override void SaveLocally() {
        }
    }
}
