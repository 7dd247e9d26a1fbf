/*
 * Migration settings for GartaRixDbContext: schema changes come only from explicit migration
 * classes, and Seed fills initial data through InitialDbBuilder.
 */
using System.Data.Entity.Migrations;
using EntityFramework.DynamicFilters;
using CalrivexZero.EntityFramework;
using CalrivexZero.MultiTenancy;
using GartaRix.EF;
using GartaRix.SeedData;

namespace GartaRix.Migrations
{
    public sealed class Configuration : DbMigrationsConfiguration<GartaRixDbContext>, IMultiTenantSeed
    {
        public TenantBase Tenant { get; set; }

        public Configuration()
        {
            AutomaticMigrationsEnabled = false;
            // Identifies this context's rows in the migrations history table; changing it makes
            // existing migrations look unapplied.
            ContextKey = "AdminSystem-GartaRix";
        }

        protected override void Seed(GartaRixDbContext context)
        {
            // Filters are turned off before building so the seed code reads and writes rows
            // without any dynamic filter narrowing its queries.
            context.DisableAllFilters();
            new InitialDbBuilder(context).Create();
        }
    }
}
