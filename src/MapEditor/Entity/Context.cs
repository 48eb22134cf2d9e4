/*
 * Entity Framework context built from the MainCon name, exposing the CellImages set.
 */
using System.Data.Entity;

namespace MapEditor.Entity
{
    public class Context : DbContext
    {
        public Context() :  base("MainCon")
        {
        }

        public DbSet<CellImage> CellImages { get; set; }
    }
}
