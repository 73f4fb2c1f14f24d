/*
 * Holds one purchase order in full: outlet and supplier details, dates, status, tax, discount,
 * shipping and rounding settings, totals, and its line items. Amounts here are double, unlike the
 * decimal fields of POResultItem, and status is a plain int rather than POOrderStatus. Several
 * contact, address and note fields are typed object, so any value, including null, fits them.
 */
using System;
using System.Collections.ObjectModel;

namespace GarmeNo.Models.PO
{
    public class PODetailResult
    {
        public string createdBy { get; set; }
        public int outletId { get; set; }
        public int oldOutletId { get; set; }
        public string outletName { get; set; }
        /// <summary>
        /// Typed object, so code that reads outletAddress must cast it or check its runtime type
        /// before using it.
        /// </summary>
        public object outletAddress { get; set; }
        public string outlelEmail { get; set; }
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
        /// Numeric status code paired with statusName; unlike POResultItem.status it is not mapped
        /// to POOrderStatus, so comparing it with enum members needs a cast.
        /// </summary>
        public int status { get; set; }
        public string statusName { get; set; }
        public bool taxInclusive { get; set; }
        public bool applyTaxAfterDiscount { get; set; }
        public bool discountIsAsPercentage { get; set; }
        public double discountValue { get; set; }
        public double totalDiscount { get; set; }
        public double totalTax { get; set; }
        public double totalShippingCost { get; set; }
        public int shippingTaxId { get; set; }
        public double shippingTaxRate { get; set; }
        public string shippingTaxName { get; set; }
        public double shippingTaxAmount { get; set; }
        public double otherCharges { get; set; }
        public double roundingAmount { get; set; }
        public double subTotal { get; set; }
        public double netAmount { get; set; }
        public object note { get; set; }
        public bool cannotBeModified { get; set; }
        public bool isDuplicate { get; set; }
        public DateTime creationTime { get; set; }
        public DateTime lastModificationTime { get; set; }
        public int outletReferenceNumber { get; set; }
        public int thirdPartySyncStatus { get; set; }
        public int orderFrom { get; set; }
        /// <summary>
        /// ObservableCollection raises change notifications on add and remove, so views bound to
        /// the line items refresh as items change; the collection is null until it is assigned.
        /// </summary>
        public ObservableCollection<PurchaseOrderLineItem> purchaseOrderLineItems { get; set; }
        public int roundingPointOptionType { get; set; }
        public string returnPOReferenceNumber { get; set; }
        public object referenceOrderId { get; set; }
        public bool isFillFromAllOutlets { get; set; }
        public bool isActive { get; set; }
        public int id { get; set; }
    }
}
