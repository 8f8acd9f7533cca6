using System;
using System.Windows.Data;
using System.Windows.Markup;

namespace QualaTix.Assist
{
  /// <summary>
  /// 입력받은 텍스트와 전화번호 사이의 데이터 바인딩 컨버터입니다.
  /// </summary>
  public sealed class StringToTelStringConverter : MarkupExtension, IValueConverter
  {
    /// <summary>
    /// 컨버터 형식
    /// </summary>
    private static StringToTelStringConverter converter;

    /// <summary>
    /// Model에서 View로 보내질 때 변경되는 전송 값
    /// </summary>
    /// <param name="value">전송 정보</param>
    /// <param name="targetType">대상 형식</param>
    /// <param name="parameter">매개 변수</param>
    /// <param name="culture">문화권 구분</param>
    /// <returns>변경 된 전송 정보</returns>
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // Null binds as empty text. Any other value is formatted through ToString, so a bound number
      // works as well as a string.
      string tel = null;
      if (value != null)
      {
        tel = value.ToString();
      }
      else
      {
        return string.Empty;
      }

      // Dashes are added only for 8 to 12 characters, and other lengths come back unchanged.
      // ConvertBack strips every dash, so 010-1234-5678 round-trips to 01012345678.
      return QualaTix.Common.StringConverter.ToTelString(tel);
    }

    /// <summary>
    /// View에서 Model로 보내질 때 변경되는 전송 값
    /// </summary>
    /// <param name="value">전송 정보</param>
    /// <param name="targetType">대상 형식</param>
    /// <param name="parameter">매개 변수</param>
    /// <param name="culture">문화권 구분</param>
    /// <returns>변경 된 전송 정보</returns>
    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // Removing every dash undoes Convert, so the model keeps digits only.
      return value == null ? string.Empty : (value.ToString()).Replace("-", string.Empty);
    }

    #region Methods

    /// <summary>
    /// 본 컨버터 인스턴스를 가져옵니다.
    /// XAML에서 본 컨버터 인스턴스를 정적 리소스로 쉽게 참조할 수 있게 합니다.
    /// </summary>
    /// <param name="serviceProvider">XAML 마크업 확장 서비스 지원을 정의합니다..</param>
    /// <returns> 본 컨버터 인스턴스입니다.. </returns>
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      // Every XAML use of this markup extension gets this one shared instance. That works because
      // the converter keeps no per-use state.
      if (converter == null)
      {
        converter = new StringToTelStringConverter();
      }
      return converter;
    }

    #endregion Methods
  }
}
