// Stand-in for the shop's back office (the web server the phone app signs in to and posts to).
// A small local server: it answers the paths the app calls, in the app's JSON shapes,
// from in-memory state loaded at start from data.json. The app reaches it as its HTTP proxy, so
// request lines arrive in absolute form; Kestrel routes them on their path and the host is ignored.
// Listens on http://127.0.0.1:5080 unless --urls says otherwise.
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using GarmeNo.Server;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.ClearProviders();
if (string.IsNullOrEmpty(builder.Configuration["urls"]))
{
    builder.WebHost.UseUrls("http://127.0.0.1:5080");
}

var dataPath = Path.Combine(AppContext.BaseDirectory, "data.json");
if (!File.Exists(dataPath))
{
    dataPath = Path.Combine(builder.Environment.ContentRootPath, "data.json");
}
var shop = ShopData.Load(dataPath);

var app = builder.Build();
var gate = new SemaphoreSlim(1, 1);
var jsonOut = new JsonSerializerOptions(JsonSerializerDefaults.Web) { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
var openPaths = new[] { "/api/Account", "/Account/SendPasswordResetLink", "/api/services/app/shop/SendEmailToZohoSupport", "/oauth/token" };

app.Lifetime.ApplicationStarted.Register(() =>
    Console.WriteLine($"GarmeNo back office stand-in: store {shop.Tenant.TenancyName}, data {dataPath}, listening on {string.Join(", ", app.Urls)}"));

// One request at a time (the state is plain lists), one log line per request, and the token check.
app.Use(async (ctx, next) =>
{
    await gate.WaitAsync();
    try
    {
        var path = ctx.Request.Path.Value ?? "";
        if (!openPaths.Any(p => string.Equals(p, path.TrimEnd('/'), StringComparison.OrdinalIgnoreCase)))
        {
            var user = shop.UserOfToken(BearerToken(ctx.Request.Headers.Authorization.ToString()));
            if (user == null)
            {
                ctx.Response.StatusCode = 401;
                await ctx.Response.WriteAsJsonAsync(new { success = false, result = (object)null, error = new { message = "Current user did not login to the application!", details = (string)null }, unAuthorizedRequest = true }, jsonOut);
                Log(ctx, null);
                return;
            }
            ctx.Items["user"] = user;
        }
        try
        {
            await next();
        }
        catch (Exception ex) when (!ctx.Response.HasStarted)
        {
            Console.WriteLine("  " + ex);
            ctx.Response.Clear();
            ctx.Response.StatusCode = 500;
            await ctx.Response.WriteAsJsonAsync(new { success = false, result = (object)null, error = new { message = "An internal error occurred", details = ex.Message }, unAuthorizedRequest = false }, jsonOut);
        }
        Log(ctx, ctx.Items["user"] as User);
    }
    finally
    {
        gate.Release();
    }
});

// Sign-in. A failed sign-in is a business failure (500 with the envelope), never a 401.
app.MapPost("/api/Account", async (HttpContext ctx) =>
{
    var body = await Body(ctx);
    var user = shop.FindUser(Str(body, "UsernameOrEmailAddress"));
    if (!string.Equals(Str(body, "TenancyName")?.Trim(), shop.Tenant.TenancyName, StringComparison.OrdinalIgnoreCase)
        || user == null || user.Password != Str(body, "Password"))
    {
        return Fail("Login failed!", "Invalid user name or password");
    }
    ctx.Items["user"] = user;
    return Ok(shop.IssueToken(user));
});

// Token renewal, form-encoded. The stored token arrives raw ("bearer xyz") in Authorization.
app.MapPost("/oauth/token", async (HttpContext ctx) =>
{
    var form = ctx.Request.HasFormContentType ? await ctx.Request.ReadFormAsync() : FormCollection.Empty;
    var user = shop.UserOfToken(BearerToken(ctx.Request.Headers.Authorization.ToString()));
    if (user == null && string.Equals(form["storename"].ToString().Trim(), shop.Tenant.TenancyName, StringComparison.OrdinalIgnoreCase)
        && int.TryParse(form["user_id"], NumberStyles.Integer, CultureInfo.InvariantCulture, out var userId))
    {
        user = shop.Users.FirstOrDefault(u => u.Id == userId);
    }
    if (user == null)
    {
        return Results.Json(new { error = "invalid_grant", error_description = "Unknown token, store or user" }, jsonOut, statusCode: 400);
    }
    ctx.Items["user"] = user;
    return Results.Json(new { access_token = shop.IssueToken(user), token_type = "bearer" }, jsonOut);
});

// A user of the store by user name or email, %-encoded in the query; a '+' is kept as is.
app.MapPost("/api/services/app/user/GetUserByUserNameOrEmail", (HttpContext ctx) =>
{
    var name = RawQueryValue(ctx, "name");
    var user = shop.FindUser(name);
    if (user == null)
    {
        return Fail("User not found", "There is no user named " + name);
    }
    return Ok(new
    {
        id = user.Id,
        emailAddress = user.EmailAddress,
        fullName = user.FullName,
        userName = user.UserName,
        profilePictureId = (Guid?)null,
        grantedPermissionNames = user.Permissions
    });
});

// The store's subscription, always one that has ended (yesterday); no data or option changes it.
app.MapPost("/api/services/app/edition/GetAccountDetail", () => Ok(new
{
    tenantId = shop.Tenant.Id,
    subscriptionEndDateUtc = DateTime.UtcNow.Date.AddDays(-1),
    edition = new { tenantId = shop.Tenant.Id, id = shop.Tenant.EditionId, displayName = shop.Tenant.EditionName }
}));

// Password reset link; only recorded here.
app.MapPost("/Account/SendPasswordResetLink", async (HttpContext ctx) =>
{
    var body = await Body(ctx);
    var tenancy = Str(body, "TenancyName")?.Trim();
    var email = Str(body, "EmailAddress")?.Trim();
    if (!string.Equals(tenancy, shop.Tenant.TenancyName, StringComparison.OrdinalIgnoreCase))
    {
        return Fail("Store not found", "There is no store named " + tenancy);
    }
    if (string.IsNullOrEmpty(email) || !shop.Users.Any(u => string.Equals(u.EmailAddress, email, StringComparison.OrdinalIgnoreCase)))
    {
        return Fail("Email not found", "No user of this store has the email address " + email);
    }
    shop.PasswordResets.Add(tenancy + " " + email);
    Console.WriteLine($"  password reset link for {email} at {tenancy} (request {shop.PasswordResets.Count})");
    return Ok(null);
});

// "get in touch" form; only recorded here.
app.MapPost("/api/services/app/shop/SendEmailToZohoSupport", async (HttpContext ctx) =>
{
    var body = await Body(ctx);
    shop.SupportRequests.Add(body.ToJsonString());
    return Ok(null);
});

// Outlets for the pickers.
app.MapPost("/api/services/app/outlet/GetOutletsForCombobox", () => Ok(new
{
    totalCount = shop.Outlets.Count,
    items = shop.Outlets.Select((o, i) => new { value = o.Id, displayText = o.Name, isSelected = i == 0 }).ToList()
}));

// Stock takes, newest first. status=0 is every status, another number that status only.
app.MapPost("/api/services/app/stockTake/GetStockTakes", async (HttpContext ctx) =>
{
    var body = await Body(ctx);
    var status = QueryInt(ctx, "status");
    var outletId = Int(body, "outletId");
    var filter = Str(body, "filter");
    var takes = shop.StockTakes
        .Where(s => status == 0 || s.Status == status)
        .Where(s => outletId == 0 || s.OutletId == outletId)
        .Where(s => Has(s.RefName, filter) || Has(shop.OutletName(s.OutletId), filter))
        .OrderByDescending(s => s.CreationTime).ThenByDescending(s => s.Id);
    return Ok(Page(takes, body, StockTakeJson));
});

// The lines of a stock take, counted or not, by product name.
app.MapPost("/api/services/app/stockTake/GetStockTakeDetails", async (HttpContext ctx) =>
{
    var body = await Body(ctx);
    var take = shop.StockTakes.FirstOrDefault(s => s.Id == QueryInt(ctx, "stockTakeId"));
    if (take == null)
    {
        return Fail("Stock take not found");
    }
    var counted = QueryBool(ctx, "isCounted");
    var filter = Str(body, "filter");
    var lines = take.Lines
        .Where(l => counted == null || l.Iscounted == counted)
        .Where(l => Has(shop.FindProduct(l.ProductId)?.Name, filter) || Has(shop.FindProduct(l.ProductId)?.Barcode, filter))
        .OrderBy(l => shop.FindProduct(l.ProductId)?.Name, StringComparer.OrdinalIgnoreCase).ThenBy(l => l.Id);
    return Ok(Page(lines, body, l => LineJson(take, l)));
});

// One line of a stock take by barcode, or no items.
app.MapPost("/api/services/app/stockTake/GetStockTakeDetailByBarcode", (HttpContext ctx) =>
{
    var take = shop.StockTakes.FirstOrDefault(s => s.Id == QueryInt(ctx, "stockTakeId"));
    if (take == null)
    {
        return Fail("Stock take not found");
    }
    var barcode = ctx.Request.Query["barcode"].ToString().Trim();
    var lines = take.Lines.Where(l => barcode != "" && shop.FindProduct(l.ProductId)?.Barcode == barcode).Take(1).ToList();
    return Ok(new { totalCount = lines.Count, items = lines.Select(l => LineJson(take, l)).ToList() });
});

// A line's count.
app.MapPost("/api/services/app/stockTake/UpdateStockTakeDetail", async (HttpContext ctx) =>
{
    var body = await Body(ctx);
    var (take, line) = FindTakeLine(Int(body, "id"));
    if (line == null)
    {
        return Fail("Stock take line not found");
    }
    if (take.Status != 0)
    {
        return Fail("This stock take is completed");
    }
    var text = (Str(body, "actualCounted") ?? "").Trim().Replace(',', '.');
    if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var count) || count < 0)
    {
        return Fail("Invalid count", "'" + text + "' is not a count");
    }
    line.ActualCounted = count;
    line.Iscounted = count > 0;
    return Ok(null);
});

