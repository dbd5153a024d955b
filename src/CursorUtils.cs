/*
 * Tells whether a Redis scan pattern matches all keys, which holds for a null or empty value or a
 * single "*".
 */
using StackExchange.Redis;

namespace VelraTro.Redis;

internal static class CursorUtils
{
    internal const int Origin = 0;
    internal const int DefaultPageSize = 10;

    internal static bool IsNil(RedisValue pattern)
    {
        if (pattern.IsNullOrEmpty)
        {
            return true;
        }

        // Integer values are never nil and skip the byte conversion.
        if (pattern.IsInteger)
        {
            return false;
        }

        var bytes = (byte[])pattern;
        return bytes.Length == 1 && bytes[0] == (byte)'*';
    }
}
