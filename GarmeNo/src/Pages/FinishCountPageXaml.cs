/*
 * Declares a page bound by type to FinishCountViewModel, adding no behavior.
 */
using GarmeNo.ViewModels;

namespace GarmeNo.Pages
{
    public class FinishCountPageXaml : BaseContentPage<FinishCountViewModel>
    {

        /// <summary>
        /// Does nothing beyond the implicit base constructor call.
        /// </summary>
        public FinishCountPageXaml()
        {

        }
    }
}
