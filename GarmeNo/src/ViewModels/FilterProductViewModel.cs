/*
 * Runs inventory searches for a product filter screen. SearchCommand sends FilterText, OutletId
 * and IsOmitToggled to StockService and keeps only results whose Entity is "Product". It marks as
 * visible each product whose display text appears in InventoryList and publishes the results as a
 * new FilterList. The caller must set OutletId, IsOmitToggled and InventoryList before running a
 * search.
 */
using GarmeNo.Models.Stock;
using GarmeNo.Servicies.Stock;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace GarmeNo.ViewModels
{
    public class FilterProductViewModel : ViewModel
    {
        ObservableCollection<FilteredInventoryDto> _filterList;
        public int OutletId;
        public bool IsOmitToggled;

        public  ICommand SearchCommand { get; }


        public string FilterText { get; set; }

        public ObservableCollection<FilteredInventoryDto> InventoryList { get; set; }

        public ObservableCollection<FilteredInventoryDto> FilterList
        {
            get
            {
                return _filterList;
            }
            set
            {
                _filterList = value;
                OnPropertyChanged(nameof(FilterList));
            }
        }


        public FilterProductViewModel()
        {
            StockService stockService = new StockService();

            SearchCommand = new Command(async () =>
            {
                using (new Busy(this))
                {
                    var response = (await stockService.GetSearchedInventory(FilterText, OutletId, IsOmitToggled));

                    var products = response.result.items.Where(x => x.Entity == "Product");

                    foreach (var p in products)
                    {
                        // Products match by DisplayText alone, and the inner loop stops at the
                        // first match. Products with no match keep whatever IsVisible value the
                        // service returned.
                        foreach (var f in InventoryList)
                        {
                            if (f.DisplayText == p.DisplayText)
                            {
                                p.IsVisible = true;
                                break;
                            }
                        }
                    }

                    FilterList = new ObservableCollection<FilteredInventoryDto>(products);
                }
            });

        }
    }
}
