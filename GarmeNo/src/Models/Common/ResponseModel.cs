/*
 * ResponseModel adds a typed result to AjaxResponse; RequestModel wraps one typed input.
 */
namespace GarmeNo.Models.Common
{
    public class ResponseModel<T> : AjaxResponse
    {
        public T result { get; set; }
    }
    public class RequestModel<T>
    {
        public T input { get; set; }
    }
}