// A line's count back to nothing.
app.MapPost("/api/services/app/stockTake/DeleteCountFromStockTake", (HttpContext ctx) =>
{
    var (take, line) = FindTakeLine(QueryInt(ctx, "id"));
    if (line == null)
    {
        return Fail("Stock take line not found");
    }
    if (take.Status != 0)
    {
        return Fail("This stock take is completed");
    }
    line.ActualCounted = 0;
    line.Iscounted = false;
    return Ok(null);
});

// A new stock take: every product of the outlet (full count) or the listed ones (partial).
app.MapPost("/api/services/app/stockTake/CreateStockTake", async (HttpContext ctx) =>
{
    var body = await Body(ctx);
    var outlet = shop.FindOutlet(Int(body, "outletId"));
    var refName = Str(body, "refName")?.Trim();
    if (outlet == null)
    {
        return Fail("Outlet not found", "There is no outlet with id " + Int(body, "outletId"));
    }
    if (string.IsNullOrEmpty(refName))
    {
        return Fail("Reference name is required");
    }
    var isFullCount = Bool(body, "isFullCount");
    var omitZero = Bool(body, "omitZeroInventory");
    List<Product> products;
    if (isFullCount)
    {
        products = shop.Products.Where(p => p.Stock.ContainsKey(outlet.Id)).ToList();
    }
    else
    {
        var ids = IntList(body, "productIds");
        products = shop.Products.Where(p => ids.Contains(p.Id)).ToList();
        if (products.Count == 0)
        {
            return Fail("No products chosen", "A partial count needs at least one product");
        }
    }
    if (omitZero)
    {
        products = products.Where(p => p.StockAt(outlet.Id) > 0).ToList();
    }
    var user = (User)ctx.Items["user"];
    var take = new StockTake
    {
        Id = shop.StockTakes.Select(s => s.Id).DefaultIfEmpty(0).Max() + 1,
        OutletId = outlet.Id,
        RefName = refName,
        Status = 0,
        CreatedBy = user.FullName,
        CreationTime = DateTime.UtcNow,
        IsFullCount = isFullCount,
        IsInventoryLocked = Bool(body, "isInventoryLocked"),
        LockRule = Int(body, "lockRule")
    };
    var lineId = shop.NextStockTakeLineId();
    foreach (var p in products.OrderBy(p => p.Name, StringComparer.OrdinalIgnoreCase))
    {
        take.Lines.Add(new StockTakeLine { Id = lineId++, ProductId = p.Id, Recorded = p.StockAt(outlet.Id) });
    }
    shop.StockTakes.Add(take);
    return Ok(StockTakeJson(take));
});

