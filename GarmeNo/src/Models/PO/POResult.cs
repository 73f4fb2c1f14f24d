/*
 * POResult pairs a totalCount with an observable collection of POResultItem summaries, so bound
 * lists react when entries are added or removed. Each item describes a purchase order with decimal
 * money fields, aggregated sums and counts, and a status typed as POOrderStatus. No constructor
 * runs, so items is null until it is assigned.
 */
using GarmeNo.Models.Enum;
using System;
using System.Collections.ObjectModel;

namespace GarmeNo.Models.PO
{
    public class POResult
    {
        /// <summary>
        /// Kept separate from items, and nothing here keeps it equal to items.Count.
        /// </summary>
        public int totalCount { get; set; }
        public ObservableCollection<POResultItem> items { get; set; }
    }

    public class POResultItem
    {
        public string createdBy { get; set; }
        public int outletId { get; set; }
        public string outletName { get; set; }
        public object outletAddress { get; set; }
        public object outlelEmail { get; set; }
        public object outlelPhone { get; set; }
        public string poNumber { get; set; }
        public DateTime poDate { get; set; }
        public DateTime dueDate { get; set; }
        public int supplierId { get; set; }
        public string supplierName { get; set; }
        public object supplierAddress { get; set; }
        public object supplierPostalAddress { get; set; }
        public string supplierEmail { get; set; }
        public object supplierPhone { get; set; }
        public string refNumber { get; set; }
        /// <summary>
        /// Typed as POOrderStatus, so the numeric code maps onto enum members; statusName is typed
        /// object and may hold any value or null.
        /// </summary>
        public POOrderStatus status { get; set; }
        public object statusName { get; set; }
        public bool taxInclusive { get; set; }
        public bool applyTaxAfterDiscount { get; set; }
        public bool discountIsAsPercentage { get; set; }
        public decimal discountValue { get; set; }
        public decimal totalDiscount { get; set; }
        public decimal totalTax { get; set; }
        public decimal totalShippingCost { get; set; }
        public int shippingTaxId { get; set; }
        public decimal shippingTaxRate { get; set; }
        public string shippingTaxName { get; set; }
        public decimal shippingTaxAmount { get; set; }
        public decimal otherCharges { get; set; }
        public decimal roundingAmount { get; set; }
        public decimal subTotal { get; set; }
        public decimal netAmount { get; set; }
        public object note { get; set; }
        public bool cannotBeModified { get; set; }
        public DateTime creationTime { get; set; }
        public DateTime lastModificationTime { get; set; }
        public int thirdPartySyncStatus { get; set; }
        /// <summary>
        /// The sumOf fields and the two order counts are decimals carried as given; nothing in this
        /// class computes them from other fields.
        /// </summary>
        public decimal sumOftaxAmount { get; set; }
        public decimal sumOftotalAmount { get; set; }
        public decimal sumOfeffectiveAmount { get; set; }
        public decimal sumOfPrice { get; set; }
        public decimal sumOfQty { get; set; }
        public decimal tobeSentOrders { get; set; }
        public decimal tobeRecieveOrders { get; set; }
        public bool isActive { get; set; }
        public int id { get; set; }
    }
}
