/*
 * Builds the row template for the product list, with one cell per product item. Each cell shows a
 * header row with a marker, the bound ProductName and a count label, plus a quantity area made of
 * a minus button, a numeric entry and a plus button. The entry is bound to the item's
 * ActualCounted, and the count label mirrors the entry's text. The delete menu item, the buttons
 * and the entry's focus events all go to handlers of this page class, which work out which row was
 * acted on.
 */
using Xamarin.Forms;

using GarmeNo.Resources;
using GarmeNo.UserControls;

namespace GarmeNo.Pages
{
    public partial class ManageProduct : ManageProductPageXaml
    {
        DataTemplate InitSubDataTemplate()
        {
            // The factory lambda runs for each cell the list creates, so every row gets its own
            // controls and its own event subscriptions; only the page's handlers are shared.
            return new DataTemplate(() =>
            {
                ViewCell cell = new BlankViewCell
                {
                };

                var deleteItem = new MenuItem { Text = "Delete", IsDestructive = true };
                // The "." path binds the whole row item as the parameter, so OnDelete can read
                // which item the tapped menu item belongs to.
                deleteItem.SetBinding(MenuItem.CommandParameterProperty, ".");
                deleteItem.Clicked += OnDelete;
                cell.ContextActions.Add(deleteItem);

                var content = new StackLayout { Padding = new Thickness(15, 20, 15, 20) };

                var rowLayout = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };
                rowLayout.Children.Add(new Label
                {
                    Text = ">",
                    TextColor = Colors.HikeColor,
                    Margin = new Thickness(0, -2, 0, 0)
                });

                var nameLabel = new Label
                {
                    TextColor = Colors.BlackColor,
                    FontSize = 12
                };
                nameLabel.SetBinding(Label.TextProperty, "ProductName");
                rowLayout.Children.Add(nameLabel);

                // txtCount is created before its other settings are applied because countLabel
                // binds to it below, and a binding source must exist when the binding is made.
                var txtCount = new Entry { StyleId = "txtCount" };
                var countLabel = new Label
                {
                    TextColor = Colors.BlackColor,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    FontSize = 12,
                    MaxLines = 1
                };
                // Binding to the entry's Text rather than to ActualCounted makes typed digits
                // appear in the header row as they are entered.
                countLabel.SetBinding(Label.TextProperty, new Binding("Text", source: txtCount));
                rowLayout.Children.Add(countLabel);

                var detailRowLayout = new StackLayout();
                // Only the quantity area follows the item's IsVisible; the header row with the
                // name and count is always shown.
                detailRowLayout.SetBinding(VisualElement.IsVisibleProperty, "IsVisible");

                detailRowLayout.Children.Add(new Label
                {
                    Text = "Quantity",
                    Font = Font.SystemFontOfSize(NamedSize.Small).WithAttributes(FontAttributes.Bold)
                });

                var detailLayout = new BorderView
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(0),
                    Spacing = 0,
                    HeightRequest = 40
                };

                var btnMinus = new Button
                {
                    Text = "-",
                    WidthRequest = 40,                    
                    TextColor = Colors.PrimaryTextColor                    
                };
                btnMinus.Clicked += OnMinusClicked;

                var line1 = new BoxView()
                {
                    WidthRequest = 1,
                    BackgroundColor = Colors.Gray
                };

                // Entry.Text binds two-way by default, so edits are written back to the item's
                // ActualCounted.
                txtCount.SetBinding(Entry.TextProperty, "ActualCounted");
                txtCount.Keyboard = Keyboard.Numeric;
                txtCount.HorizontalOptions = LayoutOptions.FillAndExpand;              
                txtCount.Unfocused += txtCount_Unfocused;
                txtCount.TextColor = Colors.PrimaryTextColor;
                txtCount.FontSize = 14;
                txtCount.Focused += Focused_Entry;
                txtCount.HorizontalTextAlignment = TextAlignment.Center;
                txtCount.VerticalOptions = LayoutOptions.CenterAndExpand;

                var line2 = new BoxView()
                {
                    WidthRequest = 1,
                    BackgroundColor = Colors.Gray
                };

                var btnPlus = new Button
                {
                    Text = "+",
                    WidthRequest = 40,                                  
                    TextColor = Colors.PrimaryTextColor                                      
                };
                btnPlus.Clicked += OnPlusClicked;

                // The order of adding gives the left-to-right order: minus, divider, entry,
                // divider, plus.
                detailLayout.Children.Add(btnMinus);
                detailLayout.Children.Add(line1);
                detailLayout.Children.Add(txtCount);
                detailLayout.Children.Add(line2);
                detailLayout.Children.Add(btnPlus);

                detailRowLayout.Children.Add(detailLayout);

                rowLayout.HorizontalOptions = LayoutOptions.FillAndExpand;

                content.Children.Add(rowLayout);
                content.Children.Add(detailRowLayout);
                cell.View = content;
                return cell;

            });
        }
    }
}