// Products whose name, SKU or barcode contains the filter, with their stock at the outlet.
app.MapPost("/api/services/app/stock/GetSearchedInventory", async (HttpContext ctx) =>
{
    var body = await Body(ctx);
    var outletId = Int(body, "outletId");
    var filter = Str(body, "filter");
    var omitZero = Bool(body, "omitZeroInventory");
    var items = shop.Products
        .Where(p => outletId == 0 || p.Stock.ContainsKey(outletId))
        .Where(p => !omitZero || (outletId == 0 ? p.Stock.Values.Sum() : p.StockAt(outletId)) > 0)
        .Where(p => Has(p.Name, filter) || Has(p.Sku, filter) || Has(p.Barcode, filter))
        .OrderBy(p => p.Name, StringComparer.OrdinalIgnoreCase)
        .Select(p => new
        {
            displayText = p.Name,
            value = p.Id.ToString(CultureInfo.InvariantCulture),
            entity = "Product",
            parentId = (string)null,
            outletId,
            stock = outletId == 0 ? p.Stock.Values.Sum() : p.StockAt(outletId)
        })
        .ToList();
    return Ok(new { totalCount = items.Count, items });
});

// A new product with its on-hand stock at one outlet.
app.MapPost("/api/services/app/purchaseOrder/CreatePOProduct", async (HttpContext ctx) =>
{
    var body = await Body(ctx);
    var name = Str(body, "productName")?.Trim();
    var barcode = Str(body, "barCode")?.Trim();
    var sku = Str(body, "sku")?.Trim();
    var onHand = Int(body, "onHandstock");
    var outlet = shop.FindOutlet(Int(body, "outletId"));
    if (string.IsNullOrEmpty(name))
    {
        return Fail("Product name is required");
    }
    if (string.IsNullOrEmpty(barcode))
    {
        return Fail("Barcode is required");
    }
    if (outlet == null)
    {
        return Fail("Outlet not found", "There is no outlet with id " + Int(body, "outletId"));
    }
    if (onHand < 0)
    {
        return Fail("Stock on hand cannot be negative");
    }
    if (shop.Products.Any(p => string.Equals(p.Barcode, barcode, StringComparison.OrdinalIgnoreCase)))
    {
        return Fail("Barcode " + barcode + " is already in use");
    }
    if (!string.IsNullOrEmpty(sku) && shop.Products.Any(p => string.Equals(p.Sku, sku, StringComparison.OrdinalIgnoreCase)))
    {
        return Fail("SKU " + sku + " is already in use");
    }
    var product = new Product
    {
        Id = shop.Products.Select(p => p.Id).DefaultIfEmpty(0).Max() + 1,
        Name = name,
        Sku = sku ?? "",
        Barcode = barcode,
        Stock = new Dictionary<int, double> { [outlet.Id] = onHand }
    };
    shop.Products.Add(product);
    return Ok(new { id = product.Id, name = product.Name, sku = product.Sku, barCode = product.Barcode, outletId = outlet.Id, onHandStock = onHand });
});

