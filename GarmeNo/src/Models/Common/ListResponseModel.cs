namespace GarmeNo.Models.Common
{
    public class ListResponseModel<T> : AjaxResponse
    {
        public ListResponseModel()
        {
            // Starts with an empty list, so a failed call can still be read as "no items".
            result = new ListResultDto<T>();
        }
        public ListResultDto<T> result { get; set; }
    }
}
