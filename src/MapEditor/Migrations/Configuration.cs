/*
 * Migration settings for Context: automatic migrations are off, so schema changes need explicit
 * migrations, and seeding adds nothing.
 */
namespace MapEditor.Migrations
{
    using System.Data.Entity;
    using System.Data.Entity.Migrations;

    internal sealed class Configuration : DbMigrationsConfiguration<MapEditor.Entity.Context>
    {
        public Configuration()
        {
            AutomaticMigrationsEnabled = false;
        }

        protected override void Seed(MapEditor.Entity.Context context)
        {
        }
    }
}
