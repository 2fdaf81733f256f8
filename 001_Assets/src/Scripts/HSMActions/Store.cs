using System;
using System.Collections.Generic;
using System.Linq;

namespace Elvevik.iAP
{
    /// <summary>
    /// The game's in-app store: the products on sale, bought and restored through the platform's billing service.
    /// Every purchase and every restored purchase ends in TransactionFinished.
    /// </summary>
    public class Store : MonoSingleton<Store>
    {
        [Serializable]
        public class Product
        {
            public string ProductIdentifier;
            public string Price;
            public string CurrencyCode;
        }

        public enum TransactionResult
        {
            Succeeded,
            Failed,
            Cancelled
        }

        public class Transaction
        {
            public string ID;
            public Product PurchasedProduct;
            public TransactionResult Result;
        }

        public event Action<Transaction> TransactionFinished;
        public event Action RestoreFinished;
        public event Action RestoreFailed;
        public event Action InitSuccessful;
        public event Action InitFailed;

        private List<Product> m_products = new List<Product>();

        public List<Product> Products
        {
            get { return m_products; }
        }

        public bool IsInitalised { get; private set; }

        public bool IsBusy { get; private set; }

        public bool Ready
        {
            get { return IsInitalised && !IsBusy; }
        }

        public void Initialise(List<Product> products)
        {
            m_products = products;
            IsInitalised = true;
            if (InitSuccessful != null)
            {
                InitSuccessful();
            }
        }

        /// <summary>
        /// Buys the product; returns the purchase's id, or null when the store cannot take a purchase now.
        /// </summary>
        public string PurchaseProduct(Product product, int quantity)
        {
            if (!Ready)
            {
                return null;
            }

            IsBusy = true;
            Transaction transaction = new Transaction { ID = Guid.NewGuid().ToString("N"), PurchasedProduct = product };
            transaction.Result = BillingService.Purchase(product.ProductIdentifier, quantity) ? TransactionResult.Succeeded : TransactionResult.Failed;
            IsBusy = false;
            Finish(transaction);
            return transaction.ID;
        }

        public void RestoreCompletedTransactions()
        {
            if (!Ready)
            {
                if (RestoreFailed != null)
                {
                    RestoreFailed();
                }
                return;
            }

            foreach (string id in BillingService.Restore())
            {
                Product product = m_products.Find(p => p.ProductIdentifier == id);
                if (product != null)
                {
                    Finish(new Transaction { ID = Guid.NewGuid().ToString("N"), PurchasedProduct = product, Result = TransactionResult.Succeeded });
                }
            }

            if (RestoreFinished != null)
            {
                RestoreFinished();
            }
        }

        public List<Product> ConvertToBaseProducts<T>(List<T> products) where T : Product
        {
            return products.ConvertAll<Product>(p => p);
        }

        public List<T> ConvertToDerivedProducts<T>(List<Product> products) where T : Product
        {
            return products.OfType<T>().ToList();
        }

        private void Finish(Transaction transaction)
        {
            if (TransactionFinished != null)
            {
                TransactionFinished(transaction);
            }
        }
    }
}
