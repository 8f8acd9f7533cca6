/*
 * Draws a circular progress ring: a full background circle plus a clockwise arc from the top whose
 * sweep is Value/Maximum of 360 degrees, with a text label and an optional sub-label. Its
 * dependency properties hold the inputs, and their change callbacks rebuild the named XAML
 * elements directly. OnValueChanged, which runs for both Value and Maximum, clamps the inputs into
 * DrawValue and DrawMaximunValue and rebuilds both geometries. OnRadiusChanged only moves the
 * arc's start point, and OnStrokeChanged reapplies brushes, thicknesses and text. Negative values
 * and a zero Maximum draw the arc with ProgressCircleOverStroke.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace QualaTix.CustomControl
{
    /// <summary>
    /// DonutProgress.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class DonutProgress : UserControl
    {
        /// <summary>
        /// Origin of both geometries once OnValueChanged has run; the arc rotates about this point.
        /// </summary>
        private Point _center = new Point(0, 0);
        /// <summary>
        /// Top of the circle relative to _center, where the arc begins; it matches the default
        /// Radius of 10 until OnRadiusChanged moves it.
        /// </summary>
        private Point _startPoint = new Point(0, -10);

        public DonutProgress()
        {
            InitializeComponent();
            BackEllipse.Data = new EllipseGeometry(new Point(Width / 2, Height / 2), Radius, Radius);
            // Initial arc, built before any property callback has fired; with the default Value of
            // 0 the rotation is 0, so the end point equals _startPoint.
            MainEllipse.Data = new PathGeometry
            {
                Figures = new PathFigureCollection
                {
                    new PathFigure(new Point(Width / 2, 0),
                        new PathSegmentCollection
                        {
                            new ArcSegment(new RotateTransform(Value * (360.0 / Maximum), _center.X, _center.Y).Transform(_startPoint),
                                new Size(Radius * 2, Radius * 2), 0, true, SweepDirection.Clockwise, false)
                        },
                        false)
                }
            };
        }

        public double Radius
        {
            get => (double)GetValue(RadiusProperty);
            set => SetValue(RadiusProperty, value);
        }

        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public double Maximum
        {
            get => (double)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        public double BackgroundCircleStrokeThickness
        {
            get => (double)GetValue(BackgroundCircleStrokeThicknessProperty);
            set => SetValue(BackgroundCircleStrokeThicknessProperty, value);
        }

        public double ProgressCircleStrokeThickness
        {
            get => (double)GetValue(ProgressCircleStrokeThicknessProperty);
            set => SetValue(ProgressCircleStrokeThicknessProperty, value);
        }

        public Brush BackgroundCircleStroke
        {
            get => (Brush)GetValue(BackgroundCircleStrokeProperty);
            set => SetValue(BackgroundCircleStrokeProperty, value);
        }

        public Brush ProgressCircleStroke
        {
            get => (Brush)GetValue(ProgressCircleStrokeProperty);
            set => SetValue(ProgressCircleStrokeProperty, value);
        }

        public Brush ProgressCircleOverStroke
        {
            get => (Brush)GetValue(ProgressCircleOverStrokeProperty);
            set => SetValue(ProgressCircleOverStrokeProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public string SubText
        {
            get => (string)GetValue(SubTextProperty);
            set => SetValue(SubTextProperty, value);
        }

        public static readonly DependencyProperty RadiusProperty =
            DependencyProperty.Register("Radius", typeof(double), typeof(DonutProgress),
                new FrameworkPropertyMetadata(10.0, OnRadiusChanged));

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(DonutProgress),
                new FrameworkPropertyMetadata(0.0, OnValueChanged));

        /// <summary>
        /// Shares OnValueChanged with Value, because the sweep angle depends on both.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(double), typeof(DonutProgress),
                new FrameworkPropertyMetadata(50.0, OnValueChanged));

        public static readonly DependencyProperty BackgroundCircleStrokeThicknessProperty =
            DependencyProperty.Register("BackgroundCircleStrokeThickness", typeof(double), typeof(DonutProgress),
                new FrameworkPropertyMetadata(5.0, OnStrokeChanged));

        public static readonly DependencyProperty ProgressCircleStrokeThicknessProperty =
            DependencyProperty.Register("ProgressCircleStrokeThickness", typeof(double), typeof(DonutProgress),
                new FrameworkPropertyMetadata(5.0, OnStrokeChanged));

        public static readonly DependencyProperty BackgroundCircleStrokeProperty =
            DependencyProperty.Register("BackgroundCircleStroke", typeof(Brush), typeof(DonutProgress),
                new FrameworkPropertyMetadata(Brushes.Gray, OnStrokeChanged));

        public static readonly DependencyProperty ProgressCircleStrokeProperty =
            DependencyProperty.Register("ProgressCircleStroke", typeof(Brush), typeof(DonutProgress),
                new FrameworkPropertyMetadata(Brushes.Yellow, OnStrokeChanged));

        public static readonly DependencyProperty ProgressCircleOverStrokeProperty =
            DependencyProperty.Register("ProgressCircleOverStroke", typeof(Brush), typeof(DonutProgress),
                new FrameworkPropertyMetadata(Brushes.Red, OnStrokeChanged));

        /// <summary>
        /// Text and SubText use OnStrokeChanged, which refreshes both labels along with the
        /// brushes.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(DonutProgress),
                new FrameworkPropertyMetadata("", OnStrokeChanged));

        public static readonly DependencyProperty SubTextProperty =
            DependencyProperty.Register("SubText", typeof(string), typeof(DonutProgress),
                new FrameworkPropertyMetadata("", OnStrokeChanged));

        private static void OnRadiusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var progress = d as DonutProgress;
            // Only the start point changes here; the circles are rebuilt with the new Radius the
            // next time Value or Maximum changes.
            progress._startPoint = new Point(0, -progress.Radius);
        }

        /// <summary>
        /// Clamped values that OnValueChanged uses to build the arc; DrawValue is never negative
        /// there and DrawMaximunValue is never zero.
        /// </summary>
        public double DrawMaximunValue;
        public double DrawValue;

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var progress = d as DonutProgress;
            // Start from the raw value with the normal brush; the checks below clamp the value or
            // switch the brush.
            progress.DrawValue = progress.Value;
            progress.MainEllipse.Stroke = progress.ProgressCircleStroke;
            // Above Maximum: the ring is drawn full in the normal brush, e.g. Value 60 with
            // Maximum 50 gives 50/50.
            if (progress.Maximum < progress.Value)
            {
                progress.DrawValue = progress.Maximum;
            }
            else if ((progress.Value < 0) && (progress.Maximum + progress.Value < 0))
            {
                // The negative value is larger in size than Maximum, e.g. Value -60 with Maximum
                // 50 (-60 + 50 < 0), so the ring is drawn full in the over brush.
                progress.MainEllipse.Stroke = progress.ProgressCircleOverStroke;
                progress.DrawValue = progress.Maximum;
            }
            else if (progress.Value < 0)
            {
                // Any other negative value draws its size in the over brush, e.g. Value -10 with
                // Maximum 50 sweeps 10/50 × 360 = 72 degrees.
                progress.MainEllipse.Stroke = progress.ProgressCircleOverStroke;
                progress.DrawValue = -progress.Value;
            }

            // Avoids dividing by zero: a zero Maximum is drawn as a full ring (1/1) in the over
            // brush, whatever Value is.
            if (progress.Maximum == 0)
            {
                progress.MainEllipse.Stroke = progress.ProgressCircleOverStroke;
                progress.DrawMaximunValue = 1;
                progress.DrawValue = 1;
            }
            else
            {
                progress.DrawMaximunValue = progress.Maximum;
            }

            // The background circle is rebuilt on every value change, which is how a new Radius
            // reaches it.
            progress.BackEllipse.Data = new EllipseGeometry(progress._center, progress.Radius, progress.Radius);

            // A 360-degree sweep would end exactly where it starts, and an arc whose end equals
            // its start draws nothing, so a full ring is drawn as an ellipse instead.
            if (Math.Abs(progress.DrawValue * (360.0 / progress.DrawMaximunValue) - 360.0) < 0.0001)
            {
                progress.MainEllipse.Data = new EllipseGeometry(progress._center, progress.Radius, progress.Radius);
            }
            else
            {
                // The end point comes from rotating _startPoint clockwise about _center by the
                // sweep angle. For Value 25 with Maximum 50 that is 180 degrees, so the end point
                // is (0, Radius). Sweeps over 180 degrees set the large-arc flag, so the longer
                // way round is taken.
                progress.MainEllipse.Data = new PathGeometry
                {
                    Figures = new PathFigureCollection
                    {
                        new PathFigure(progress._startPoint,
                            new PathSegmentCollection
                            {
                                new ArcSegment(new RotateTransform(progress.DrawValue * (360.0 / progress.DrawMaximunValue),
                                        progress._center.X, progress._center.Y)
                                    .Transform(progress._startPoint), new Size(progress.Radius, progress.Radius), 0,
                                    (progress.DrawValue * (360.0 / progress.DrawMaximunValue) > 180) ? true: false , SweepDirection.Clockwise, true)
                            },
                            false)
                    }
                };
            }
        }

        private static void OnStrokeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            int i = 0;
            var progress = d as DonutProgress;
            progress.BackEllipse.Stroke = progress.BackgroundCircleStroke;
            // The brush choice here looks only at the sign of Value, so it matches the
            // negative-value cases of OnValueChanged.
            progress.MainEllipse.Stroke = progress.Value < 0 ? progress.ProgressCircleOverStroke : progress.ProgressCircleStroke;
            progress.BackEllipse.StrokeThickness = progress.BackgroundCircleStrokeThickness;
            progress.MainEllipse.StrokeThickness = progress.ProgressCircleStrokeThickness;
            progress.txtContent.Text = progress.Text;
            if (String.IsNullOrEmpty(progress.SubText))
                progress.txtSubContent.Visibility = Visibility.Hidden;
            else
            {
                // SubText is hidden when it is null or empty. Hidden keeps the element's layout
                // space, unlike Collapsed.
                progress.txtSubContent.Visibility = Visibility.Visible;
                progress.txtSubContent.Text = progress.SubText;
            }

            // A Text that parses as an integer is coloured by its sign; any other text keeps its
            // current foreground.
            if (int.TryParse(progress.Text, out i))
            {
                progress.txtContent.Foreground = i < 0 ? progress.ProgressCircleOverStroke : progress.ProgressCircleStroke;
            }
        }
    }
}
