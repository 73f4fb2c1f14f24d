/*
 * Carries an error's message and details as two lower-case string properties.
 */
namespace GarmeNo.Models.Common
{
    public class Error
    {
        public string message { get; set; }
        public string details { get; set; }
    }
}
