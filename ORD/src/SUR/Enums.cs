// Fixed ids of the survey settings, as stored in their ID_ columns.
namespace SUR
{
    /// <summary>
    /// Check, Radio and Alpha are the survey screen's names for Checkbox, Dropdown and
    /// Alphanumeric questions.
    /// </summary>
    public enum AnswerTypes
    {
        Checkbox = 1,
        Check = Checkbox,
        Dropdown = 2,
        Radio = Dropdown,
        Numeric = 3,
        Alphanumeric = 4,
        Alpha = Alphanumeric
    }

    public enum Targets
    {
    }

    public enum Periods
    {
    }
}
