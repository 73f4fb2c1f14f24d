// The app's own rules that the jobs rest on and that the job tests do not pin already.
using System.Text.RegularExpressions;
using Xunit;

namespace GarmeNo.Tests;

public class RuleTests
{
    [Fact]
    public void SignedOutCount_EmptyCloseRemovesIt_CountedStays_MinusStopsAtZero()
    {
        using var home = new Home();
        var output = home.Run("tap Start a new count", "tap Close",
            "tap Start a new count", "scan 2001234500074", "scan 2001234500081",
            "tap All Counted", "row 1", "rowtap 1 -", "rowtap 1 -", "tap Close", "open MainPage");

        Assert.Contains("[button Start a new count]", output.After("tap Close")); // no count left
        // The first minus takes row 1 from 1 to 0, and the second must leave it at 0 rather than
        // go negative.
        Assert.Contains("row 1: > | 0 | Quantity", output.After("rowtap 1 -"));
        Assert.Contains("row 1: > | 0 | Quantity", output.After("rowtap 1 -", 2));
        // After both closes MainPage must list just one count: the empty one was removed and the
        // counted one stays even with its line at 0.
        var counts = output.After("open MainPage");
        Assert.Contains("row 1: ", counts);
        Assert.DoesNotContain("row 2: ", counts);
    }

    [Fact]
    public void SignedOutCount_RemovedCountTakesItsLinesAndNewCountsTakeNewIds()
    {
        using var home = new Home();
        // The first count loses its only line and is closed; then two counts are made with one
        // line each, the first one's line is deleted, and a product is added by hand to the new
        // count.
        var output = home.Run("tap Start a new count", "scan 2001234500074", "tap All Counted", "delete 1", "tap Close",
            "tap Start a new count", "scan 2001234500074", "tap Close", "tap +", "scan 2001234500081", "tap Close",
            "row 1", "tap All Counted", "delete 1", "tap Close", "tap +",
            "tap +Add", "type Barcode = 555", "type SKU = S555", "type Product Name = Added one", "tap Done");

        Assert.Contains("(list: no rows)", output.After("tap Start a new count", 2)); // id 1 again, none of the removed lines
        // The second count opened with + must show ManageProduct with no rows, carrying nothing
        // from the deleted lines.
        var opened = output.After("tap +", 2);
        Assert.Contains("== ManageProduct ==", opened);
        Assert.Contains("(list: no rows)", opened);
        Assert.Contains("row 1: > | Added one | 1", output.After("tap Done")); // a new id, past the line left in the other count
    }

    [Fact]
    public void SignedOutCount_ScanOnCountedTabOfAnUncountedLineListsIt()
    {
        using var home = new Home();
        // The scanned line is deleted from the counted tab, and a second scan while still on that
        // tab must bring it back there at 1.
        var output = home.Run("tap Start a new count", "scan 2001234500074", "tap All Counted", "delete 1", "scan 2001234500074");

        Assert.Contains("row 1: > | 1\n", output.After("scan", 2));
    }

    [Fact]
    public void StockTakeOnline_MinusRightAfterAScanIsSent()
    {
        using var home = Host.SignedIn();
        // Opens the seeded weekly take, raises row 1, scans its barcode, and then lowers it
        // straight after the scan.
        var output = home.Run("row Weekly count Main Street", "tap All Counted", "row 1", "rowtap 1 +", "scan 2001234500012", "rowtap 1 -");

        // The test never assumes a starting count: it reads the number shown after the minus and
        // requires the server's actualCounted for that barcode in take 2 to equal it.
        var shown = Regex.Match(output.After("rowtap 1 -"), @"row 1: > \| Cotton T-Shirt White M \| (\d+) \|").Groups[1].Value;
        var line = Server.Post("/api/services/app/stockTake/GetStockTakeDetails?stockTakeId=2", new { filter = "2001234500012" }).GetProperty("items")[0];
        Assert.Equal(double.Parse(shown), line.GetProperty("actualCounted").GetDouble());
    }

    [Fact]
    public void StockTakeOnline_ScanOnCountedTabOfAnUncountedLineIsSent()
    {
        // Takes its reference and barcodes from Server.LargeTake(1, 1) and scans barcodes[1] while
        // the counted tab is open.
        var (reference, barcodes) = Server.LargeTake(1, 1);
        using var home = Host.SignedIn();
        var output = home.Run("row " + reference, "tap All Counted", "scan " + barcodes[1]);

        // The scanned line must show up on the counted tab at 1, and the server's line for it must
        // hold actualCounted 1.
        Assert.Contains($"row 1: > | {barcodes[1]} | 1\n", output.After("scan"));
        var take = Server.Post("/api/services/app/stockTake/GetStockTakes?status=0", new { filter = reference }).GetProperty("items")[0].GetProperty("id");
        var line = Server.Post($"/api/services/app/stockTake/GetStockTakeDetails?stockTakeId={take}", new { filter = barcodes[1] }).GetProperty("items")[0];
        Assert.Equal(1, line.GetProperty("actualCounted").GetDouble());
    }

