/*
 * Keeps, in one lazily created shared instance, a string-keyed registry of ValueRequester objects
 * that callers register once and then look up by key.
 */
using System.Collections.Generic;

namespace Sollanix.QUAMEVIK.Model.BusiModel.Helper
{
    /// <summary>
    /// 常规数值计算器工厂
    /// </summary>
    public class ValueRequesterFactory
    {
        private static ValueRequesterFactory instance;

        private Dictionary<string, ValueRequester> requesters = new Dictionary<string, ValueRequester>();

        /// <summary>
        /// 获取工厂类的实例
        /// </summary>
        /// <returns>工厂类的实例</returns>
        public static ValueRequesterFactory GetInstance()
        {
            if (instance == null)
            {
                instance = new ValueRequesterFactory();
            }
            return instance;
        }

        /// <summary>
        /// 对请求器进行注册
        /// </summary>
        /// <param name="key">请求键值</param>
        /// <param name="request">请求计算器</param>
        public void Register(string key, ValueRequester request)
        {
            // Dictionary.Add throws if the key is already registered or is null, so each key can
            // be registered only once.
            requesters.Add(key, request);
        }

        /// <summary>
        /// 根据键值，获取请求计算器
        /// </summary>
        /// <param name="key">请求键值</param>
        /// <returns>请求计算器</returns>
        public ValueRequester GetRequester(string key)
        {
            ValueRequester result;
            // An unregistered key gives null rather than an exception, so callers must check the
            // result; a null key still throws.
            var found = requesters.TryGetValue(key, out result);
            if (found)
            {
                return result;
            }
            return null;
        }
    }
}
