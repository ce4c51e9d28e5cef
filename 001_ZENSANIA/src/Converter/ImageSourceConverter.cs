using System;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace ZENSANIA.Converter
{
    /// <summary>
    /// Handles only ImageSource members. Reading always gives null, so images are never restored
    /// from JSON, and writing emits null.
    /// </summary>
    public class ImageSourceConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(ImageSource);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return null;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteNull();
        }
    }
}
