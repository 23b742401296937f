/*
 * Entity Framework Core context that keeps User rows in a local SQLite file and needs no injected
 * options.
 */
using ExcelWebApp.Entites;
using Microsoft.EntityFrameworkCore;

namespace ExcelWebApp.Context
{
    public class ExcelContext:DbContext
    {
        public DbSet<User> Users { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder options) => options.UseSqlite("Data Source=Excel.db");
    }
}
