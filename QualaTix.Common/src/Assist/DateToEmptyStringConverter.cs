using System;
using System.Windows.Data;
using System.Windows.Markup;

namespace QualaTix.Assist
{
  /// <summary>
  /// 입력 받은 날짜와 빈 날짜 사이의 데이터 바인딩 컨버터입니다.
  /// </summary>
  public sealed class DateToEmptyStringConverter : MarkupExtension, IValueConverter
  {
    /// <summary>
    /// 컨버터 형식
    /// </summary>
    private static DateToEmptyStringConverter converter;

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
      // The cast throws if the bound value is null or not a DateTime; only a boxed DateTime is
      // accepted.
      var date = (DateTime)value;
      // 1001-01-01 is the sentinel for "no date" and shows as an empty cell; any other date shows
      // as, e.g., 2024-03-05 with the time dropped.
      return date == new DateTime(1001, 1, 1) ? string.Empty : date.ToString("yyyy-MM-dd");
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
      // Strips the dashes so "2024-03-05" goes back as "20240305", a string and not a DateTime.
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
      // One shared instance serves every XAML use; the check is not locked, so two first calls at
      // once may each create one.
      if (converter == null)
      {
        converter = new DateToEmptyStringConverter();
      }
      return converter;
    }

    #endregion Methods
  }
}
