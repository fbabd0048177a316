using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace IxlaZo.Base
{
    /// <summary>
    /// One item sold in the store: its ID (also the store product ID), name, price text, product
    /// type and whether it is bought.
    /// </summary>
    [Serializable]
    public class BaseItemData
    {
        [SerializeField] private string _name;
        [SerializeField] private string _price;
        [SerializeField] private ProductType _typeOfProduct;
        [SerializeField] private string _id;
        [SerializeField] private bool _isBought;

        private BaseItemData()
        {
        }

        public BaseItemData(string name, string price, ProductType typeOfProduct, string id)
        {
            _name = name;
            _price = price;
            _typeOfProduct = typeOfProduct;
            _id = id;
        }

        /// <summary>
        /// Takes the overlay's item type as a number: Consumable 0, NonConsumable 1, Subscription 2
        /// match the product types, and any other type (Upgrade) is sold as a consumable.
        /// </summary>
        public BaseItemData(string name, string price, int itemType, string id)
            : this(name, price, itemType >= (int)ProductType.Consumable && itemType <= (int)ProductType.Subscription ? (ProductType)itemType : ProductType.Consumable, id)
        {
        }

        public string ID
        {
            get { return _id; }
        }

        public string ItemPrice
        {
            get { return _price; }
        }

        public ProductType TypeOfProduct
        {
            get { return _typeOfProduct; }
        }

        public bool IsBought
        {
            get { return _isBought; }
        }

        public void SetItemBought(bool isBought)
        {
            _isBought = isBought;
        }

        public void SetItemPrice(string price)
        {
            _price = price;
        }
    }
}
