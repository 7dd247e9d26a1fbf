// Stand-in for EntityFramework.DynamicFilters: remembers the contexts whose filters are switched off;
// the repositories' soft-delete filter reads it.
using System.Data.Entity;
using System.Runtime.CompilerServices;

namespace EntityFramework.DynamicFilters
{
    public static class DynamicFilterExtensions
    {
        private static readonly ConditionalWeakTable<DbContext, object> Disabled = new ConditionalWeakTable<DbContext, object>();

        public static void DisableAllFilters(this DbContext context)
        {
            Disabled.GetValue(context, c => new object());
        }

        public static bool AreFiltersEnabled(this DbContext context)
        {
            return !Disabled.TryGetValue(context, out _);
        }
    }
}
