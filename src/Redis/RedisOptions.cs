/*
 * Settings that RedisManager reads to connect, choose a database and prefix keys.
 */
namespace DORVILIO.UTILS.Redis
{
    public class RedisOptions
    {
        public int DbIndex { get; set; }

        public string KeyPre { get; set; }

        public string ConnectionString { get; set; }
    }
}
