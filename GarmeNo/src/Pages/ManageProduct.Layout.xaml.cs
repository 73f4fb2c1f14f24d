/*
 * Builds the page's whole visual tree in code: a header with Close and Finish, a scanner area with
 * flash, no-match and light overlays, session info, counted and uncounted tabs, a search row, and
 * a list bound to ProductList.
 */
using GarmeNo.Converters;
using GarmeNo.Helpers;
using GarmeNo.UserControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarmeNo.Pages
{
	public partial class ManageProduct : global::GarmeNo.Pages.ManageProductPageXaml
	{
		/// <summary>
		/// A star row sized 35 against the list row's 40, so the two share leftover height about
		/// 35:40.
		/// </summary>
		RowDefinition ScannerGridHeight;
		StackLayout mainStackView, flashView, noMatchView, searchBar, unCountedView, countedView, noSearchBar;
		Image imgLight;
		Label UdDownArrow, lblUnCounted, lblCounted;
		Grid DetailGrid;
		BoxView boxUnCounted, boxCounted;
		Entry FilterEntry;
		MainListView barcodeListView;

		/// <summary>
		/// Makes one row of the product list each time the list asks for one.
		/// </summary>
		sealed class ProductTemplateLoader
		{
			internal object[] parentValues;
			internal ManageProduct root;

			internal object LoadDataTemplate()
			{
				return root.InitSubDataTemplate().CreateContent();
			}
		}

		/// <summary>
		/// Builds the page in code; ScannerGridHeight is kept so the scanner row can be resized.
		/// </summary>
		private void InitializeComponent()
		{
			var dateToString = new DateToStringConverter();
			var resources = new ResourceDictionary();
			Resources = resources;
			resources.Add("DateToString", dateToString);
			SetValue(global::Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);

			var mainGrid = new Grid
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				RowSpacing = 0
			};
			ScannerGridHeight = new RowDefinition { Height = new GridLength(35, GridUnitType.Star) };
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(44) });
			mainGrid.RowDefinitions.Add(ScannerGridHeight);
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60) });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40, GridUnitType.Star) });

			mainGrid.Children.Add(new StackLayout
			{
				HeightRequest = 50,
				BackgroundColor = global::GarmeNo.Resources.Colors.HeaderColor,
				VerticalOptions = LayoutOptions.Start,
				Margin = new Thickness(0, -50, 0, 0)
			});

			// Header bar with the close and finish buttons
			var headerLayout = new StackLayout
			{
				BackgroundColor = global::GarmeNo.Resources.Colors.HeaderColor,
				Orientation = StackOrientation.Horizontal
			};
			Grid.SetRow(headerLayout, 0);

			var closeButton = new Button
			{
				Text = "Close",
				TextTransform = TextTransform.None,
				HorizontalOptions = LayoutOptions.StartAndExpand,
				TextColor = Color.White,
				Margin = new Thickness(15, 0, 0, 0),
				Padding = new Thickness(0),
				FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Button)),
				BackgroundColor = Color.Transparent
			};
			closeButton.Clicked += OnCloseClicked;
			if (Device.RuntimePlatform == Device.Android)
				closeButton.WidthRequest = 65;
			headerLayout.Children.Add(closeButton);

			var finishButton = new Button
			{
				Text = "Finish",
				TextTransform = TextTransform.None,
				TextColor = Color.White,
				Margin = new Thickness(0, 0, 15, 0),
				Padding = new Thickness(0),
				FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Button)),
				HorizontalOptions = LayoutOptions.EndAndExpand,
				BackgroundColor = Color.Transparent
			};
			finishButton.Clicked += OnFinishClicked;
			if (Device.RuntimePlatform == Device.Android)
				finishButton.WidthRequest = 65;
			headerLayout.Children.Add(finishButton);
			mainGrid.Children.Add(headerLayout);

			// Scanner area
			var scannerLayout = new RelativeLayout
			{
				BackgroundColor = Color.Gray,
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			Grid.SetRow(scannerLayout, 1);
			Grid.SetColumn(scannerLayout, 0);

			mainStackView = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = global::GarmeNo.Resources.Colors.Gray
			};
			RelativeLayout.SetWidthConstraint(mainStackView, Constraint.RelativeToParent(parent => parent.Width));
			RelativeLayout.SetHeightConstraint(mainStackView, Constraint.RelativeToParent(parent => parent.Height));
			((System.Collections.Generic.ICollection<View>)scannerLayout.Children).Add(mainStackView);

			flashView = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.White,
				Opacity = 0
			};
			RelativeLayout.SetYConstraint(flashView, Constraint.RelativeToView(mainStackView, (parent, view) => view.Y));
			RelativeLayout.SetXConstraint(flashView, Constraint.RelativeToView(mainStackView, (parent, view) => view.X));
			RelativeLayout.SetWidthConstraint(flashView, Constraint.RelativeToParent(parent => parent.Width));
			RelativeLayout.SetHeightConstraint(flashView, Constraint.RelativeToParent(parent => parent.Height));
			((System.Collections.Generic.ICollection<View>)scannerLayout.Children).Add(flashView);

			var overlayLayout = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Vertical,
				BackgroundColor = Color.Transparent
			};
			RelativeLayout.SetYConstraint(overlayLayout, Constraint.RelativeToView(mainStackView, (parent, view) => view.Y));
			RelativeLayout.SetXConstraint(overlayLayout, Constraint.RelativeToView(mainStackView, (parent, view) => view.X));
			RelativeLayout.SetWidthConstraint(overlayLayout, Constraint.RelativeToParent(parent => parent.Width));
			RelativeLayout.SetHeightConstraint(overlayLayout, Constraint.RelativeToParent(parent => parent.Height));

			var messageLayout = new StackLayout
			{
				HeightRequest = 60,
				BackgroundColor = Color.Transparent
			};
			noMatchView = new StackLayout
			{
				HeightRequest = 40,
				BackgroundColor = Color.Red,
				Padding = new Thickness(10, 0),
				Opacity = 0
			};
			var notFoundText = new TranslateExtension { Text = "ProductNotFoundText" };
			noMatchView.Children.Add(new Label
			{
				Text = (string)notFoundText.ProvideValue(null),
				TextColor = Color.White,
				FontSize = 14
			});
			messageLayout.Children.Add(noMatchView);
			overlayLayout.Children.Add(messageLayout);

			var focusGrid = new Grid
			{
				Padding = new Thickness(30, 10, 30, 10),
				BackgroundColor = Color.Transparent,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			focusGrid.Children.Add(new Image
			{
				Source = "focus_barcode.png",
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.CenterAndExpand
			});
			overlayLayout.Children.Add(focusGrid);

			var lightLayout = new StackLayout
			{
				HeightRequest = 60,
				BackgroundColor = Color.Transparent,
				VerticalOptions = LayoutOptions.EndAndExpand
			};
			imgLight = new Image
			{
				Source = "turn_on.png",
				WidthRequest = 100,
				HeightRequest = 40,
				Aspect = Aspect.AspectFill,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			lightLayout.Children.Add(imgLight);
			overlayLayout.Children.Add(lightLayout);
			((System.Collections.Generic.ICollection<View>)scannerLayout.Children).Add(overlayLayout);
			mainGrid.Children.Add(scannerLayout);

			// Session header info
			var headerInfoGrid = new Grid { BackgroundColor = Color.White };
			Grid.SetRow(headerInfoGrid, 2);
			headerInfoGrid.SetBinding(VisualElement.IsVisibleProperty, "IsHeaderInfoAvailable");

			var headerInfoLayout = new StackLayout
			{
				Margin = new Thickness(13, 5, 15, 0),
				Orientation = StackOrientation.Horizontal
			};
			var outletNameLabel = new Label
			{
				FontSize = 17,
				FontAttributes = FontAttributes.Bold,
				TextColor = Color.Black,
				MaxLines = 1
			};
			outletNameLabel.SetBinding(Label.TextProperty, "OutletName");
			headerInfoLayout.Children.Add(outletNameLabel);
			headerInfoLayout.Children.Add(new Label
			{
				Text = "-",
				FontSize = 17,
				FontAttributes = FontAttributes.Bold,
				TextColor = Color.Black
			});
			var creationTimeLabel = new Label
			{
				FontSize = 17,
				FontAttributes = FontAttributes.Bold,
				TextColor = Color.Black,
				MaxLines = 1
			};
			creationTimeLabel.SetBinding(Label.TextProperty, new Binding("CreationTime", converter: dateToString));
			headerInfoLayout.Children.Add(creationTimeLabel);
			headerInfoGrid.Children.Add(headerInfoLayout);
			mainGrid.Children.Add(headerInfoGrid);

			// Lower content
			var contentLayout = new StackLayout
			{
				Margin = new Thickness(0, -20, 0, 0),
				BackgroundColor = global::GarmeNo.Resources.Colors.WhiteColor
			};
			Grid.SetRow(contentLayout, 3);
			Grid.SetColumn(contentLayout, 0);

			var countDetailsLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
			var viewDetailsLayout = new StackLayout
			{
				Margin = new Thickness(15, 0, 0, 0),
				HorizontalOptions = LayoutOptions.Start
			};
			var viewDetailsTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
			viewDetailsTap.Tapped += TapGestureRecognizer_Tapped;
			viewDetailsLayout.GestureRecognizers.Add(viewDetailsTap);
			viewDetailsLayout.Children.Add(new Label
			{
				Text = "View Count Details ",
				TextColor = global::GarmeNo.Resources.Colors.BlackColor,
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
			});
			viewDetailsLayout.Children.Add(new BoxView
			{
				BackgroundColor = global::GarmeNo.Resources.Colors.BlackColor,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Margin = new Thickness(0, -8, 0, 0),
				HeightRequest = 1
			});
			countDetailsLayout.Children.Add(viewDetailsLayout);

			UdDownArrow = new Label
			{
				Text = "<",
				Rotation = 90,
				Margin = new Thickness(-7, 0, 0, 0),
				TextColor = global::GarmeNo.Resources.Colors.BlackColor,
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
			};
			var arrowTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
			arrowTap.Tapped += TapGestureRecognizer_Tapped;
			UdDownArrow.GestureRecognizers.Add(arrowTap);
			countDetailsLayout.Children.Add(UdDownArrow);
			contentLayout.Children.Add(countDetailsLayout);

			DetailGrid = new Grid { Margin = new Thickness(15, 0, 0, 0) };
			DetailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			DetailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			DetailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			DetailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			DetailGrid.Children.Add(new Label
			{
				Text = "Started:",
				FontAttributes = FontAttributes.Bold,
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
			}, 0, 0);
			var startedValueLabel = new Label { FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };
			startedValueLabel.SetBinding(Label.TextProperty, new Binding("CreationTime", converter: dateToString));
			DetailGrid.Children.Add(startedValueLabel, 1, 0);
			var outletCaptionLabel = new Label
			{
				Text = "Outlet:",
				FontAttributes = FontAttributes.Bold,
				HorizontalTextAlignment = TextAlignment.End,
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
			};
			outletCaptionLabel.SetBinding(VisualElement.IsVisibleProperty, "IsHeaderInfoAvailable");
			DetailGrid.Children.Add(outletCaptionLabel, 0, 1);
			var outletValueLabel = new Label { FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };
			outletValueLabel.SetBinding(Label.TextProperty, "OutletName");
			outletValueLabel.SetBinding(VisualElement.IsVisibleProperty, "IsHeaderInfoAvailable");
			DetailGrid.Children.Add(outletValueLabel, 1, 1);
			contentLayout.Children.Add(DetailGrid);

			// Counted / uncounted switch
			searchBar = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(15, 10, 15, 0),
				Spacing = 20,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};

			unCountedView = new StackLayout();
			var unCountedTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
			unCountedTap.Tapped += OnUnCountedClicked;
			unCountedView.GestureRecognizers.Add(unCountedTap);
			lblUnCounted = new Label
			{
				Text = "All Uncounted",
				FontSize = 15,
				TextColor = Color.Black
			};
			lblUnCounted.SetValue(Label.FontProperty, new FontTypeConverter().ConvertFromInvariantString("Small,Bold"));
			unCountedView.Children.Add(lblUnCounted);
			boxUnCounted = new BoxView
			{
				BackgroundColor = Color.Transparent,
				HeightRequest = 4
			};
			unCountedView.Children.Add(boxUnCounted);
			searchBar.Children.Add(unCountedView);

			countedView = new StackLayout { BackgroundColor = global::GarmeNo.Resources.Colors.WhiteColor };
			var countedTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
			countedTap.Tapped += OnCountedClicked;
			countedView.GestureRecognizers.Add(countedTap);
			lblCounted = new Label
			{
				Text = "All Counted",
				FontSize = 15
			};
			lblCounted.SetValue(Label.FontProperty, new FontTypeConverter().ConvertFromInvariantString("Small,Bold"));
			countedView.Children.Add(lblCounted);
			boxCounted = new BoxView { HeightRequest = 4 };
			countedView.Children.Add(boxCounted);
			searchBar.Children.Add(countedView);
			contentLayout.Children.Add(searchBar);

			// Search row
			var filterLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Margin = new Thickness(10, 2, 0, 0)
			};
			FilterEntry = new Entry
			{
				Placeholder = "Search...",
				HeightRequest = 30,
				Margin = new Thickness(0, 7, 0, 7),
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			FilterEntry.SetBinding(Entry.TextProperty, "FilterText");
			FilterEntry.Unfocused += UnFocused_Entry;
			FilterEntry.Focused += Focused_Entry;
			filterLayout.Children.Add(FilterEntry);

			var searchImage = new global::FFImageLoading.Svg.Forms.SvgCachedImage
			{
				WidthRequest = 50,
				Margin = new Thickness(-10, 5, 10, 10),
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.Center,
				HeightRequest = 40
			};
			searchImage.SetValue(global::FFImageLoading.Forms.CachedImage.SourceProperty, new global::FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://GarmeNo.Resources.search.svg"));
			var searchClick = new ClickGestureRecognizer();
			searchClick.Clicked += OnSearchClicked;
			searchImage.GestureRecognizers.Add(searchClick);
			filterLayout.Children.Add(searchImage);

			var searchButton = new Button
			{
				Margin = new Thickness(-60, 0, 0, 0),
				BackgroundColor = Color.Transparent,
				WidthRequest = 40
			};
			searchButton.SetBinding(Button.CommandProperty, "SearchCommand");
			filterLayout.Children.Add(searchButton);
			contentLayout.Children.Add(filterLayout);

			// List header
			noSearchBar = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(15, 10, 15, 10),
				Spacing = 20,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			noSearchBar.Children.Add(new Label
			{
				Text = "Product",
				FontSize = 15
			});
			var addButton = new Button
			{
				Padding = new Thickness(0),
				Text = "+Add",
				TextColor = global::GarmeNo.Resources.Colors.HikeColor,
				HeightRequest = 20,
				FontSize = 15,
				BackgroundColor = Color.Transparent
			};
			addButton.SetBinding(VisualElement.IsVisibleProperty, "IsAddbuttonVisible");
			addButton.Clicked += OnAddProductClicked;
			noSearchBar.Children.Add(addButton);
			noSearchBar.Children.Add(new Label
			{
				Text = "Counted",
				HorizontalOptions = LayoutOptions.EndAndExpand,
				FontSize = 15
			});
			contentLayout.Children.Add(noSearchBar);

			contentLayout.Children.Add(new BoxView
			{
				BackgroundColor = global::GarmeNo.Resources.Colors.LightBlueText,
				HeightRequest = 0.5,
				Margin = new Thickness(15, 0, 0, 0)
			});

			// Product list
			barcodeListView = new MainListView
			{
				HasUnevenRows = true,
				BackgroundColor = Color.Transparent
			};
			barcodeListView.ItemTapped += ItemTapped;
			barcodeListView.SetBinding(ListView.ItemsSourceProperty, new Binding("ProductList", BindingMode.TwoWay));

			var loadMoreGrid = new Grid { HeightRequest = 100 };
			loadMoreGrid.SetBinding(VisualElement.IsVisibleProperty, "IsMoreDataAvailable");
			var loadMoreButton = new Button
			{
				Text = "Load More...",
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Button)),
				BackgroundColor = Color.Transparent,
				TextColor = global::GarmeNo.Resources.Colors.HeaderColor
			};
			loadMoreButton.SetBinding(Button.CommandProperty, "GetMoreCommand");
			loadMoreGrid.Children.Add(loadMoreButton);
			barcodeListView.Footer = loadMoreGrid;

			var productTemplate = new DataTemplate();
			var templateLoader = new ProductTemplateLoader
			{
				parentValues = new object[] { productTemplate, barcodeListView, contentLayout, mainGrid, this },
				root = this
			};
			((global::Xamarin.Forms.Internals.IDataTemplate)productTemplate).LoadTemplate = templateLoader.LoadDataTemplate;
			barcodeListView.ItemTemplate = productTemplate;
			contentLayout.Children.Add(barcodeListView);
			mainGrid.Children.Add(contentLayout);

			Content = mainGrid;
		}
	}
}
