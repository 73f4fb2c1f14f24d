namespace GarmeNo.Models.Common
{
    /// <summary>
    /// The OAuth token reply; the names are the JSON keys.
    /// </summary>
    public class AccessTockenDto
    {
        public string access_token { get; set; }
        public string token_type { get; set; }
    }
}
