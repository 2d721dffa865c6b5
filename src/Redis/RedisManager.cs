/*
 * Holds one StackExchange.Redis connection, opened synchronously in the constructor from
 * RedisOptions. It exposes that connection along with the configured database and a key-prefix
 * helper, and every Database call goes through the same multiplexer.
 */
using StackExchange.Redis;
namespace DORVILIO.UTILS.Redis
{
    public class RedisManager
    {
        private readonly RedisOptions _redisOption;
        private readonly ConnectionMultiplexer _connectionMultiplexer;

        public RedisManager(RedisOptions redisOptions)
        {
            _redisOption = redisOptions;

            _connectionMultiplexer = ConnectionMultiplexer.Connect(redisOptions.ConnectionString);
        }

        public ConnectionMultiplexer ConnectionMultiplexer => _connectionMultiplexer;

        /// <summary>
        /// 返回Redis数据库
        /// </summary>
        public IDatabase Database
        {
            get
            {
                // DbIndex selects which logical database is returned.
                return _connectionMultiplexer.GetDatabase(_redisOption.DbIndex);
            }
        }

        public RedisKey KeyWithPrefix(RedisKey key,string keyPre=null)
        {
            // An explicit keyPre overrides the configured KeyPre. For example, key "user:1" with
            // KeyPre "app:" becomes "app:user:1".
            key = key.Prepend(keyPre ?? _redisOption.KeyPre);
            return key;
        }
    }
}
