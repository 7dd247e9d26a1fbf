/*
 * Enumerations naming the date granularity and the kinds of input control a modal form field can
 * use.
 */
namespace GartaRix.Views.Shared.Modals
{
    public enum DateTypes
    {
        Date,
        DateTime
    }

    public enum InputTypes
    {
        Text,
        List,
        Checkbox,
        Radio,
        Password,
        Textarea,
        File,
        Number,
        Date
    }
}
