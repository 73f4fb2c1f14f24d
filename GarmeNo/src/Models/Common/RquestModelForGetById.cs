/*
 * Wraps a single integer Id as a request object.
 */
namespace GarmeNo.Models.Common
{
    public class RquestModelForGetById
    {
        public int Id { get; set; }
    }
}
