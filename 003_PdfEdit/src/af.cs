/// <summary>
/// Gives the text a hidden string or resource stands under: the number's own decimal digits.
/// </summary>
internal static class af
{
    internal static string ew(int id)
    {
        return id.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
}
