/*
 * Two address sources, Kakao (0) and Local (1), displayed as their Description text by the
 * converter.
 */
namespace QualaTix.Models
{
    using QualaTix.Models.Assist;
    using System.ComponentModel;

    [TypeConverter(typeof(EnumToDescriptionConverter<AddressInfoType>))]
    public enum AddressInfoType
    {
        [Description("카카오")]
        Kakao = 0,

        [Description("로컬")]
        Local
    }   
}
