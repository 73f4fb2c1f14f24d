namespace GarmeNo.Models.Account
{
    /// <summary>
    /// The sign-up enquiry sent to support; the names are the JSON keys.
    /// </summary>
    public class GetInTouchRequest
    {
        public string name { get; set; }
        public string email { get; set; }
        public string phone { get; set; }
        public string company { get; set; }
        public string businessType { get; set; }
        public string country { get; set; }
        public string numberOfStore { get; set; }
    }
}
