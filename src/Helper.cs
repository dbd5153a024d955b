/*
 * Builds cache regions and keys for intercepted methods and fetches the Redis client from the
 * interceptor's service provider. A region joins namespace, type name and method name with colons.
 * A key serializes each argument to JSON, escapes it, joins the results with commas and wraps them
 * in parentheses.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using VelraTro.DynamicProxy;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;

namespace VelraTro.Redis;

internal static class Helper
{
    internal const string CacheKeySeparator = ":";

    /// <summary>
    /// Set by the first lookup that returns a client and shared by every later call, whatever
    /// context it comes from.
    /// </summary>
    private static RedisClient _redisClient;

    internal static RedisClient GetClient(this InterceptorContext context)
    {
        return _redisClient ??= context?.ServiceProvider?.GetService<RedisClient>();
    }

    internal static string GetCacheRegion(this MethodInfo method)
    {
        // For method Get on type Repo in namespace App, this gives App:Repo:Get.
        return string.Format("{1}{0}{2}{0}{3}",
            CacheKeySeparator, method.ReflectedType.Namespace, method.ReflectedType.Name, method.Name);
    }

    internal static string GenerateCacheKey(this InterceptorContext context)
        => GenerateCacheKey(context.Parameters.FormatArgumentsToPartOfCacheKey());

    private static string GenerateCacheKey(IList<string> parameters = null)
    {
        var stringBuilder = new StringBuilder();

        stringBuilder.Append("(");

        if (parameters != null && parameters.Count > 0)
        {
            // A call with no arguments yields "()", and the arguments 1 and "a" yield (1,"a").
            stringBuilder.Append(string.Join(",", parameters.Select(x => x?.ToString() ?? "<Null>")));
        }

        stringBuilder.Append(")");

        return stringBuilder.ToString();
    }

    private static IList<string> FormatArgumentsToPartOfCacheKey(this IList<object> methodArguments)
    {
        var cacheKeyArguments = methodArguments.Select(a => a.GetArgumentValue());

        var arguments = new List<string>();
        arguments.AddRange(cacheKeyArguments);
        return arguments;
    }

    private static string GetArgumentValue(this object arg)
    {
        // Null arguments get the same marker that GenerateCacheKey uses for null entries.
        if (arg == null)
        {
            return "<Null>";
        }

        // Property separators become "=" and every other "%", "=", ":" and "*" is percent-encoded, so argument
        // text cannot add key separators or scan wildcards and different arguments keep different keys.
        // For example {"Id":5} becomes {"Id"=5}.
        var json = JsonConvert.SerializeObject(arg);
        return Regex.Replace(json, "\":|[%=:*]", m => m.Value == "\":" ? "\"=" : $"%{(int)m.Value[0]:X2}");
    }
}
