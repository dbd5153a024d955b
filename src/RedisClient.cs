/*
 * Empty class that the example and tests resolve through dependency injection.
 */
namespace VelraTro.Redis;

public class RedisClient
{
}
