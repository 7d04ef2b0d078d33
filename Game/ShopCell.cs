/*
 * Fills one cell of the shop list from the in-app purchase store. ScrollCellIndex takes the
 * product at the given index in the store controller's product list. It shows that product's
 * localized title and price and rebinds the buy button to its ID. PurchaseButtonClick passes the
 * ID to Purchaser.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class ShopCell : MonoBehaviour
{
    #region Public Fields

    public Button purchaseButton;                                                                   //  Button Click . 
    public Text priceText;                                                                          //  ProductPrice . 
    #endregion
    
    #region Private Fields

    private string m_ProductID;
    public Text titleText;                                                                          //  Product Title . 
    
    #endregion
    private System.Action<string> m_PurchaseCallback;
    
    
    #region Private Methods

    private void ScrollCellIndex(int idx)
    {
        string name = (idx).ToString();
        IStoreController controller = Purchaser.Instance.GetStoreController();
        // idx must lie between 0 and products.all.Length-1. ShopLoader sets the list length to
        // that count.
        Product p = controller.products.all[idx];

        titleText.text = p.metadata.localizedTitle;
        priceText.text = p.metadata.localizedPriceString;

        // Removing old listeners first means a cell that is given a new index buys only its new
        // product.
        purchaseButton.onClick.RemoveAllListeners();                                                //  Button To Buy . 
        purchaseButton.onClick.AddListener(() =>                                                    //  Return Calback . 
        {
            // The lambda captures this call's product, so each rebinding buys the product
            // currently shown.
            PurchaseButtonClick(p.definition.id);
        });

        // The cell's GameObject is named after its list index.
        gameObject.name = name;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// The parameter hides the field of the same name, so the ID comes from the button binding.
    /// </summary>
    public void PurchaseButtonClick(string m_ProductID)
    {
        Purchaser.Instance.Buy(m_ProductID);
    }
    #endregion
}
