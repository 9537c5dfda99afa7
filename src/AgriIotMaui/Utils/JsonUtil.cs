/*
 * One shared instance that turns objects into JSON text and back, using Newtonsoft.Json defaults.
 */
using Newtonsoft.Json;

namespace AgriIotMaui.Utils
{
    public class JsonUtil
    {
        public static JsonUtil Current { get; } = new JsonUtil();

        public T DeserializeObject<T>(string json) => JsonConvert.DeserializeObject<T>(json);

        public string SerializeObject(object value) => JsonConvert.SerializeObject(value);
    }
}
