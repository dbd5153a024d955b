/*
 * Builds a context with a singleton RedisClient provider and the command-line arguments as
 * parameters. It then prints the resolved client, a cache key for Main, and whether each argument
 * counts as nil.
 */
using System;
using System.Linq;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using VelraTro.DynamicProxy;

namespace VelraTro.Redis.Example;

internal static class Program
{
    private static void Main(string[] args)
    {
        var context = new InterceptorContext
        {
            ServiceProvider = new ServiceCollection().AddSingleton<RedisClient>().BuildServiceProvider(),
            Parameters = args.ToList<object>()
        };

        Console.WriteLine(context.GetClient());
        // The cast holds because Main is a method, not a constructor.
        Console.WriteLine(((MethodInfo)MethodBase.GetCurrentMethod()).GetCacheRegion() + Helper.CacheKeySeparator + context.GenerateCacheKey());

        foreach (var arg in args)
        {
            Console.WriteLine($"{arg}: {CursorUtils.IsNil(arg)}");
        }
    }
}
