// The app's own rules that the jobs rest on and that the job tests do not pin already.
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
        Assert.Contains("row 1: > | 0 | Quantity", output.After("rowtap 1 -"));
        Assert.Contains("row 1: > | 0 | Quantity", output.After("rowtap 1 -", 2));
        var counts = output.After("open MainPage");
        Assert.Contains("row 1: ", counts);
        Assert.DoesNotContain("row 2: ", counts);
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
        Assert.Contains("row 1: > | Hooded Sweatshirt Grey M | 10 | Quantity", output.After("rowtap 1 +"));
        Assert.Contains(refused, output.After("type row 2"));
        Assert.Contains("row 2: > | Linen Shirt Beige L | 3 | Quantity", output.After("type row 2"));
        Assert.Equal(10, Server.ReceivedQty(3, 6));
        Assert.Equal(3, Server.ReceivedQty(3, 7));
    }

    [Fact]
    public void Permissions_UserWithoutThemSeesThePopupOnEachTab()
    {
        using var home = Host.SignedIn("clerk@localtestshop.example", "clerk123");
        var output = home.Run("show", "tab Receive", "tab Products");

        Assert.Contains("You don't have permission to do stock takes.", output.After("show"));
        Assert.Contains("You don't have permission to receive purchase orders.", output.After("tab Receive"));
        Assert.Contains("You don't have permission to add products.", output.After("tab Products"));
    }

    [Fact]
    public void SignUp_ValidatesFieldsInOrderOneWarningAtATime()
    {
        using var home = new Home();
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
        for (var i = 0; i < expected.Length; i++)
        {
            var step = output.After("tap Get in touch", i + 1);
            Assert.Contains("ALERT: Warning | " + expected[i], step);
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(step, "^ALERT:", System.Text.RegularExpressions.RegexOptions.Multiline));
        }
    }
}
