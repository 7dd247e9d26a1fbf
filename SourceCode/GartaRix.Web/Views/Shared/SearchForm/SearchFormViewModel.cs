/*
 * Enumerations for search form filters: comparison operators for a condition, and short codes for
 * a field's value type.
 */
namespace GartaRix.Views.Shared.SearchForm
{
    public enum ExpType
    {
        Equal,
        NotEqual,
        Greater,
        Less,
        GreaterOrEqual,
        LessOrEqual,
        Contains,
        NotContains
    }
    public enum FieldType
    {
        S, I, In, B, Bn, D, Dn, L, Ln, Short, Sn, F, Fn, Decimal, DecimalNull, Double, DoubleNull,
    }
}
