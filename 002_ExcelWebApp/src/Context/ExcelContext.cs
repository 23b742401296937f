using ExcelWebApp.Entites;
using Microsoft.EntityFrameworkCore;

namespace ExcelWebApp.Context
{
    public class ExcelContext:DbContext
    {
        public DbSet<User> Users { get; set; }
    }
}
