/*
 * Static helpers around Newtonsoft.Json that turn objects into JSON strings and turn JSON strings
 * or streams back into objects. Error handling differs between them. SerialiseObject,
 * DeserialiseObject and DeserializeFromStream swallow exceptions and return null or default.
 * CreateFromJsonStream and ReadJson let exceptions reach the caller. The stream methods wrap the
 * stream in a StreamReader, and disposing that reader closes the caller's stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace ZENSANIA
{
    public static class JSONParser
    {
        #region Public Methods
        public static string SerialiseObject(object obj)
        {
            try
            {
                // Null-valued members are left out of the output.
                var settings = new JsonSerializerSettings()
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    MissingMemberHandling = MissingMemberHandling.Ignore
                };

                return JsonConvert.SerializeObject(obj, settings);
            }
            catch (Exception)
            {
                // Any serialisation failure, such as a reference loop, returns null, so callers
                // must check the result.
                return null;
            }
        }

        public static T DeserialiseObject<T>(string value)
        {
            var settings = new JsonSerializerSettings()
            {
                NullValueHandling = NullValueHandling.Ignore,
                MissingMemberHandling = MissingMemberHandling.Ignore
            };

            T result = default(T);

            try
            {
                // Null, empty or malformed input all give default(T): null for classes, 0 for int.
                if (!string.IsNullOrEmpty(value))
                {
                    result = JsonConvert.DeserializeObject<T>(value, settings);
                }
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// Uses default settings with no try/catch, so malformed JSON throws to the caller.
        /// </summary>
        public static T CreateFromJsonStream<T>(Stream stream)
        {
            var serializer = new JsonSerializer();
            using (var sr = new StreamReader(stream))
            {
                return (T)serializer.Deserialize(sr, typeof(T));
            }
        }

        public static object DeserializeFromStream(Stream stream)
        {
            try
            {
                var serializer = new JsonSerializer();
                if (stream != null)
                {
                    using (var sr = new StreamReader(stream))
                    using (var jsonTextReader = new JsonTextReader(sr))
                    {
                        // The target type is untyped, so a JSON object comes back as a JObject and
                        // an array as a JArray.
                        var result = serializer.Deserialize(jsonTextReader);
                        return result;
                    }
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// An iterator method, so nothing is read until enumeration starts. The readers and stream
        /// are disposed when enumeration ends or is abandoned.
        /// </summary>
        public static IEnumerable<TResult> ReadJson<TResult>(Stream stream)
        {
            var serializer = new JsonSerializer();
            if (stream != null)
            {
                using (var reader = new StreamReader(stream))
                using (var jsonReader = new JsonTextReader(reader))
                {
                    // Allows several top-level values back to back: {"a":1}{"a":2} yields two
                    // items. Each Read moves to the next value's start token, which Deserialize
                    // then consumes.
                    jsonReader.SupportMultipleContent = true;
                    while (jsonReader.Read())
                    {
                        yield return serializer.Deserialize<TResult>(jsonReader);
                    }
                }
            }
        }
        #endregion
    }
}