// Purchase orders, newest first.
app.MapPost("/api/services/app/purchaseOrder/GetPurchaseOrders", async (HttpContext ctx) =>
{
    var body = await Body(ctx);
    var outletId = Int(body, "outletId");
    var statuses = IntList(body, "StatusList");
    var backordersOnly = Bool(body, "toViewBackordersOnly");
    var filter = Str(body, "filter");
    var orders = shop.PurchaseOrders
        .Where(o => outletId == 0 || o.OutletId == outletId)
        .Where(o => statuses.Count == 0 || statuses.Contains(o.Status))
        .Where(o => !backordersOnly || o.Status == 2)
        .Where(o => Has(o.RefNumber, filter) || Has(o.SupplierName, filter))
        .OrderByDescending(o => o.CreationTime).ThenByDescending(o => o.Id);
    return Ok(Page(orders, body, o => OrderJson(o, false)));
});

// One purchase order with its lines.
app.MapPost("/api/services/app/purchaseOrder/GetDetail", async (HttpContext ctx) =>
{
    var body = await Body(ctx);
    var order = shop.PurchaseOrders.FirstOrDefault(o => o.Id == Int(body, "id"));
    return order == null ? Fail("Purchase order not found") : Ok(OrderJson(order, true));
});

// The received total of one line (clamped to 0..quantity); stock and order status follow.
app.MapPost("/api/services/app/purchaseOrder/ReceiveLineItem", async (HttpContext ctx) =>
{
    var body = await Body(ctx);
    var lineId = Int(body, "id");
    var order = shop.PurchaseOrders.FirstOrDefault(o => o.Lines.Any(l => l.Id == lineId));
    if (order == null)
    {
        return Fail("Purchase order line not found");
    }
    if (order.Status == 0)
    {
        return Fail("Purchase order " + order.RefNumber + " is a draft", "A draft order cannot be received");
    }
    var line = order.Lines.First(l => l.Id == lineId);
    var received = Math.Clamp(Double(body, "receivedQty"), 0, line.Quantity);
    var product = shop.FindProduct(line.ProductId);
    if (product != null)
    {
        product.Stock[order.OutletId] = product.StockAt(order.OutletId) + received - line.ReceivedQty;
    }
    line.ReceivedQty = received;
    order.Status = order.Lines.All(l => l.ReceivedQty >= l.Quantity) ? 3 : order.Lines.Any(l => l.ReceivedQty > 0) ? 2 : 1;
    return Ok(null);
});

