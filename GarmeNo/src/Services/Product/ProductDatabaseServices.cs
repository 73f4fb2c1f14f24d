/*
 * Reads and writes products, their per-outlet stock rows and variant stock rows through one Entity
 * Framework context owned by each instance. Methods either return a tracked entity, return a
 * query, or save a change and report success as a bool. Every call is wrapped so that an exception
 * raised inside it goes to Track and the method returns null or false. Queries returned as
 * IEnumerable run only when the caller enumerates them, so that must happen before Dispose
 * releases the context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using GarmeNo.DataAccess;
using GarmeNo.Helpers;
using GarmeNo.Models;
namespace GarmeNo.Services.Product
{
	public class ProductDatabaseServices : IDisposable
	{
		/// <summary>
		/// Created once in the constructor and shared by every method, so entities loaded by one
		/// call stay tracked for later calls on the same instance.
		/// </summary>
		DatabaseContext dbContext;

		public ProductDatabaseServices()
		{
			dbContext = new DatabaseContext();
		}

		public IEnumerable<ProductDto> GetAllProducts()
		{
			try
			{
				return dbContext.Products.AsEnumerable();
			}
			catch (Exception ex) { ex.Track(); }
			return null;
		}

		public ProductDto GetProductById(int id)
		{
			try
			{
				return dbContext.Products.Find(id);
			}
			catch (Exception ex) { ex.Track(); }
			return null;
		}

		/// <summary>
		/// Loads one product with its outlet, its attributes and their values, and its variants
		/// with their attribute values and outlet. ProductVarients is included twice so that each
		/// of the two ThenInclude branches can hang off it. Returns null if no product has the id.
		/// </summary>
		public ProductDto GetProductWithVarientsById(int id)
		{
			try
			{
				return dbContext.Products
										.Include(x => x.ProductOutlet)
										.Include(x => x.ProductAttributes)
										.ThenInclude(x => x.ProductAttributeValues)
										.Include(x => x.ProductVarients)
										.ThenInclude(x => x.VariantAttributesValues)
										.Include(x => x.ProductVarients)
										.ThenInclude(x => x.VariantOutlet)
										.Where(x => x.Id == id).FirstOrDefault();
			}
			catch (Exception ex) { ex.Track(); }
			return null;
		}

		public ProductDto GetProductWithOutletById(int id)
		{
			try
			{
				return dbContext.Products
										.Include(x => x.ProductOutlet)
										.Where(x => x.Id == id).FirstOrDefault();
			}
			catch (Exception ex) { ex.Track(); }
			return null;
		}

		/// <summary>
		/// Loads the product's direct related collections only, one level deep; unlike the variant
		/// query, it does not load attribute values or the variants' own children.
		/// </summary>
		public ProductDto GetProductAllDetailById(int id)
		{
			try
			{
				return dbContext.Products
							.Include(x => x.ProductOutlet)
							.Include(x => x.ProductAttributes)
							.Include(x => x.ProductCategories)
							.Include(x => x.ProductExtras)
							.Include(x => x.ProductExtras)
							.Include(x => x.ProductVarients)
							.Include(x => x.ProductTags)
							.Where(x => x.Id == id).FirstOrDefault();
			}
			catch (Exception ex) { ex.Track(); }
			return null;
		}

		/// <summary>
		/// Replaces products wholesale. Rows whose ids appear in the list are deleted and saved
		/// first, then every given product is inserted and saved. For example, given ids 3 and 5
		/// when only 3 exists, row 3 is removed, then 3 and 5 are inserted. Returns false on an
		/// empty or null list.
		/// </summary>
		public bool UpdateAllProducts(List<ProductDto> products)
		{
			if (products == null || products.Count < 1)
				return false;
			try
			{
				var existingProducts = dbContext.Products.Where(x => products.Select(s => s.Id).Contains(x.Id));
				if (existingProducts != null)
				{
					dbContext.Products.RemoveRange(existingProducts);
					dbContext.SaveChanges();
				}
				dbContext.Products.AddRange(products);
				dbContext.SaveChanges();
				return true;
			}
			catch (Exception ex) { ex.Track(); }
			return false;
		}

		/// <summary>
		/// Same delete-then-insert pattern as UpdateAllProducts, applied to outlet stock rows by
		/// id. Count() enumerates the input once here and the id filter reads it again.
		/// </summary>
		public bool UpdateAllProductStocks(IEnumerable<ProductOutletDto> productstocks)
		{
			if (productstocks == null || productstocks.Count() < 1)
				return false;
			try
			{
				var existingProductstocks = dbContext.ProductOutlets.Where(x => productstocks.Select(s => s.Id).Contains(x.Id));
				if (existingProductstocks != null)
				{
					dbContext.ProductOutlets.RemoveRange(existingProductstocks);
					dbContext.SaveChanges();
				}
				dbContext.ProductOutlets.AddRange(productstocks);
				dbContext.SaveChanges();
				return true;
			}
			catch (Exception ex) { ex.Track(); }
			return false;
		}

		/// <summary>
		/// Upserts one outlet stock row. If a row with the same id exists, each listed field is
		/// copied onto the tracked entity and saved, leaving its Id unchanged; otherwise the given
		/// object itself is added.
		/// </summary>
		public bool UpdateProductStock(ProductOutletDto productOutlet)
		{
			if (productOutlet == null)
				return false;
			try
			{
				ProductOutletDto existingProductStock = dbContext.ProductOutlets.Find(productOutlet.Id);
				if (existingProductStock != null)
				{
					existingProductStock.AvgCostPrice = productOutlet.AvgCostPrice;
					existingProductStock.Awaitingstock = productOutlet.Awaitingstock;
					existingProductStock.Committedstock = productOutlet.Committedstock;
					existingProductStock.CostPrice = productOutlet.CostPrice;
					existingProductStock.IsVisible = productOutlet.IsVisible;
					existingProductStock.Markup = productOutlet.Markup;
					existingProductStock.MinimumSellingPrice = productOutlet.MinimumSellingPrice;
					existingProductStock.OnHandstock = productOutlet.OnHandstock;
					existingProductStock.OutletId = productOutlet.OutletId;
					existingProductStock.PriceExcludingTax = productOutlet.PriceExcludingTax;
					existingProductStock.TaxID = productOutlet.TaxID;
					existingProductStock.SellingPrice = productOutlet.SellingPrice;
					existingProductStock.stock = productOutlet.stock;
					existingProductStock.ReorderLevel = productOutlet.ReorderLevel;
					existingProductStock.ReorderValue = productOutlet.ReorderValue;
					existingProductStock.ProductId = productOutlet.ProductId;

					dbContext.ProductOutlets.Update(existingProductStock);
					dbContext.SaveChanges();
				}
				else
				{
					dbContext.ProductOutlets.Add(productOutlet);
					dbContext.SaveChanges();
				}
				return true;
			}
			catch (Exception ex) { ex.Track(); }
			return false;
		}

		/// <summary>
		/// Same upsert as UpdateProductStock, copying the same fields, but against the variant
		/// stock table.
		/// </summary>
		public bool UpdateVariantProductStock(VariantProductOutletDto productOutlet)
		{
			if (productOutlet == null)
				return false;
			try
			{
				VariantProductOutletDto existingProductStock = dbContext.VariantProductOutlets.Find(productOutlet.Id);
				if (existingProductStock != null)
				{
					existingProductStock.AvgCostPrice = productOutlet.AvgCostPrice;
					existingProductStock.Awaitingstock = productOutlet.Awaitingstock;
					existingProductStock.Committedstock = productOutlet.Committedstock;
					existingProductStock.CostPrice = productOutlet.CostPrice;
					existingProductStock.IsVisible = productOutlet.IsVisible;
					existingProductStock.Markup = productOutlet.Markup;
					existingProductStock.MinimumSellingPrice = productOutlet.MinimumSellingPrice;
					existingProductStock.OnHandstock = productOutlet.OnHandstock;
					existingProductStock.OutletId = productOutlet.OutletId;
					existingProductStock.PriceExcludingTax = productOutlet.PriceExcludingTax;
					existingProductStock.TaxID = productOutlet.TaxID;
					existingProductStock.SellingPrice = productOutlet.SellingPrice;
					existingProductStock.stock = productOutlet.stock;
					existingProductStock.ReorderLevel = productOutlet.ReorderLevel;
					existingProductStock.ReorderValue = productOutlet.ReorderValue;
					existingProductStock.ProductId = productOutlet.ProductId;

					dbContext.VariantProductOutlets.Update(existingProductStock);
					dbContext.SaveChanges();
				}
				else
				{
					dbContext.VariantProductOutlets.Add(productOutlet);
					dbContext.SaveChanges();
				}
				return true;
			}
			catch (Exception ex) { ex.Track(); }
			return false;
		}

		/// <summary>
		/// Replaces a product rather than editing it: any existing row with the id is deleted and
		/// saved, then the given object is inserted and saved as a separate step.
		/// </summary>
		public bool UpdateProduct(ProductDto product)
		{
			if (product == null)
				return false;
			try
			{
				var existingProduct = dbContext.Products.Find(product.Id);
				if (existingProduct != null)
				{
					dbContext.Products.Remove(existingProduct);
					dbContext.SaveChanges();
				}
				dbContext.Products.Add(product);
				dbContext.SaveChanges();
				return true;
			}
			catch (Exception ex) { ex.Track(); }
			return false;
		}

		/// <summary>
		/// Returns one page of active top-level products, meaning ParentId is null or 0, that
		/// belong to the category. Skip and Take page the results: skip 30 with count 30 gives
		/// items 31 to 60. Outlet, outlets and variants are loaded with each product when the query
		/// runs.
		/// </summary>
		public IEnumerable<ProductDto> GetAllProductsByCategoryId(int categoryId, int skip = 0, int count = 30)
		{
			try
			{
				return dbContext.Products
						.Where(x => x.IsActive && (x.ParentId == null || x.ParentId == 0) && x.ProductCategories.Any(c => c.CategoryId == categoryId))
						.Skip(skip)
						.Take(count)
						.Include(x => x.ProductOutlet)
						.Include(x => x.ProductOutlets)
						.Include(x => x.ProductVarients);
			}
			catch (Exception ex) { ex.Track(); }
			return null;
		}
		/// <summary>
		/// Returns a query of the product's extras; an unknown id gives an empty sequence, not
		/// null.
		/// </summary>
		public IEnumerable<ProductExtraDto> GetProductExtrasByProductId(int productId)
		{
			try
			{
				return dbContext.ProductExtras.Where(x => x.ProductId == productId);
			}
			catch (Exception ex) { ex.Track(); }
			return null;
		}
		public IEnumerable<ProductTagDto> GetProductTagsByProductsId(int productId)
		{
			try
			{
				return dbContext.ProductTags.Where(x => x.ProductId == productId);
			}
			catch (Exception ex) { ex.Track(); }
			return null;
		}

		/// <summary>
		/// Case-insensitive substring search over name, SKU and barcode; a product matches if any
		/// one of the three contains the keyword. Null or empty input returns null rather than an
		/// empty sequence.
		/// </summary>
		public IEnumerable<ProductDto> SearchProductsByKeyword(string name_barcode_sku)
		{
			try
			{
				if (string.IsNullOrEmpty(name_barcode_sku))
					return null;
				// Lowered once here, and each column is lowered inside the query, so both sides
				// are compared in lower case.
				name_barcode_sku = name_barcode_sku.ToLower();
				return dbContext.Products
						.Where(x => x.Name.ToLower().Contains(name_barcode_sku)
								|| x.Sku.ToLower().Contains(name_barcode_sku)
								|| x.BarCode.ToLower().Contains(name_barcode_sku));
			}
			catch (Exception ex) { ex.Track(); }
			return null;
		}
		/// <summary>
		/// Returns true only when the product was found and the delete was saved; a missing id or a
		/// failure gives false.
		/// </summary>
		public bool DeleteProductById(int productId)
		{
			try
			{
				var existingProduct = dbContext.Products.Find(productId);
				if (existingProduct != null)
				{
					dbContext.Remove(existingProduct);
					dbContext.SaveChanges();
					return true;
				}
			}
			catch (Exception ex) { ex.Track(); }
			return false;
		}
		/// <summary>
		/// Exact, case-sensitive barcode match; when several products share a barcode, the first
		/// one the database returns is used.
		/// </summary>
		public ProductDto GetProductByBarcode(string barcode)
		{
			try
			{

				return dbContext.Products
					.Where(x => x.BarCode == barcode)
					.FirstOrDefault();
			}
			catch (Exception ex) { ex.Track(); }
			return null;
		}
		/// <summary>
		/// Gives one stock row for the product, the first the database returns, even if the product
		/// has rows in several outlets.
		/// </summary>
		public ProductOutletDto GetProductOutletByProductId(int productId)
		{
			try
			{
				return dbContext.ProductOutlets.Where(x => x.ProductId == productId).FirstOrDefault();
			}
			catch (Exception ex) { ex.Track(); }
			return null;
		}

		public IEnumerable<ProductOutletDto> GetProductOutlets()
		{
			try
			{
				// Returns the whole table as an unfiltered query, loaded only when enumerated.
				return dbContext.ProductOutlets;
			}
			catch (Exception ex) { ex.Track(); }
			return null;
		}
		/// <summary>
		/// Releases the shared context; queries handed out earlier cannot be enumerated after this.
		/// </summary>
		public void Dispose()
		{
			dbContext.Dispose();
		}
	}
}
