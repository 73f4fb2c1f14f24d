/*
 * A selectable entry that pairs an integer value with display text and an IsSelected flag.
 */
using GarmeNo.Models.Common;
using System.ComponentModel.DataAnnotations;

namespace GarmeNo.Models.Outlet
{
    public class CountriesDto : BaseModel
    {
        public int Value { get; set; }
        public string DisplayText { get; set; }
        public bool IsSelected { get; set; }
    }
}
