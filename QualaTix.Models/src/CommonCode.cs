/*
 * A code value with an optional name and description, compared by Code alone. Equals and
 * GetHashCode both use only Code, so two instances with the same Code but different names are
 * equal and hash alike. A string converts implicitly to an instance with only Code set.
 */
using System.Collections.Generic;

namespace QualaTix.Models
{
    public class CommonCode
    {
        public string Code { get; set; } = string.Empty;

        public CommonCode()
        {

        }

        public CommonCode(string code)
        {
            this.Code = code;
        }
        public CommonCode(string code, string codeName)
        {
            this.Code = code;
            this.CodeName = codeName;
        }

        /// <summary>
        /// Copies all three properties and throws if commonCode is null.
        /// </summary>
        public CommonCode(CommonCode commonCode)
        {
            this.Code = commonCode.Code;
            this.CodeName = commonCode.CodeName;
            this.CodeDescription = commonCode.CodeDescription;
        }

        public string CodeName { get; set; }
        public string CodeDescription { get; set; }

        public override string ToString()
        {
            return string.Format("{0} : {1}", this.Code, this.CodeName);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CommonCode);
        }

        public bool Equals(CommonCode obj)
        {
            if (obj == null)
                return false;

            return this.Code == obj.Code;
        }

        public override int GetHashCode()
        {
            int hashCode = -1993289415;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Code);
            return hashCode;
        }

        /// <summary>
        /// A null string yields an instance whose Code is null, replacing the empty default.
        /// </summary>
        public static implicit operator CommonCode(string value)
        {
            return new CommonCode(value);
        }

    }
}