    [Fact]
    public void StockTakeOnline_FilterWithNoOutletsStored_StaysOnTheNewCount()
    {
        using var home = Host.SignedIn(); // no outlets: sign-in stops at the expiry alert before storing them
        var output = home.Run("tap +", "focus Enter product name, SKU or barcode");

        // Focusing the search field must leave the new-count page showing rather than move on.
        Assert.Contains("== NewOutletPage ==", output.After("focus"));
    }

    [Fact]
    public void StockTakeOnline_CountedTabReachesLinesPastTheFirstPage()
    {
        // With 150 counted lines and pages of 100, the counted tab must load past its first page
        // and list all 150, with no row 151.
        var (reference, _) = Server.LargeTake(150, 10);
        using var home = Host.SignedIn();
        var counted = home.Run("row " + reference, "tap All Counted").After("tap All Counted");

        Assert.Contains("row 150: > |", counted);
        Assert.DoesNotContain("row 151: ", counted);
    }

    [Fact]
    public void StockTakeOnline_EmptyUncountedTabOffersNoLoadMoreBesideALongCountedOne()
    {
        // With 250 counted lines and none uncounted, the uncounted tab opens first and must be
        // empty.
        var (reference, _) = Server.LargeTake(250, 0);
        using var home = Host.SignedIn();
        var opened = home.Run("row " + reference).After("row " + reference);

        Assert.Contains("(list: no rows)", opened);
        // No Load More button may appear on the empty tab, however many pages the counted tab
        // holds.
        Assert.DoesNotContain("[button Load More", opened);
    }

    [Fact]
    public void StockTakeOnline_LineFoundOnlyByTheServerIsKeptAndFinished()
    {
        var (reference, barcodes) = Server.LargeTake(0, 210); // the uncounted tab loads two pages of 100
        using var home = Host.SignedIn();
        // barcodes[^1] is the last of 210 lines, past the 200 that two pages of 100 bring, so it
        // can only be found by asking the server.
        var output = home.Run("row " + reference, "scan " + barcodes[^1], "tap Finish");

        Assert.Contains("BEEP", output.After("scan"));
        // The line found that way must be kept, so Finish reports one item counted.
        Assert.Contains("1 items counted", output.After("tap Finish"));
    }

    [Fact]
    public void StockTakeOnline_SharedCountKeepsACommaInANameInItsColumn()
    {
        // A unique name with a comma is used both as the product name and as the take reference,
        // so the row step opens this run's take.
        var name = Host.Unique("Scarf, ");
        var code = Host.Unique("88");
        // Creates the product at outlet 1 with one unit on hand, then a partial take at that
        // outlet holding only this product's id.
        var id = Server.Post("/api/services/app/purchaseOrder/CreatePOProduct", new { productName = name, barCode = code, outletId = 1, onHandstock = 1 }).GetProperty("id").GetInt32();
        Server.Post("/api/services/app/stockTake/CreateStockTake", new { outletId = 1, refName = name, isFullCount = false, productIds = new[] { id } });
        using var home = Host.SignedIn();
        var output = home.Run("row " + name, "scan " + code, "tap Finish", "tap Share Completed Count");

        // The shared line must read code, count 1, then the name in double quotes, so its comma
        // stays inside the third column.
        Assert.Contains($"\n{code},1,\"{name}\"\n", output.After("tap Share"));
    }

    [Fact]
    public void Receive_MinusAtZeroOrOnAnEmptyEntryIsNotReceived()
    {
        using var home = Host.SignedIn();
        // Finds the jacket line on order PO-0002, lowers it, then clears its entry and lowers it
        // again before finishing.
        var output = home.Run("tab Receive", "row PO-0002", "type Search... = jacket", "tap search.svg", "row 1", "rowtap 1 -",
            "type row 1 = ", "rowtap 1 -", "tap Finish");

        // Minus at zero must leave the line at 0.
        Assert.Contains("row 1: > | Denim Jacket M | 0 | Quantity", output.After("rowtap 1 -"));
        // On an empty entry minus must leave it empty, so no quantity is shown, and Finish must
        // report that nothing was received.
        Assert.Contains("row 1: > | Denim Jacket M | Quantity", output.After("rowtap 1 -", 2));
        Assert.Contains("0 items counted", output.After("tap Finish"));
    }

