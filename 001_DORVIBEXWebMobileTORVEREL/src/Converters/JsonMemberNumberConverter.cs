using System;
using Newtonsoft.Json;
using DORVIBEX.Web.Mobile.TORVEREL.Services;

namespace DORVIBEX.Web.Mobile.TORVEREL.Converters
{
    /// <summary>
    /// Sends a member number the way the services key it, without the hyphen the forms show:
    /// "100000001-01" is written as "10000000101". Reading keeps the text as sent.
    /// </summary>
    public class JsonMemberNumberConverter : JsonConverter
    {
        private static readonly StringFormatService _formatService = new StringFormatService();

        public override bool CanConvert(Type objectType) => objectType == typeof(string);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return reader.Value?.ToString();
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteValue(_formatService.ToMemberNumber(value.ToString().Trim()));
        }
    }
}
