using UnityEngine.Purchasing;

namespace Anal
{
    /// <summary>
    /// One purchase as the analytics providers report it; prices are kept as text.
    /// </summary>
    public class PurchaseData
    {
        public string itemUniqueID;
        public string itemName;
        public string itemIndividualPrice;
        public string transactionID;
        public string transactionRevenue;
        public string transactionCurrencyCode;
        public string transactionAffiliation;
        public string extraInfo;

        /// <summary>
        /// One item per purchase, so the revenue equals the item price.
        /// </summary>
        public PurchaseData FromProduct(Product product)
        {
            itemUniqueID = product.definition.id;
            itemName = product.metadata.localizedTitle;
            itemIndividualPrice = product.metadata.localizedPrice.ToString();
            transactionRevenue = itemIndividualPrice;
            transactionCurrencyCode = product.metadata.isoCurrencyCode;
            transactionID = product.transactionID;
            transactionAffiliation = GooglePlay.Name;
            return this;
        }
    }
}
