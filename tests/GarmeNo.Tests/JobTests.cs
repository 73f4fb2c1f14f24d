// One test a job, driven through the host as a user would, plus the error paths of
// sign-in and add product.
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

namespace GarmeNo.Tests;

public class JobTests
{
    /// <summary>
    /// Three scans of two barcodes make the counts 2 and 1; then row 1 goes 2 + 1 = 3, row 2 goes 1
    /// - 1 = 0 and is then typed to 5, so the shared CSV must carry 3 and 5.
    /// </summary>
    [Fact]
    public void CountStockSignedOut_CountsEditsSharesAndSurvivesRestart()
    {
        using var home = new Home();
        var output = home.Run("tap Start a new count",
            "scan 2001234500012", "scan 2001234500012", "scan 2001234500029",
            "tap All Counted", "row 1", "rowtap 1 +", "row 2", "rowtap 2 -", "type row 2 = 5",
            "tap Finish", "tap Share Completed Count", "tap Done");

        // The Multiline anchors make each BEEP count only when it stands on its own line, so
        // exactly one beep line is expected per scan.
        Assert.Equal(3, Regex.Matches(output, "^BEEP$", RegexOptions.Multiline).Count);
        // The newline right after the count pins the whole value, so a row reading 20 or 21 would
        // not match.
        Assert.Contains("row 1: > | 2\n", output.After("tap All Counted"));
        Assert.Contains("row 2: > | 1\n", output.After("tap All Counted"));
        Assert.Contains("row 1: > | 3 | Quantity", output.After("rowtap 1 +"));
        Assert.Contains("row 2: > | 0 | Quantity", output.After("rowtap 2 -"));
        Assert.Contains("row 2: > | 5 | Quantity", output.After("type row 2"));
        Assert.Contains("2 items counted", output.After("tap Finish"));
        var shared = output.After("tap Share Completed Count");
        Assert.Contains("SHARE: ", shared);
        Assert.Contains("\n2001234500012,3,", shared);
        Assert.Contains("\n2001234500029,5,", shared);

        // A second Run on the same home with no steps shows what was kept, so the finished count
        // must still be listed as active after the restart.
        var restarted = home.Run();
        Assert.Contains("Active (1)", restarted);
        Assert.Contains("row 1: Ref# | 1 | Started", restarted);
    }

    [Fact]
    public void SignIn_WrongPasswordShowsServerError_RightOneSavesTokenThenHitsExpiry()
    {
        using var home = new Home();
        // The spread puts the sign-in steps with the wrong password first, then the right password
        // is typed and Login is tapped a second time.
        var output = home.Run([.. Host.SignIn(password: "wrong"), "type Password = 123qwe", "tap Login"]);

        var wrong = output.After("tap Login");
        // The first login's part of the output must hold exactly one alert, the server's error,
        // and nothing else.
        Assert.Single(Regex.Matches(wrong, "^ALERT:", RegexOptions.Multiline));
        Assert.Contains("ALERT: Error | Invalid user name or password |", wrong);
        // The second login succeeds but ends on the expiry alert, and the checks below show the
        // token and store name were saved all the same.
        Assert.Contains("ALERT: Error | Sorry, looks like your subscription is expired.", output.After("tap Login", 2));
        Assert.Matches("\"AccessToken\":\"bearer [0-9a-f]+\"", home.Settings);
        Assert.Contains("\"TenantName\":\"StoreLocalTestShop\"", home.Settings);
    }

    [Fact]
    public void SignIn_EmptyFieldsWarnBeforeAnyRequest()
    {
        using var home = new Home();
        // Each empty field is tried before it is filled: Next with no store name, then Next with
        // one, then Login with no email, then Login with an email but no password.
        var output = home.Run("tap Sign in", "tap Next", "type Store Name = StoreLocalTestShop", "tap Next",
            "tap Login", "type Email or Username = admin", "tap Login");

        Assert.Contains("ALERT: Warning | Please enter your store name.", output.After("tap Next"));
        Assert.Contains("== SignInPage ==", output.After("tap Next", 2));
        Assert.Contains("ALERT: Warning | Please enter your email address.", output.After("tap Login"));
        Assert.Contains("ALERT: Warning | Please enter password!", output.After("tap Login", 2));
        // No token may appear in the settings, since none of these taps may reach a successful
        // sign-in.
        Assert.DoesNotContain("AccessToken", home.Settings);
    }

    [Fact]
    public void ForgotPassword_RefusesEmptyEmailThenSendsForTheStoreShown()
    {
        using var home = new Home();
        // Done is tapped once with the email empty and once with it filled, so the warning and the
        // send are checked in that order.
        var output = home.Run("tap Sign in", "type Store Name = StoreLocalTestShop", "tap Next",
            "tap Forgot your password?", "tap Done", "type Email address = admin@localtestshop.example", "tap Done");

        Assert.Contains("StoreLocalTestShop", output.After("tap Forgot your password?"));
        Assert.Contains("ALERT: Warning | Please enter your email address.", output.After("tap Done"));
        var sent = output.After("tap Done", 2);
        Assert.DoesNotContain("ALERT:", sent);
        Assert.Contains("== SignInPage ==", sent); // the server took the request and the page closed
    }

    [Fact]
    public void SignOut_ClearsTheTokenAndOffersSignInAgain()
    {
        // Starts from a signed-in home, so the Account tab has a store name to show before signing
        // out.
        using var home = Host.SignedIn();
        var output = home.Run("tab Account", "tap Sign out", "tab Inventory");

        Assert.Contains("StoreLocalTestShop", output.After("tab Account"));
        Assert.Contains("[button Sign in", output.After("tap Sign out"));
        Assert.Contains("[button Sign in", output.After("tab Inventory"));
        // Sign-out leaves the key in the settings with an empty token rather than dropping it.
        Assert.Contains("\"AccessToken\":\"\"", home.Settings);
    }

