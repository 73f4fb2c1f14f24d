// Stand-in for the shop's back office: the state it keeps. Loaded once from data.json at start and
// changed in memory by the requests; nothing is written back to the file.
using System.Text.Json;

namespace GarmeNo.Server
{
    public class ShopData
    {
        public Tenant Tenant { get; set; }
        public List<User> Users { get; set; } = new List<User>();
        public List<Outlet> Outlets { get; set; } = new List<Outlet>();
        public List<Product> Products { get; set; } = new List<Product>();
        public List<StockTake> StockTakes { get; set; } = new List<StockTake>();
        public List<PurchaseOrder> PurchaseOrders { get; set; } = new List<PurchaseOrder>();

        // Not in data.json: what the requests leave behind.
        public Dictionary<string, int> Tokens { get; } = new Dictionary<string, int>();
        public List<string> PasswordResets { get; } = new List<string>();
        public List<string> SupportRequests { get; } = new List<string>();

        public static ShopData Load(string path)
        {
            var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip };
            var data = JsonSerializer.Deserialize<ShopData>(File.ReadAllText(path), options);
            if (data.Tenant == null)
            {
                throw new InvalidDataException(path + " has no tenant");
            }
            return data;
        }

        public User FindUser(string nameOrEmail)
        {
            if (string.IsNullOrWhiteSpace(nameOrEmail))
            {
                return null;
            }
            var key = nameOrEmail.Trim();
            return Users.FirstOrDefault(u => string.Equals(u.UserName, key, StringComparison.OrdinalIgnoreCase)
                || string.Equals(u.EmailAddress, key, StringComparison.OrdinalIgnoreCase));
        }

        public string IssueToken(User user)
        {
            var token = Convert.ToHexString(System.Security.Cryptography.RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
            Tokens[token] = user.Id;
            return token;
        }

        public User UserOfToken(string token)
        {
            if (token != null && Tokens.TryGetValue(token, out var userId))
            {
                return Users.FirstOrDefault(u => u.Id == userId);
            }
            return null;
        }

        public Outlet FindOutlet(int id) => Outlets.FirstOrDefault(o => o.Id == id);

        public Product FindProduct(int id) => Products.FirstOrDefault(p => p.Id == id);

        public string OutletName(int id) => FindOutlet(id)?.Name ?? "";

        public int NextStockTakeLineId() => StockTakes.SelectMany(s => s.Lines).Select(l => l.Id).DefaultIfEmpty(0).Max() + 1;
    }

    public class Tenant
    {
        public int Id { get; set; }
        public string TenancyName { get; set; }
        public int EditionId { get; set; }
        public string EditionName { get; set; }
    }

    public class User
    {
        public int Id { get; set; }
        public string UserName { get; set; }
        public string EmailAddress { get; set; }
        public string FullName { get; set; }
        public string Password { get; set; }
        public List<string> Permissions { get; set; } = new List<string>();
    }

    public class Outlet
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class Product
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Sku { get; set; }
        public string Barcode { get; set; }

        // On-hand stock by outlet id; a product belongs to the outlets listed here.
        public Dictionary<int, double> Stock { get; set; } = new Dictionary<int, double>();

        public double StockAt(int outletId) => Stock.TryGetValue(outletId, out var qty) ? qty : 0;
    }

    public class StockTake
    {
        public int Id { get; set; }
        public int OutletId { get; set; }
        public string RefName { get; set; }
        public int Status { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreationTime { get; set; }
        public bool IsFullCount { get; set; }
        public bool IsInventoryLocked { get; set; }
        public int LockRule { get; set; }
        public List<StockTakeLine> Lines { get; set; } = new List<StockTakeLine>();
    }

    public class StockTakeLine
    {
        public int Id { get; set; }
        public int ProductId { get; set; }
        public double Recorded { get; set; }
        public double ActualCounted { get; set; }
        public bool Iscounted { get; set; }
    }

    public class PurchaseOrder
    {
        public int Id { get; set; }
        public string RefNumber { get; set; }
        public int OutletId { get; set; }
        public string SupplierName { get; set; }
        public int Status { get; set; }
        public DateTime CreationTime { get; set; }
        public string CreatedBy { get; set; }
        public List<PurchaseOrderLine> Lines { get; set; } = new List<PurchaseOrderLine>();
    }

    public class PurchaseOrderLine
    {
        public int Id { get; set; }
        public int ProductId { get; set; }
        public double Quantity { get; set; }
        public double ReceivedQty { get; set; }
        public double Price { get; set; }
    }
}
