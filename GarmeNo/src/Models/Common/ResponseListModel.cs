/*
 * Response envelope whose result starts as an empty list, so enumerating it works before any value
 * is assigned.
 */
using System.Collections.Generic;
namespace GarmeNo.Models.Common
{
    public class ResponseListModel<T> : AjaxResponse
    {
        public ResponseListModel()
        {
            result = new List<T>();
        }
        public IEnumerable<T> result { get; set; }
    }
}
