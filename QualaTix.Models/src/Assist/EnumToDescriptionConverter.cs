/*
 * Turns values of enum T into the text of their Description attribute and falls back to the member
 * name. Each constructor call fills a dictionary that is static per closed type T, so all
 * converter instances for one enum share one table, and ConvertTo only reads from it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace QualaTix.Models.Assist
{
    /// <summary>
    /// 열거형 값을 Description 문구로 변환
    /// </summary>
    public class EnumToDescriptionConverter<T> : EnumConverter where T : struct
    {
        /// <summary>
        /// Shared by every instance for the same T; each value is added once and never removed.
        /// </summary>
        private static readonly Dictionary<T, string> _descriptions = new Dictionary<T, string>();

        public EnumToDescriptionConverter() : base(typeof(T))
        {
            Init();
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                if (value == null)
                    return string.Empty;

                if (value is T)
                {
                    T key = (T)value;
                    if (_descriptions.ContainsKey(key))
                        return _descriptions[key];
                }

                // A value that is not of type T, such as a boxed int, is only converted with
                // ToString.
                return value.ToString();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        private void Init()
        {
            foreach (T item in Enum.GetValues(typeof(T)))
            {
                // Skips values already present, so a second converter instance or an enum value
                // that repeats does not make Add throw.
                if (_descriptions.ContainsKey(item))
                    continue;

                FieldInfo field = item.GetType().GetField(item.ToString());
                if (field == null)
                {
                    _descriptions.Add(item, item.ToString());
                    continue;
                }

                DescriptionAttribute[] attributes = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);
                // A missing attribute and a blank description both fall back to the name, so a
                // member without Description maps to its own name.
                if (attributes.Length < 1)
                    _descriptions.Add(item, item.ToString());
                else if (string.IsNullOrWhiteSpace(attributes[0].Description))
                    _descriptions.Add(item, item.ToString());
                else
                    _descriptions.Add(item, attributes[0].Description);
            }
        }
    }
}
