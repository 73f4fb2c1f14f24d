/*
 * Product record whose Id is marked as its SQLite table's primary key.
 */
using SQLite;

namespace GarmeNo.Models.Product
{
    public class ProductNewDto
    {
        [PrimaryKey]
        public int Id { get; set; }
    }
}
