namespace UIFrameworkUtils.Classes
{
    /// <summary>
    /// Common strings that will be shared across the solution.
    /// </summary>
    internal class Strings
    {
    }
}
