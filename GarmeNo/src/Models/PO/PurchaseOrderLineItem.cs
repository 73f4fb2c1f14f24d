/*
 * Holds one purchase order line as read from and written to JSON, plus UI-only state marked
 * JsonIgnore. Assigning receivedQty seeds EnteredReceivedQty, which raises a change notification
 * through BaseModel's SetPropertyChanged. TotalReceivedQty adds those two quantities only when it
 * is assigned. Visibility changes reach bindings only through RaiseUpdate.
 */
using Newtonsoft.Json;
using System;

namespace GarmeNo.Models.PO
{
    public class PurchaseOrderLineItem : BaseModel
    {
        public int purchaseOrderId { get; set; }
        public int itemType { get; set; }
        public int productId { get; set; }
        public object parentProductId { get; set; }
        public int sequence { get; set; }
        public string title { get; set; }
        public object description { get; set; }
        public double quantity { get; set; }
        /// <summary>
        /// Newtonsoft serializes public fields by default, so this attribute keeps the backing
        /// field out of the JSON and only receivedQty carries the value.
        /// </summary>
        [JsonIgnore]
        public double _receivedQty;
        public double receivedQty
        {
            get
            {
                return _receivedQty;
            }
            set
            {
                _receivedQty = value;

                // The int cast truncates, so an entered value below one, such as 0.5, counts as
                // empty and is overwritten. Example: on a new item EnteredReceivedQty is 0, so
                // setting receivedQty to 4 makes EnteredReceivedQty 4. Once it reaches 1 or more,
                // later receivedQty assignments leave it unchanged.
                if ((int) EnteredReceivedQty == 0)
                {
                    EnteredReceivedQty = _receivedQty;
                }
            }
        }

        public double updatedReceivedQty { get; set; }
        public double remainingQty { get; set; }
        public double previousQty { get; set; }
        public double price { get; set; }
        public double priceExcludingTax { get; set; }
        public double actualPrice { get; set; }
        public double totalAmount { get; set; }
        public int taxId { get; set; }
        public string taxName { get; set; }
        public double taxRate { get; set; }
        public double taxAmount { get; set; }
        public bool discountIsAsPercentage { get; set; }
        public double discountValue { get; set; }
        public double discountAmount { get; set; }
        public double effectiveAmount { get; set; }
        public object purchaseCode { get; set; }
        public string sku { get; set; }
        public double onHandStock { get; set; }
        public int priceUpdateOptionType { get; set; }
        public bool isItemReceived { get; set; }
        public object supplierCode { get; set; }
        public string poReferenceNo { get; set; }
        public string barCode { get; set; }
        public object saleReferenceNo { get; set; }
        public double sellingPrice { get; set; }
        public double returnedQty { get; set; }
        public bool isDeleted { get; set; }
        public object deleterUserId { get; set; }
        public object deletionTime { get; set; }
        public DateTime? lastModificationTime { get; set; }
        public int? lastModifierUserId { get; set; }
        public DateTime creationTime { get; set; }
        public int creatorUserId { get; set; }
        public int id { get; set; }

        [JsonIgnore]
        public double enteredReceivedQty;
        [JsonIgnore]
        public bool isVisible { get; set; }
        [JsonIgnore]
        public bool IsVisible
        {
            get
            {
                return isVisible;
            }
            // This setter raises no notification, so bindings on IsVisible refresh only when
            // RaiseUpdate is called.
            set
            {
                isVisible = value;
            }
        }


        /// <summary>
        /// Hides the base member of this name and hands its handlers to BaseModel's event, the one
        /// that bindings listen to and RaiseUpdate raises.
        /// </summary>
        public new event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            add { base.PropertyChanged += value; }
            remove { base.PropertyChanged -= value; }
        }

        [JsonIgnore]
        public double EnteredReceivedQty
        {
            get
            {
                return enteredReceivedQty;
            } 
            set
            {
                enteredReceivedQty = value;

                // The notification goes out on BaseModel's event, which is the same event that
                // handlers attached through this class's PropertyChanged are forwarded to.
                SetPropertyChanged("EnteredReceivedQty");
            }
        }

        [JsonIgnore]
        public bool IsCurrentlyUpdate { get; set; }

        public void RaiseUpdate()
        {
            SetPropertyChanged("IsVisible");
        }
        [JsonIgnore]
        private double _totalReceivedQty;
        public double TotalReceivedQty
        {
            get
            {
                return _totalReceivedQty;
            }
            set
            {
                // The assigned value is ignored and the total is recomputed from the current
                // quantities. For example, receivedQty 3 and EnteredReceivedQty 2 give 5. The
                // getter returns the last computed total, so the total is stale until the property
                // is assigned again. This property has no JsonIgnore, so it is serialized.
                _totalReceivedQty = receivedQty + EnteredReceivedQty;
                SetPropertyChanged("TotalReceivedQty");
            }
        }
    }
}
