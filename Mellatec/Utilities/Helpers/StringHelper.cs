/*
 * Thin wrapper that is true for null, empty or whitespace-only text.
 */
namespace Mellatec.Utilities.Helpers
{
    public static class StringHelper
    {
        public static bool IsNullOrWhiteSpace(string value) => string.IsNullOrWhiteSpace(value);
    }
}
