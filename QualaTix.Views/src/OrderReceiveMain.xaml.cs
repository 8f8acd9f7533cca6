/*
 * Scrolls svOrderReceiveList sideways by about one visible width per click, animated in small
 * steps. Each handler starts a background task that asks the UI dispatcher to move the offset by
 * _stapMoveLength, then sleeps 5 ms before the next step. The two handlers differ only in
 * direction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading.Tasks;

using QualaTix.Common;
using Microsoft.Win32;
using System.Windows.Media.Effects;
using System.Threading;

namespace QualaTix.Views
{
	public partial class OrderReceiveMain : UserControl
	{
		public OrderReceiveMain()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Distance in device-independent pixels moved on each animation step.
		/// </summary>
		private double _stapMoveLength = 10;

		// 주문 목록 왼쪽 이동 처리
		private void btnOrderReceiveListLeftScroll_Click(object sender, RoutedEventArgs e)
		{
			// Example: ActualWidth 450 gives 400, so the loop runs 40 steps of 10 and takes at
			// least 200 ms.
			var svSettingsWidth = svOrderReceiveList.ActualWidth - 50;

			Task moveTask = new Task(() => {

				double toHorizontalOffset = 0;

				while (toHorizontalOffset < svSettingsWidth)
				{
					// The ScrollViewer may only be touched on the UI thread, so each step is run
					// there and the task waits for it.
					Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send,
						new Action(() => {
							svOrderReceiveList.ScrollToHorizontalOffset(svOrderReceiveList.HorizontalOffset - this._stapMoveLength);
						}));

					toHorizontalOffset = toHorizontalOffset + this._stapMoveLength;

					Thread.Sleep(5); // 처리속도 0.005 초
				}
			});

			moveTask.Start();
		}

		// 주문 목록 오른쪽 이동 처리
		private void btnOrderReceiveListRightScroll_Click(object sender, RoutedEventArgs e)
		{
			// Uses the same distance and step count as the left scroll, moving the opposite way.
			var svSettingsWidth = svOrderReceiveList.ActualWidth - 50;

			Task moveTask = new Task(() => {

				double toHorizontalOffset = 0;

				while (toHorizontalOffset < svSettingsWidth)
				{
					Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send,
						new Action(() => {
							svOrderReceiveList.ScrollToHorizontalOffset(svOrderReceiveList.HorizontalOffset + this._stapMoveLength);
						}));

					toHorizontalOffset = toHorizontalOffset + this._stapMoveLength;

					Thread.Sleep(5); // 처리속도 0.005 초
				}
			});

			moveTask.Start();
		}
	}
}
