/*
 * Builds, in code, the row template for a purchase-order line list. Each row has a header (arrow,
 * title, mirrored count) over a quantity counter made of a minus button, a numeric entry and a
 * plus button. The entry and buttons raise their events on the owning PODetailPage through root,
 * which must be set before LoadDataTemplate runs. Each call builds a new cell with its own name
 * scope, so rows share no views.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GarmeNo.Models;
using GarmeNo.Resources;
using GarmeNo.Helpers;

using System.Windows.Input;
using GarmeNo.UserControls;
using GarmeNo.ViewModels;

namespace GarmeNo.Pages
{
    public partial class PODetailPage
    {
        private sealed partial class LineTemplateLoader
        {
            /// <summary>
            /// Must be assigned before LoadDataTemplate is called, because the Unfocused, Focused
            /// and Clicked subscriptions below dereference it and a null root would throw.
            /// </summary>
            internal PODetailPage root;

            internal object LoadDataTemplate()
            {
                Label arrowLabel = new Label
                {
                    Text = ">",
                    TextColor = Colors.PrimaryTextColor
                };

                Label titleLabel = new Label
                {
                    TextColor = Colors.BlackColor,
                    FontSize = 12
                };
                titleLabel.SetBinding(Label.TextProperty, "title");

                Entry txtCount = new Entry
                {
                    StyleId = "txtCount",
                    Keyboard = Keyboard.Numeric,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    TextColor = Colors.PrimaryTextColor,
                    FontSize = 14
                };
                txtCount.Unfocused += root.txtCount_Unfocused;
                // The placeholder shows the line's quantity while the entry is empty. The text
                // binding uses Entry.Text's default two-way mode, so typed values are written back
                // to EnteredReceivedQty.
                txtCount.SetBinding(Entry.PlaceholderProperty, "quantity");
                txtCount.SetBinding(Entry.TextProperty, "EnteredReceivedQty");
                // Focus and unfocus events both go to the page, which can tell which row's entry
                // raised them from the sender.
                txtCount.Focused += root.Focused_Entry;

                Label countLabel = new Label
                {
                    TextColor = Colors.BlackColor,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    FontSize = 12,
                    MaxLines = 1
                };
                // The source is the entry itself rather than the row's data, so the header count
                // follows the entry text as it is typed, not only after EnteredReceivedQty is
                // updated.
                countLabel.SetBinding(Label.TextProperty, new Binding("Text", source: txtCount));

                StackLayout headerLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                headerLayout.Children.Add(arrowLabel);
                headerLayout.Children.Add(titleLabel);
                headerLayout.Children.Add(countLabel);

                Label quantityLabel = new Label
                {
                    Text = "Quantity",
                    FontAttributes = FontAttributes.Bold,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
                };

                Button minusButton = new Button
                {
                    Text = "-",
                    WidthRequest = 40,
                    TextColor = Colors.PrimaryTextColor
                };
                // Minus and plus clicks go to the page handlers; nothing in this template changes
                // the count itself.
                minusButton.Clicked += root.OnMinusClicked;

                BoxView leftSeparator = new BoxView
                {
                    WidthRequest = 1,
                    BackgroundColor = Colors.Gray
                };

                BoxView rightSeparator = new BoxView
                {
                    WidthRequest = 1,
                    BackgroundColor = Colors.Gray
                };

                Button plusButton = new Button
                {
                    Text = "+",
                    WidthRequest = 40,
                    TextColor = Colors.PrimaryTextColor
                };
                plusButton.Clicked += root.OnPlusClicked;

                BorderView counterBorder = new BorderView
                {
                    Padding = new Thickness(0),
                    HeightRequest = 40
                };
                // Horizontal with zero spacing, so the one-unit-wide separators sit directly
                // between the buttons and the entry inside the 40-unit-high border.
                counterBorder.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
                counterBorder.SetValue(StackLayout.SpacingProperty, 0d);
                counterBorder.Children.Add(minusButton);
                counterBorder.Children.Add(leftSeparator);
                counterBorder.Children.Add(txtCount);
                counterBorder.Children.Add(rightSeparator);
                counterBorder.Children.Add(plusButton);

                StackLayout quantityLayout = new StackLayout();
                // Only the quantity section is bound to IsVisible; when a line's IsVisible is
                // false, the header with its title still shows.
                quantityLayout.SetBinding(VisualElement.IsVisibleProperty, "IsVisible");
                quantityLayout.Children.Add(quantityLabel);
                quantityLayout.Children.Add(counterBorder);

                StackLayout contentLayout = new StackLayout
                {
                    Padding = new Thickness(15, 20, 15, 20)
                };
                contentLayout.Children.Add(headerLayout);
                contentLayout.Children.Add(quantityLayout);

                BlankViewCell cell = new BlankViewCell();
                // A separate scope per cell lets every row register the same name without
                // clashing.
                Xamarin.Forms.Internals.NameScope nameScope = new Xamarin.Forms.Internals.NameScope();
                Xamarin.Forms.Internals.NameScope.SetNameScope(cell, nameScope);
                ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("txtCount", txtCount);
                cell.View = contentLayout;
                return cell;
            }
        }
    }
}
