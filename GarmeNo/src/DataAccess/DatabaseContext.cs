using GarmeNo.Interfaces;
using GarmeNo.Models;
using Microsoft.EntityFrameworkCore;
using Xamarin.Forms;

namespace GarmeNo.DataAccess
{
    /// <summary>
    /// The EF Core store for products, users and the subscription, in a database file of its own
    /// (DatabaseSqlite keeps the sqlite-net tables in another).
    /// </summary>
    public class DatabaseContext : DbContext
    {
        public DbSet<ProductDto> Products { get; set; }
        public DbSet<ProductOutletDto> ProductOutlets { get; set; }
        public DbSet<VariantProductOutletDto> VariantProductOutlets { get; set; }
        public DbSet<ProductExtraDto> ProductExtras { get; set; }
        public DbSet<ProductTagDto> ProductTags { get; set; }
        public DbSet<UserListDto> UserLists { get; set; }
        public DbSet<RoleListDto> RoleLists { get; set; }
        public DbSet<SubscriptionDto> Subscriptions { get; set; }

        public DatabaseContext()
        {
            Database.EnsureCreated();
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            if (!optionsBuilder.IsConfigured)
            {
                var dbPath = DependencyService.Get<ISQLite>().GetFilePath("GarmeNo");
                optionsBuilder.UseSqlite("Filename=" + dbPath);
            }
        }

        /// <summary>
        /// The services replace a row by deleting it and adding the server's copy. Every child
        /// row therefore goes with its parent in the database (cascade), since the deleted parent
        /// is loaded without its children.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            base.OnModelCreating(modelBuilder);

            modelBuilder.Entity<ProductDto>(product =>
            {
                // Both stock navigations use shadow keys of their own; ProductOutletDto.ProductId
                // stays a plain column, as stock rows may arrive for products not stored here.
                product.HasOne(p => p.ProductOutlet)
                    .WithOne()
                    .HasForeignKey<ProductOutletDto>("CurrentOfProductId")
                    .OnDelete(DeleteBehavior.Cascade);
                product.HasMany(p => p.ProductOutlets)
                    .WithOne()
                    .HasForeignKey("OwnerProductId")
                    .OnDelete(DeleteBehavior.Cascade);
                product.HasMany(p => p.ProductExtras)
                    .WithOne()
                    .HasForeignKey(x => x.ProductId)
                    .OnDelete(DeleteBehavior.Cascade);
                product.HasMany(p => p.ProductTags)
                    .WithOne()
                    .HasForeignKey(x => x.ProductId)
                    .OnDelete(DeleteBehavior.Cascade);
                product.HasMany(p => p.ProductAttributes)
                    .WithOne()
                    .OnDelete(DeleteBehavior.Cascade);
                product.HasMany(p => p.ProductCategories)
                    .WithOne()
                    .OnDelete(DeleteBehavior.Cascade);
                product.HasMany(p => p.ProductVarients)
                    .WithOne()
                    .OnDelete(DeleteBehavior.Cascade);
            });

            modelBuilder.Entity<ProductAttributeDto>()
                .HasMany(a => a.ProductAttributeValues)
                .WithOne()
                .OnDelete(DeleteBehavior.Cascade);

            modelBuilder.Entity<ProductVarientDto>(variant =>
            {
                variant.HasMany(v => v.VariantAttributesValues)
                    .WithOne()
                    .OnDelete(DeleteBehavior.Cascade);
                variant.HasOne(v => v.VariantOutlet)
                    .WithOne()
                    .HasForeignKey<VariantProductOutletDto>("VariantId")
                    .OnDelete(DeleteBehavior.Cascade);
            });

            modelBuilder.Entity<SubscriptionDto>()
                .HasOne(s => s.Edition)
                .WithOne()
                .HasForeignKey<Edition>(e => e.TenantId)
                .OnDelete(DeleteBehavior.Cascade);
        }
    }
}