app.Run();

// Envelopes.

IResult Ok(object result) => Results.Json(new { success = true, result, error = (object)null, unAuthorizedRequest = false }, jsonOut);

IResult Fail(string message, string details = null) =>
    Results.Json(new { success = false, result = (object)null, error = new { message, details = details ?? message }, unAuthorizedRequest = false }, jsonOut, statusCode: 500);

object Page<T>(IEnumerable<T> all, JsonObject body, Func<T, object> shape)
{
    var list = all.ToList();
    var page = list.Skip(Math.Max(0, Int(body, "skipCount")));
    var max = Int(body, "maxResultCount");
    if (max > 0)
    {
        page = page.Take(max);
    }
    return new { totalCount = list.Count, items = page.Select(shape).ToList() };
}

// Shapes.

object StockTakeJson(StockTake s) => new
{
    id = s.Id,
    outletId = s.OutletId,
    outletName = shop.OutletName(s.OutletId),
    refName = s.RefName,
    creationTime = s.CreationTime,
    status = s.Status,
    statusName = s.Status == 1 ? "Completed" : "Active",
    createdBy = s.CreatedBy
};

object LineJson(StockTake take, StockTakeLine l)
{
    var p = shop.FindProduct(l.ProductId);
    return new
    {
        id = l.Id,
        stockTakeId = take.Id,
        productId = l.ProductId,
        barcode = p?.Barcode,
        productName = p?.Name,
        actualCounted = l.ActualCounted,
        recorded = l.Recorded,
        iscounted = l.Iscounted,
        foundProductInStockTake = true
    };
}

object OrderJson(PurchaseOrder o, bool withLines)
{
    var statusNames = new[] { "Draft", "Ordered", "Partial", "Received" };
    var json = new Dictionary<string, object>
    {
        ["id"] = o.Id,
        ["refNumber"] = o.RefNumber,
        ["poNumber"] = o.RefNumber,
        ["status"] = o.Status,
        ["statusName"] = o.Status >= 0 && o.Status < statusNames.Length ? statusNames[o.Status] : "",
        ["outletId"] = o.OutletId,
        ["outletName"] = shop.OutletName(o.OutletId),
        ["supplierName"] = o.SupplierName,
        ["createdBy"] = o.CreatedBy,
        ["creationTime"] = o.CreationTime,
        ["poDate"] = o.CreationTime,
        ["sumOfQty"] = o.Lines.Sum(l => l.Quantity),
        ["netAmount"] = o.Lines.Sum(l => l.Quantity * l.Price)
    };
    if (withLines)
    {
        // remainingQty is left out: the app fills it with the change it sends to ReceiveLineItem.
        json["purchaseOrderLineItems"] = o.Lines.Select((l, i) =>
        {
            var p = shop.FindProduct(l.ProductId);
            return new
            {
                id = l.Id,
                purchaseOrderId = o.Id,
                productId = l.ProductId,
                sequence = i + 1,
                title = p?.Name,
                sku = p?.Sku,
                barCode = p?.Barcode,
                quantity = l.Quantity,
                receivedQty = l.ReceivedQty,
                price = l.Price,
                totalAmount = l.Quantity * l.Price,
                onHandStock = p?.StockAt(o.OutletId) ?? 0,
                poReferenceNo = o.RefNumber,
                isItemReceived = l.ReceivedQty > 0,
                creationTime = o.CreationTime
            };
        }).ToList();
    }
    return json;
}

