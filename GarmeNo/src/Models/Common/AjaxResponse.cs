namespace GarmeNo.Models.Common
{
    /// <summary>
    /// The server's envelope: success, plus error when success is false.
    /// </summary>
    public class AjaxResponse
    {
        public bool success { get; set; }
        public Error error { get; set; }
    }
}
