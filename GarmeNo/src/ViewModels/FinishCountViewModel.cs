/*
 * Declares a view model that adds nothing to its ViewModel base apart from an empty constructor.
 */
namespace GarmeNo.ViewModels
{
    public class FinishCountViewModel : ViewModel
    {
        public FinishCountViewModel()
        {
        }
    }
}
