using System;

namespace QualaTix.Common
{
    /// <summary>
    /// 문자열로 열거형 값을 찾습니다.
    /// </summary>
    public static class SearchEnum<T> where T : struct
    {
        /// <summary>
        /// 이름이 같은 (대소문자 무시) 열거형 값을 돌려주고, 없으면 defaultValue를 돌려줍니다.
        /// </summary>
        public static T FindForString(string value, T defaultValue = default(T))
        {
            foreach (var name in Enum.GetNames(typeof(T)))
            {
                // Only value is trimmed, and names compare case-insensitively. A null value
                // matches no name and gives defaultValue.
                if (string.Equals(name, value?.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    return (T)Enum.Parse(typeof(T), name);
                }
            }
            return defaultValue;
        }
    }
}
