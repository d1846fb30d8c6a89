using UnityEngine.Purchasing;

/// <summary>
/// A purchase waiting for its receipt check and then for the product to be dispensed.
/// </summary>
public class PurchasedProduct
{
    public string productID;
    public string receipt;
    public Product productObj;
    public bool isValidReceipt;

    public PurchasedProduct(Product product)
    {
        productID = product.definition.id;
        receipt = product.receipt;
        productObj = product;
    }
}
