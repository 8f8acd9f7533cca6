/*
 * Cash direction: D (0) is a deposit and W (1) a withdrawal, shown by Description.
 */
using System.ComponentModel;
using QualaTix.Models.Assist;

namespace QualaTix.Models
{
	[TypeConverter(typeof(EnumToDescriptionConverter<CashGubunType>))]
	public enum CashGubunType
	{
		[Description("입금")]
		D = 0,
		[Description("출금")]
		W
	}
}
