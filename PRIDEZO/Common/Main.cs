using System.Text.RegularExpressions;

namespace PRIDEZO.Common
{
    public static class Main
    {
        /// <summary>
        /// whether the text is one email address.
        /// </summary>
        public static bool IsEmail(string text)
        {
            return !string.IsNullOrEmpty(text) && Regex.IsMatch(text.Trim(), @"^[\w.+-]+@[\w-]+(\.[\w-]+)+$");
        }
    }
}
