using System;
using System.Windows.Data;
using System.Windows.Markup;

namespace QualaTix.Assist
{
  /// <summary>
  /// Control(Window) 넓이 별 글자 크기 컨버터.
  /// Window 넓이가 1 미만이면 창에 글씨가 보이지 않으므로 고정 크기를 반환합니다.
  /// </summary>
  [ValueConversion(typeof(double), typeof(double))]
  public class WidthToFontSizeConverter : MarkupExtension, IValueConverter
  {
    /// <summary>
    /// 컨버터 형식
    /// </summary>
    private static WidthToFontSizeConverter converter;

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
      double tempValue = 0;
      // The parameter must be set in XAML; a missing ConverterParameter throws here.
      string controlName = parameter.ToString();

      if (controlName == "NavigationButton")
      {
        // Below 1 the control has no real size yet, so a fixed size keeps text visible.
        if ((double)value < 1)
          return 11d;

        // Scales at 13 percent of width with a cap of 16, e.g. width 100 gives 13 and width 200
        // gives 16.
        tempValue = 0.13 * (double)value;
        return 16 < tempValue ? 16 : tempValue;
      }

      if (controlName == "OrderHistory")
      {
        if ((double)value < 1)
          return 10d;

        // Scales at 3 percent of width with a cap of 14, e.g. width 400 gives 12.
        tempValue = 0.03 * (double)value;
        return 14 < tempValue ? 14 : tempValue;
      }

      if ((double)value < 1)
        return 14d;

      // Every other parameter is clamped to 14 through 18, e.g. width 300 gives 15.6.
      tempValue = 0.052 * (double)value;

      if (tempValue < 14)
        return 14d;

      return 18 < tempValue ? 18 : tempValue;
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
      // Width is one way only; binding back to the source throws.
      throw new NotSupportedException();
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
      if (converter == null)
      {
        converter = new WidthToFontSizeConverter();
      }

      return converter;
    }

    #endregion Methods
  }
}
