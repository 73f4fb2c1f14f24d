using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace GarmeNo.Models
{
    public class ProductDto
    {
        [Key]
        public int Id { get; set; }
        public bool IsActive { get; set; }
        public int? ParentId { get; set; }
        public string Name { get; set; }
        public string Sku { get; set; }
        public string BarCode { get; set; }

        /// <summary>
        /// The stock of the current outlet; ProductOutlets holds every outlet's.
        /// </summary>
        public ProductOutletDto ProductOutlet { get; set; }
        public List<ProductOutletDto> ProductOutlets { get; set; }
        public List<ProductAttributeDto> ProductAttributes { get; set; }
        public List<ProductVarientDto> ProductVarients { get; set; }
        public List<ProductCategoryDto> ProductCategories { get; set; }
        public List<ProductExtraDto> ProductExtras { get; set; }
        public List<ProductTagDto> ProductTags { get; set; }

        /// <summary>
        /// Products are equal by Id, so pages that return the same product more than once collapse
        /// to one entity before it is saved.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is ProductDto other && other.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
