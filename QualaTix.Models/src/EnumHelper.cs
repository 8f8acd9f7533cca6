using System;
using System.ComponentModel;

namespace QualaTix.Models
{
    /// <summary>
    /// Enum 확장 메서드
    /// </summary>
    public static class EnumHelper
    {
        /// <summary>
        /// Enum 값에 지정된 Description 문자열을 가져옴. 없으면 값의 이름을 돌려줌
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Description(this Enum value)
        {
            // An undefined numeric value or a combination of flags has no field with that name, so
            // the plain ToString text is returned.
            var field = value.GetType().GetField(value.ToString());
            if (field == null)
                return value.ToString();

            // Only a DescriptionAttribute placed directly on the field is read; inherit is false,
            // and if several are present the first one is used.
            var attributes = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (attributes == null || attributes.Length == 0)
                return value.ToString();

            return attributes[0].Description;
        }
    }
}
