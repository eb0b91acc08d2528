// Stand-in for the billing service behind UnityEngine.Purchasing. No store can be reached here: every
// purchase comes back unpaid (Failed), and only a test's own call to AnswerPaid makes it answer paid.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum PurchaseResult { Paid, Failed }

    public class Product
    {
        public string id;
        public string localizedPriceString;
    }

    public static class Store
    {
        static readonly Dictionary<string, Product> products = new Dictionary<string, Product>();
        static bool answerPaid;

        /// <summary>For tests only: the store answers paid from now on.</summary>
        public static void AnswerPaid(bool paid) { answerPaid = paid; }

        public static void AddProduct(string id, string price)
        {
            products[id] = new Product { id = id, localizedPriceString = price };
        }

        public static Product WithID(string id)
        {
            Product p;
            return products.TryGetValue(id, out p) ? p : null;
        }

        public static PurchaseResult InitiatePurchase(string id)
        {
            PurchaseResult result = answerPaid && products.ContainsKey(id) ? PurchaseResult.Paid : PurchaseResult.Failed;
            Debug.Log("Store purchase " + id + ": " + result);
            return result;
        }
    }
}
