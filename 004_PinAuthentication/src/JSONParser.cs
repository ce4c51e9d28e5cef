/*
 * Static helpers around Newtonsoft.Json. The string methods skip null values and ignore unknown
 * members. They catch every exception and return null or the type's default instead. The stream
 * methods use a plain serializer and let exceptions propagate. Their readers dispose the passed
 * stream when done. ReadJson yields values lazily from a stream holding several JSON documents in
 * a row.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace PinAuthentication
{
    public static class JSONParser
    {
        public static string SerialiseObject(object obj)
        {
            try
            {
                var settings = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    MissingMemberHandling = MissingMemberHandling.Ignore
                };
                return JsonConvert.SerializeObject(obj, settings);
            }
            catch (Exception ex)
            {

                // A failed serialisation returns null, so callers cannot tell it apart from an
                // error by anything else.
                return null;
            }
        }

        public static T DeserialiseObject<T>(string value)
        {
            var settings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                MissingMemberHandling = MissingMemberHandling.Ignore
            };
            // Preset to default, so a parse failure returns null for reference types and zero or
            // false for value types.
            T returnValue = default(T);
            try
            {
                returnValue = JsonConvert.DeserializeObject<T>(value, settings);
            }
            catch (Exception ex)
            {
            }
            return returnValue;
        }

        public static T CreateFromJsonStream<T>(Stream stream)
        {
            var serializer = new JsonSerializer();
            // Disposing the StreamReader also closes the caller's stream, so the stream cannot be
            // read again afterwards.
            using (var sr = new StreamReader(stream))
                return (T)serializer.Deserialize(sr, typeof(T));
        }

        public static object DeserializeFromStream(Stream stream)
        {
            var serializer = new JsonSerializer();
            using (var sr = new StreamReader(stream))
            using (var jsonTextReader = new JsonTextReader(sr))
                return serializer.Deserialize(jsonTextReader);
        }

        public static IEnumerable<TResult> ReadJson<TResult>(Stream stream)
        {
            var serializer = new JsonSerializer();
            using (var reader = new StreamReader(stream))
            using (JsonTextReader jsonReader = new JsonTextReader(reader))
            {
                // Allows several top-level JSON values back to back, so {"a":1}{"a":2} yields two
                // items.
                jsonReader.SupportMultipleContent = true;
                while (jsonReader.Read())
                {
                    // Each Deserialize starts at the token Read just reached and consumes that
                    // whole value. The reader and stream stay open only while the caller keeps
                    // enumerating.
                    yield return serializer.Deserialize<TResult>(jsonReader);
                }
            }
        }
    }
}
