using System;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QualaTix.Core
{
    /// <summary>
    /// Turns the "data" tokens of BrideVexApi answers into models. The API sends flags as "Y"/"N" and
    /// enums as UPPER_SNAKE names (the inverse of BrideVexCore.ConvertEnum); nulls leave a member as it
    /// is, and a list in the token replaces the list in the model rather than adding to it.
    /// </summary>
    public static class JTokenConverter<T>
    {
        /// <summary>
        /// A new T from the token, or default(T) when the token is missing or null.
        /// </summary>
        public static T Convert(JToken token)
        {
            // A JSON null arrives as a token of type Null, not as a null reference, so both are
            // checked.
            if (token == null || token.Type == JTokenType.Null)
            {
                return default(T);
            }
            return token.ToObject<T>(JTokenConverterSettings.Serializer);
        }

        /// <summary>
        /// Fills target in place from the token and returns it; a missing or null token leaves it as
        /// it is.
        /// </summary>
        public static T Convert(JToken token, T target)
        {
            // A null target is returned as null without throwing.
            if (token == null || token.Type == JTokenType.Null || target == null)
            {
                return target;
            }
            using (JsonReader reader = token.CreateReader())
            {
                // Populate sets only the members present in the token; all others keep their
                // current values.
                JTokenConverterSettings.Serializer.Populate(reader, target);
            }
            return target;
        }
    }

    internal static class JTokenConverterSettings
    {
        /// <summary>
        /// One shared serializer. The invariant culture makes number and date text parse the same
        /// on every machine.
        /// </summary>
        internal static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Culture = CultureInfo.InvariantCulture,
            Converters = { new YnBooleanConverter(), new NameEnumConverter() },
        });

        /// <summary>
        /// bool from "Y"/"N", true/false (also as text) or 1/0.
        /// </summary>
        private class YnBooleanConverter : JsonConverter
        {
            /// <summary>
            /// WriteJson is never called; with CanWrite false, writing uses the default handling.
            /// </summary>
            public override bool CanWrite => false;

            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(bool) || objectType == typeof(bool?);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                switch (reader.TokenType)
                {
                    case JsonToken.Boolean:
                        return (bool)reader.Value;
                    case JsonToken.Integer:
                        // Any non-zero number, such as 2 or -1, is read as true.
                        return System.Convert.ToInt64(reader.Value) != 0;
                    case JsonToken.Null:
                        return objectType == typeof(bool?) ? (object)null : false;
                    case JsonToken.String:
                        string text = ((string)reader.Value).Trim();
                        // The text is trimmed first, so " y " reads as true. Other words, such as
                        // "yes", throw.
                        if (text.Equals("Y", StringComparison.OrdinalIgnoreCase) || text.Equals("true", StringComparison.OrdinalIgnoreCase) || text == "1")
                            return true;
                        if (text.Equals("N", StringComparison.OrdinalIgnoreCase) || text.Equals("false", StringComparison.OrdinalIgnoreCase) || text == "0")
                            return false;
                        // An empty string becomes null for bool? but throws for bool.
                        if (text.Length == 0 && objectType == typeof(bool?))
                            return null;
                        break;
                }
                throw new JsonSerializationException(string.Format("Could not convert {0} '{1}' to boolean. Path '{2}'.", reader.TokenType, reader.Value, reader.Path));
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Enum from its name in any case, with or without underscores ("PICK_UP", "pickUp", "PickUp"),
        /// or from its number.
        /// </summary>
        private class NameEnumConverter : JsonConverter
        {
            public override bool CanWrite => false;

            public override bool CanConvert(Type objectType)
            {
                return (Nullable.GetUnderlyingType(objectType) ?? objectType).IsEnum;
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                Type enumType = Nullable.GetUnderlyingType(objectType) ?? objectType;
                bool isNullable = enumType != objectType;

                switch (reader.TokenType)
                {
                    case JsonToken.Null:
                        // A null given for a non-nullable enum becomes the value 0.
                        return isNullable ? null : Activator.CreateInstance(enumType);
                    case JsonToken.Integer:
                        // Numbers that no member defines are accepted, so 99 gives (E)99 without
                        // error.
                        return Enum.ToObject(enumType, reader.Value);
                    case JsonToken.String:
                        // Underscores are removed before comparing, so "PICK_UP" matches PickUp.
                        // If two names differ only by case or underscores, the first one declared
                        // wins.
                        string text = ((string)reader.Value).Replace("_", "").Trim();
                        if (text.Length == 0)
                            return isNullable ? null : Activator.CreateInstance(enumType);
                        string name = Enum.GetNames(enumType).FirstOrDefault(n => n.Replace("_", "").Equals(text, StringComparison.OrdinalIgnoreCase));
                        if (name != null)
                            return Enum.Parse(enumType, name);
                        // A name match is tried first. After that, numeric text such as "3" is
                        // taken as the enum's number.
                        if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out long number))
                            return Enum.ToObject(enumType, number);
                        break;
                }
                throw new JsonSerializationException(string.Format("Could not convert '{0}' to {1}. Path '{2}'.", reader.Value, enumType.Name, reader.Path));
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }
    }
}
