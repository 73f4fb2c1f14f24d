/*
 * Lets the user choose an outlet filter, which is stored in Settings.SelectedOutletId. Each time
 * the page appears, GetOutlets fills OutletList once with an "All" entry followed by outlet
 * display texts. OutletDTO holds only the outlets, so picker indexes are one ahead of OutletDTO
 * indexes. The saved outlet is preselected when one matches. SavFilter saves 0 for "All", and for
 * any other choice saves the Value of the outlet whose display text matches.
 */
using GarmeNo.Helpers;
using GarmeNo.Models.Outlet;
using GarmeNo.Services.Outlet;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace GarmeNo.ViewModels
{
    public class FilterViewModel : ViewModel
    {
        public  ICommand SaveFilterCommand { get; private set; }

        ObservableCollection<string> _outletList;
        public List<OutletDto> OutletDTO;
        public ObservableCollection<string> OutletList
        {
            get
            {
                return _outletList;
            }
            set
            {
                _outletList = value;
                OnPropertyChanged(nameof(OutletList));
            }
        }

        string _selectedItem;
        public string SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                OnPropertyChanged(nameof(SelectedItem));
            }
        }

        private int _selectedPickerIndex;
        public int SelectedPickerIndex
        {
            get { return _selectedPickerIndex; }
            set
            {
                _selectedPickerIndex = value;
                OnPropertyChanged(nameof(SelectedPickerIndex));
            }
        }

        public FilterViewModel()
        {
            OutletList = new ObservableCollection<string>();
            SaveFilterCommand = new Command(SavFilter);

        }

        public override void OnAppearing()
        {
            base.OnAppearing();

            GetOutlets();
        }

        public void SavFilter()
        {
            // Index 0 is the "All" entry, so 0 is saved. Other choices are looked up by display
            // text because of the one-place offset: picker index 2 corresponds to OutletDTO[1].
            if (SelectedPickerIndex == 0)
            {
                Settings.SelectedOutletId = SelectedPickerIndex;
            }
            else
            {
                // When display texts repeat, the first matching outlet wins. If nothing matches,
                // or outlets never loaded, outlet 1 is saved.
                var selectedOutlet = OutletDTO?.Where(x => x.DisplayText == SelectedItem).FirstOrDefault();
                Settings.SelectedOutletId = selectedOutlet != null ? selectedOutlet.Value : 1;
            }
        }

        private async void GetOutlets()
        {
            if (OutletList == null || OutletList.Count <= 0)
            {
                OutletDatabaseServices service = new OutletDatabaseServices();
                List<OutletDto> list = await service.GetItemsAsync();
                OutletDTO = list;
                // "All" is only in the display list, never in OutletDTO, which creates the index
                // offset that SavFilter depends on.
                OutletList.Add("All");
                foreach (var item in list)
                {
                    OutletList.Add(item.DisplayText);
                }

                if (OutletList.Count > 0)
                {
                    // The picker starts on "All" and switches to the saved outlet when an outlet's
                    // Value equals the stored id. A stored 0 therefore leaves "All" selected
                    // unless some outlet has Value 0.
                    SelectedItem = OutletList[0];
                    var sameOutlet = OutletDTO.Where(x => x.Value == Settings.SelectedOutletId);
                    if (sameOutlet.Count() > 0)
                    {
                        SelectedItem = sameOutlet.FirstOrDefault().DisplayText;
                    }
                }
            }
        }
    }
}