(StockTake, StockTakeLine) FindTakeLine(int lineId)
{
    foreach (var take in shop.StockTakes)
    {
        var line = take.Lines.FirstOrDefault(l => l.Id == lineId);
        if (line != null)
        {
            return (take, line);
        }
    }
    return (null, null);
}

// Requests: bodies and query values are read case-insensitively.

static async Task<JsonObject> Body(HttpContext ctx)
{
    using var reader = new StreamReader(ctx.Request.Body);
    var text = await reader.ReadToEndAsync();
    try
    {
        var body = JsonNode.Parse(text, new JsonNodeOptions { PropertyNameCaseInsensitive = true }) as JsonObject ?? new JsonObject();
        _ = body.Count;
        return body;
    }
    catch (ArgumentException)
    {
        // Two names that differ only in case: read them as sent.
        return JsonNode.Parse(text) as JsonObject ?? new JsonObject();
    }
    catch (JsonException)
    {
        return new JsonObject();
    }
}

static string Str(JsonObject o, string name)
{
    var node = o[name];
    if (node is JsonValue value)
    {
        return value.TryGetValue<string>(out var s) ? s : value.ToJsonString();
    }
    return null;
}

static double Double(JsonObject o, string name) =>
    double.TryParse(Str(o, name), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : 0;

static int Int(JsonObject o, string name) => (int)Double(o, name);

static bool Bool(JsonObject o, string name) => bool.TryParse(Str(o, name), out var b) && b;

static List<int> IntList(JsonObject o, string name)
{
    var list = new List<int>();
    if (o[name] is JsonArray array)
    {
        foreach (var item in array)
        {
            if (item is JsonValue v && int.TryParse(v.TryGetValue<string>(out var s) ? s : v.ToJsonString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var n))
            {
                list.Add(n);
            }
        }
    }
    return list;
}

static int QueryInt(HttpContext ctx, string name) =>
    int.TryParse(ctx.Request.Query[name], NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n : 0;

static bool? QueryBool(HttpContext ctx, string name) =>
    bool.TryParse(ctx.Request.Query[name], out var b) ? b : null;

// The value as sent, only %-decoded, so a '+' stays a '+'.
static string RawQueryValue(HttpContext ctx, string name)
{
    foreach (var pair in (ctx.Request.QueryString.Value ?? "").TrimStart('?').Split('&'))
    {
        var at = pair.IndexOf('=');
        if (at > 0 && string.Equals(pair.Substring(0, at), name, StringComparison.OrdinalIgnoreCase))
        {
            return Uri.UnescapeDataString(pair.Substring(at + 1));
        }
    }
    return null;
}

static bool Has(string text, string filter) =>
    string.IsNullOrWhiteSpace(filter) || (text ?? "").Contains(filter.Trim(), StringComparison.OrdinalIgnoreCase);

static string BearerToken(string header)
{
    var parts = (header ?? "").Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
    return parts.Length == 2 && parts[0].Equals("bearer", StringComparison.OrdinalIgnoreCase) ? parts[1].Trim() : null;
}

static void Log(HttpContext ctx, User user) =>
    Console.WriteLine($"{DateTime.Now:HH:mm:ss} {ctx.Request.Method} {ctx.Request.Path}{ctx.Request.QueryString} -> {ctx.Response.StatusCode}{(user != null ? " (" + user.UserName + ")" : "")}");
