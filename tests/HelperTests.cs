/*
 * Checks the helpers with xUnit: which cursor values count as nil, how cache regions and argument
 * keys are spelled, and that GetClient keeps the first client it resolves.
 */
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;
using StackExchange.Redis;
using VelraTro.DynamicProxy;
using Xunit;

namespace VelraTro.Redis.Tests;

public class HelperTests
{
    [Fact]
    public void IsNil_IsTrueOnlyForEmptyOrMatchAll()
    {
        Assert.True(CursorUtils.IsNil(RedisValue.Null));
        Assert.True(CursorUtils.IsNil(""));
        Assert.True(CursorUtils.IsNil("*"));
        Assert.False(CursorUtils.IsNil(5));
        Assert.False(CursorUtils.IsNil("user:*"));
    }

    [Fact]
    public void GetCacheRegion_JoinsNamespaceTypeAndMethod()
    {
        var method = typeof(HelperTests).GetMethod(nameof(GetCacheRegion_JoinsNamespaceTypeAndMethod));

        Assert.Equal("VelraTro.Redis.Tests:HelperTests:GetCacheRegion_JoinsNamespaceTypeAndMethod", method.GetCacheRegion());
    }

    [Fact]
    public void GenerateCacheKey_ListsArgumentsWithoutSeparatorsOrWildcards()
    {
        var arguments = new List<object> { 5, null, "a:b*", "a\"=b", new { Id = 5 } };

        // Null prints as <Null>, strings are quoted with inner quotes escaped, ':' '*' '=' become
        // %3A %2A %3D, an anonymous object prints as {"Id"=5}, and no arguments gives ().
        Assert.Equal("(5,<Null>,\"a%3Ab%2A\",\"a\\\"%3Db\",{\"Id\"=5})", new InterceptorContext { Parameters = arguments }.GenerateCacheKey());
        Assert.Equal("()", new InterceptorContext { Parameters = new List<object>() }.GenerateCacheKey());
    }

    [Fact]
    public void GetClient_CachesTheFirstClientResolved()
    {
        var first = new RedisClient();
        InterceptorContext With(IServiceCollection services) => new InterceptorContext { ServiceProvider = services.BuildServiceProvider() };

        Assert.Null(With(new ServiceCollection()).GetClient());
        Assert.Same(first, With(new ServiceCollection().AddSingleton(first)).GetClient());
        // A second registered client is ignored, so the first non-null client stays cached; the
        // empty provider before it yields null without caching, so the order of these asserts
        // matters.
        Assert.Same(first, With(new ServiceCollection().AddSingleton(new RedisClient())).GetClient());
    }
}