    [Fact]
    public void Receive_MoreThanOrderedIsRefusedByScanPlusAndTypedCount()
    {
        const string refused = "ALERT: Error | The received quantity must be less than or equal to the ordered quantity.";
        using var home = Host.SignedIn();
        // PO-0003: Hooded Sweatshirt (line 6) has 10 of 10, Linen Shirt (line 7) 3 of 8.
        var output = home.Run("tab Receive", "row PO-0003", "scan 2001234500050",
            "tap Received", "row 1", "rowtap 1 +", "row 2", "type row 2 = 9");

        Assert.Contains(refused, output.After("scan 2001234500050"));
        Assert.Contains(refused, output.After("rowtap 1 +"));
        // After each refusal the shown quantity must fall back to what was received before, 10 and
        // 3.
        Assert.Contains("row 1: > | Hooded Sweatshirt Grey M | 10 | Quantity", output.After("rowtap 1 +"));
        Assert.Contains(refused, output.After("type row 2"));
        Assert.Contains("row 2: > | Linen Shirt Beige L | 3 | Quantity", output.After("type row 2"));
        // The server must also keep 10 and 3, so no refused change was sent.
        Assert.Equal(10, Server.ReceivedQty(3, 6));
        Assert.Equal(3, Server.ReceivedQty(3, 7));
    }

    [Fact]
    public void AddProduct_WithNoOutletStoredShowsAnError()
    {
        using var home = Host.SignedIn(); // sign-in stops at the expiry alert before it stores the outlets
        var output = home.Run("tab Products", "type Barcode = 2001234599990", "type SKU = SKU-99990", "type Product Name = No outlet", "tap Done");

        // Creating the product must fail with the general error alert, not with a warning about a
        // field.
        Assert.Contains("ALERT: Error | Something went wrong. Please try again. |", output.After("tap Done"));
    }

    [Fact]
    public void OtherScreens_ProductsPageShowsItsProductsGrid()
    {
        using var home = new Home();
        var output = home.Run("open ProductsPage");

        // Opening ProductsPage by itself must not show the Create products text.
        Assert.DoesNotContain("Create products", output.After("open ProductsPage"));
    }

    [Fact]
    public void Permissions_UserWithoutThemSeesThePopupOnEachTab()
    {
        using var home = Host.SignedIn("clerk@localtestshop.example", "clerk123");
        // The show step prints the first screen, so the stock-take popup is checked before either
        // tab is opened.
        var output = home.Run("show", "tab Receive", "tab Products");

        Assert.Contains("You don't have permission to do stock takes.", output.After("show"));
        Assert.Contains("You don't have permission to receive purchase orders.", output.After("tab Receive"));
        Assert.Contains("You don't have permission to add products.", output.After("tab Products"));
    }

    [Fact]
    public void SignIn_EmailWithAnAmpersandFindsItsUser()
    {
        using var home = Host.SignedIn("sales&returns@localtestshop.example", "sales123"); // the expiry alert comes after the user is found

        // The user's id must still be saved, which shows the ampersand in the email did not stop
        // the lookup.
        Assert.Contains("\"CurrentUserId\":\"3\"", home.Settings);
    }

    [Fact]
    public void SignUp_ValidatesFieldsInOrderOneWarningAtATime()
    {
        using var home = new Home();
        // Seven taps of Get in touch, each after one more field is filled or fixed; the invalid
        // email makes the phone check come before the email-format check.
        var output = home.Run("tap click me", "tap Get in touch",
            "type Name = Ann", "tap Get in touch", "type Email = not-an-email", "tap Get in touch",
            "type Phone = 5550100", "tap Get in touch", "type Email = ann@example.com", "tap Get in touch",
            "type Company = Acme", "tap Get in touch", "pick Country = Albania", "tap Get in touch");

        string[] expected =
        [
            "Please enter your name.", "Please enter your email address.", "Please enter your phone number.",
            "Please enter a valid email address.", "Please enter your company name.", "Please select your country.",
            "Please select your business type.",
        ];
        // After counts taps from 1, so step i is the output after tap number i + 1, which must
        // hold expected[i].
        for (var i = 0; i < expected.Length; i++)
        {
            var step = output.After("tap Get in touch", i + 1);
            Assert.Contains("ALERT: Warning | " + expected[i], step);
            // Each tap must give exactly one alert line, so a later rule never fires beside the
            // earliest one that fails.
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(step, "^ALERT:", System.Text.RegularExpressions.RegexOptions.Multiline));
        }
    }
}