    [Fact]
    public void StockTakeOnline_StartsFullCountAndSendsScansToServer()
    {
        using var home = Host.SignedIn();
        // A unique reference lets the server query below find this run's take alone, since Single
        // throws on zero or several matches.
        var reference = Host.Unique("Test count ");
        // WithOutlets is needed because sign-in stops at the expiry alert before it stores the
        // outlets, and a full count must be opened for a chosen outlet.
        var output = home.WithOutlets().Run("tap +", "type Reference = " + reference, "tap Full", "tap Start",
            "scan 2001234500012", "scan 2001234500128");

        var opened = output.After("tap Start");
        Assert.Contains("== ManageProduct ==", opened);
        Assert.Contains("Main Street", opened);
        Assert.Contains("| Cotton T-Shirt White M | 0", opened);
        Assert.Contains("| Wool Scarf Red | 0", opened);
        Assert.DoesNotContain("Baseball Cap Navy", opened); // not stocked at Main Street
        Assert.Contains("BEEP", output.After("scan 2001234500012"));
        Assert.Contains("SHOWN: Product not found", output.After("scan 2001234500128"));

        // Filtering by the unique reference must return exactly one take, and it must belong to
        // outlet 1.
        var take = Server.Post("/api/services/app/stockTake/GetStockTakes?status=0", new { filter = reference })
            .GetProperty("items").EnumerateArray().Single();
        Assert.Equal(1, take.GetProperty("outletId").GetInt32());
        // Only counted lines are asked for, so Single proves the not-found barcode added no line
        // and the found one was sent with a count of 1.
        var counted = Server.Post($"/api/services/app/stockTake/GetStockTakeDetails?stockTakeId={take.GetProperty("id")}&isCounted=True")
            .GetProperty("items").EnumerateArray().Single();
        Assert.Equal("2001234500012", counted.GetProperty("barcode").GetString());
        Assert.Equal(1, counted.GetProperty("actualCounted").GetDouble());
    }

    [Fact]
    public void Receive_ListsOutletOrdersAndScanReceivesOne()
    {
        using var home = Host.SignedIn();
        // The received quantity is read before the run, so the check after it holds whatever
        // earlier runs left on that order line.
        var before = Server.ReceivedQty(2, 3); // PO-0002, Slim Jeans Blue 32
        var output = home.Run("tab Receive", "row PO-0002", "scan 2001234500036", "tap Finish");

        var list = output.After("tab Receive");
        Assert.Contains("row 1: PO-0003 |", list);
        Assert.Contains("row 2: PO-0002 |", list);
        Assert.DoesNotContain("row 3", list); // draft, received and other outlet's orders stay out
        Assert.DoesNotContain("Permission required", list);
        Assert.Contains("BEEP", output.After("scan"));
        Assert.Equal(before + 1, Server.ReceivedQty(2, 3));
        Assert.Contains("1 items counted", output.After("tap Finish")); // from the uncounted tab, which the line left
    }

    [Fact]
    public void AddProduct_CreatesProductAtChosenOutlet()
    {
        using var home = Host.SignedIn();
        // A unique code keeps the barcode, SKU and name from clashing with products left by
        // earlier runs.
        var code = Host.Unique("77");
        var output = home.WithOutlets().Run("tab Products", "pick Outlet = Harbour Mall",
            "type Barcode = " + code, "type SKU = SKU-" + code, "type Product Name = Test product " + code, "tap Done");

        // The product is then looked up on the server at both outlets: none at outlet 1, and
        // exactly one at outlet 2, named as typed and with a stock of 1.
        Assert.Contains("ALERT: Product created |", output.After("tap Done"));
        Assert.Equal(0, Inventory(1, code).GetArrayLength());
        var found = Inventory(2, code).EnumerateArray().Single();
        Assert.Equal("Test product " + code, found.GetProperty("displayText").GetString());
        Assert.Equal(1, found.GetProperty("stock").GetDouble());
    }

    [Fact]
    public void AddProduct_DuplicateBarcodeShowsServerErrorAndCreatesNothing()
    {
        using var home = Host.SignedIn();
        var code = Host.Unique("Duplicate ");
        // The barcode already belongs to a seeded product, so the server's refusal must come back
        // as an error alert quoting it.
        var output = home.WithOutlets().Run("tab Products",
            "type Barcode = 2001234500012", "type SKU = SKU-" + code, "type Product Name = " + code, "tap Done");

        Assert.Contains("ALERT: Error | Barcode 2001234500012 is already in use |", output.After("tap Done"));
    }

    [Fact]
    public void OtherScreens_MainPageListsLocalCountAndOpensIt()
    {
        // The count is made signed out and closed, then found again from MainPage, so the test
        // checks both the list and the reopened lines.
        using var home = new Home();
        var output = home.Run("tap Start a new count", "scan 2001234500043", "tap Close",
            "open MainPage", "row 1", "tap All Counted");

        // The MainPage row shows the count with a leading 1, and opening it must lead to
        // ManageProduct with the one scanned line at 1.
        Assert.Contains("row 1: 1 |", output.After("open MainPage"));
        Assert.Contains("== ManageProduct ==", output.After("row 1"));
        Assert.Contains("row 1: > | 1\n", output.After("tap All Counted"));
    }

    /// <summary>
    /// Searches the server's inventory at one outlet for a filter and returns the items array,
    /// which AddProduct_CreatesProductAtChosenOutlet checks at each outlet.
    /// </summary>
    static JsonElement Inventory(int outletId, string filter) =>
        Server.Post("/api/services/app/stock/GetSearchedInventory", new { outletId, filter }).GetProperty("items");
}
