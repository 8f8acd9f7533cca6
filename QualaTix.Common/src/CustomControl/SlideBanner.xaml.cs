/*
 * A WPF banner control that downloads advertisement images into a local cache folder, wraps each
 * one in a rounded Border, and slides them right to left in an endless loop. Assigning
 * AdvertiseList runs AdvertiseListChange, which rebuilds the LocalBanner list and starts the loop
 * by calling Storyboard_Completed. Each finished slide-in then calls Storyboard_Completed again.
 * The _cycle counter, shared by both methods, stops animation chains that belong to an earlier
 * list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using QualaTix.Common;
using QualaTix.Models;

namespace QualaTix.CustomControl
{
    public partial class SlideBanner : UserControl
    {
        /// <summary>
        /// Read only when the list is rebuilt, so changing it later leaves existing borders as they
        /// are.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(SlideBanner), new PropertyMetadata(new CornerRadius()));

        /// <summary>
        /// The change callback fires only when a different list instance is assigned, not when
        /// items are added to the current list.
        /// </summary>
        public static readonly DependencyProperty AdvertiseListProperty =
            DependencyProperty.Register("AdvertiseList", typeof(List<Advertise>), typeof(SlideBanner),
                new FrameworkPropertyMetadata(new List<Advertise>(), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    AdvertiseListChange));

        public static readonly DependencyProperty AdvertiseClickCommandProperty =
            DependencyProperty.Register("AdvertiseClickCommand", typeof(ICommand), typeof(SlideBanner));

        /// <summary>
        /// Holds one entry per advertisement, in list order, and is rebuilt on every list change.
        /// </summary>
        List<LocalBanner> _localBannerList;
        /// <summary>
        /// The banner on screen, which the next step slides out to the left.
        /// </summary>
        LocalBanner _oldLocalBanner;
        LocalBanner _newLocalBanner;
        /// <summary>
        /// A generation number: each list change increments it, so completion handlers captured for
        /// an older list do nothing.
        /// </summary>
        int _cycle;

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public IEnumerable<object> AdvertiseList
        {
            get { return (IEnumerable<object>)GetValue(AdvertiseListProperty); }
            set { SetValue(AdvertiseListProperty, value); }
        }

        public ICommand AdvertiseClickCommand
        {
            get { return (ICommand)GetValue(AdvertiseClickCommandProperty); }
            set { SetValue(AdvertiseClickCommandProperty, value); }
        }

        private static void AdvertiseListChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            //캐시 폴더 생성
            var cacheDirectory = AppDomain.CurrentDomain.BaseDirectory + @"Resources\";
            if (!Directory.Exists(cacheDirectory))
                Directory.CreateDirectory(cacheDirectory);
            
            cacheDirectory += @"Advertise\";
            if (!Directory.Exists(cacheDirectory))
                Directory.CreateDirectory(cacheDirectory);


            var context = d as SlideBanner;
            // Incrementing the generation first stops the previous chain, and clearing
            // _newLocalBanner makes the first step start from the banner on screen.
            context._cycle++;
            context._newLocalBanner = null;
            if (context._localBannerList != null)
            {
                context._localBannerList.Clear();
                context.gdBannerArea.Children.Clear();
            }
            else
                context._localBannerList = new List<LocalBanner>();

            if (context.AdvertiseList == null || Enumerable.Count(context.AdvertiseList) < 1)
                return;

            var saveList = new List<Advertise>();

            //캐시에 저장
            foreach (Advertise banner in context.AdvertiseList)
            {
                // A banner is downloaded only if its cache file is missing and its ImgPath
                // resolves inside the cache folder.
                if (!File.Exists(cacheDirectory + banner.AdvertiseFileName) &&
                    IsInsideDirectory(banner.ImgPath, cacheDirectory))
                {
                    saveList.Add(banner);
                }
            }

            // Downloads run one after another on the calling thread. A failure is logged and the
            // loop moves on, which leaves that banner without an image.
            using (var webClient = new System.Net.WebClient())
            {
                foreach (Advertise advertise in saveList)
                {
                    try
                    {
                        webClient.DownloadFile(new Uri(advertise.AdvertiseUrl), advertise.ImgPath);
                    }
                    catch (System.Net.WebException ex)
                    {
                        if (ex.Response != null)
                        {
                            Logger.Error(new StreamReader(ex.Response.GetResponseStream()).ReadToEnd());
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex.ToString());
                    }
                }
            }

            foreach (Advertise banner in context.AdvertiseList)
            {
                var border = new Border();
                border.CornerRadius = context.CornerRadius;

                //이미지 브러쉬 생성
                var background = new ImageBrush();

                // A missing image file still yields a Border, only with an empty brush.
                if (File.Exists(banner.ImgPath))
                {
                    background.ImageSource = new BitmapImage(new Uri(banner.ImgPath));
                }

                background.Stretch = Stretch.Fill;
                background.Freeze();
                border.Background = background;

                if (!string.IsNullOrEmpty(banner.AdvertiseLinkUrl))
                {
                    // Only banners with a link get a click handler. The link opens in the default
                    // browser when it is an absolute http or https URL, and the command runs
                    // either way.
                    border.PreviewMouseDown += (sender, args) =>
                    {
                        Uri linkUri;
                        if (Uri.TryCreate(banner.AdvertiseLinkUrl, UriKind.Absolute, out linkUri) &&
                            (linkUri.Scheme == Uri.UriSchemeHttp || linkUri.Scheme == Uri.UriSchemeHttps))
                            System.Diagnostics.Process.Start(linkUri.AbsoluteUri);
                        context.AdvertiseClickCommand?.Execute(banner);
                    };
                }

                // Index is the banner's position in AdvertiseList, and a duplicate entry gets the
                // position of its first occurrence.
                context._localBannerList.Add(new LocalBanner
                {
                    Border = border,
                    Index = context.AdvertiseList.ToList().IndexOf(banner),
                    ShowTime = banner.AdvertiseExposureTime
                });
            }

            // A single banner is simply shown. Two or more start the slide loop, with the first
            // banner as the one on screen.
            if (0 < context._localBannerList.Count)
            {
                context.gdBannerArea.Children.Add(context._localBannerList[0].Border);

                if (1 < context._localBannerList.Count)
                {
                    context._oldLocalBanner = context._localBannerList[0];
                    context.Storyboard_Completed(null, null);
                }
            }
        }


        /// <summary>
        /// Returns true when the full form of path starts with the full form of directory, compared
        /// case-insensitively. Relative paths resolve against the process's current directory, and
        /// null, empty or unparsable paths return false.
        /// </summary>
        private static bool IsInsideDirectory(string path, string directory)
        {
            if (string.IsNullOrEmpty(path))
                return false;

            try
            {
                var fullPath = Path.GetFullPath(path);
                var fullDirectory = Path.GetFullPath(directory);
                return fullPath.StartsWith(fullDirectory, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        readonly double _accelerationRatio = 0.5;
        readonly int _durationMilliseconds = 800;

        public SlideBanner()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 마지막 Border가 이동을 마치면 이벤트가 발생함
        /// Left로 이동하는 스토리보드 생성
        /// </summary>
        private void Storyboard_Completed(object sender, EventArgs e)
        {
            // The slide distance is the control's Width property. For a Width of 300, the outgoing
            // banner moves from margin 0 to left -300/right 300, and the incoming one moves from
            // left 300/right -300 to 0.
            double width = Width;
            ThicknessAnimation oldStoryboard = null;
            Storyboard storyboard = null;

            // After the first step, the banner that has just slid in becomes the outgoing one, and
            // its margin is reset to 0.
            if (_newLocalBanner != null)
            {
                _oldLocalBanner = _newLocalBanner;
                _oldLocalBanner.Border.Margin = new Thickness(0, 0, 0, 0);
            }

            if (_oldLocalBanner != null)
            {
                //현재 Border를 왼쪽으로 이동하는 스토리보드
                oldStoryboard = new ThicknessAnimation();
                oldStoryboard.From = new Thickness(0, 0, 0, 0);
                oldStoryboard.To = new Thickness(-width, 0, width, 0);
                oldStoryboard.Duration = new Duration(new TimeSpan(0, 0, 0, 0, _durationMilliseconds));
                oldStoryboard.AccelerationRatio = _accelerationRatio;

                storyboard = new Storyboard();
                Storyboard.SetTargetProperty(oldStoryboard, new PropertyPath(MarginProperty));
                storyboard.Children.Add(oldStoryboard);

                //다음에 이동할 Border 검색
                _newLocalBanner = _localBannerList.FirstOrDefault(item => item.Index == _oldLocalBanner.Index + 1);
            }

            if (_newLocalBanner == null)
                _newLocalBanner = _localBannerList[0];

            // A panel child can have only one parent, so a banner already in the grid is removed
            // before it is added again at the waiting position on the right. Outgoing banners stay
            // in the grid, off to the left.
            if (gdBannerArea.Children.Contains(_newLocalBanner.Border))
                gdBannerArea.Children.Remove(_newLocalBanner.Border);

            //다음 이미지를 표시할 Border를 오른쪽의 대기 위치로 이동시킴
            _newLocalBanner.Border.Margin = new Thickness(width, 0, -width, 0);
            gdBannerArea.Children.Add(_newLocalBanner.Border);

            //다음 이미지를 현재의 위치로 이동하는 스토리보드
            var newStoryboard = new ThicknessAnimation();
            newStoryboard.From = new Thickness(width, 0, -width, 0);
            newStoryboard.To = new Thickness(0, 0, 0, 0);
            newStoryboard.Duration = new Duration(new TimeSpan(0, 0, 0, 0, _durationMilliseconds));
            newStoryboard.AccelerationRatio = _accelerationRatio;

            var nextStoryboard = new Storyboard();
            Storyboard.SetTargetProperty(newStoryboard, new PropertyPath(MarginProperty));
            nextStoryboard.Children.Add(newStoryboard);
            var cycle = _cycle;
            // The captured generation is compared so that, after a list change, this completion
            // ends the old loop instead of advancing it.
            nextStoryboard.Completed += (s, args) =>
            {
                if (cycle == _cycle)
                    Storyboard_Completed(s, args);
            };
            // Both animations wait for the outgoing banner's ShowTime in seconds. With a ShowTime
            // of 5, the swap starts 5 s after the step and lasts 0.8 s, accelerating over its
            // first half.
            nextStoryboard.BeginTime = new TimeSpan(0, 0, 0, _oldLocalBanner.ShowTime, 0);
            nextStoryboard.Begin(_newLocalBanner.Border);

            if (storyboard != null)
            {
                storyboard.BeginTime = new TimeSpan(0, 0, 0, _oldLocalBanner.ShowTime, 0);
                storyboard.Begin(_oldLocalBanner.Border);
            }
        }

        /// <summary>
        /// Removes each Border's image brush when the control unloads, while the borders themselves
        /// stay in the list.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_localBannerList == null)
                return;

            foreach (var localBanner in _localBannerList)
            {
                localBanner.Border.Background = null;
            }
        }
    }

    /// <summary>
    /// Pairs a banner's Border with its position in AdvertiseList and the number of seconds it
    /// stays on screen before it slides out.
    /// </summary>
    public class LocalBanner
    {
        public Border Border { get; set; }
        public int Index { get; set; }
        public int ShowTime { get; set; }
        public override string ToString()
        {
            return string.Format("Index : {0}, ShowTime : {1}", Index, ShowTime);
        }
    }
}
