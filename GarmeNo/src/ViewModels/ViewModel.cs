/*
 * Base view model that raises property change notifications, treats a stored access token as
 * sign-in, measures hours since a timestamp kept in application properties, and offers Busy, a
 * disposable scope that sets IsBusy and may show progress on the main thread.
 */
using System;
using System.ComponentModel;

using GarmeNo.Helpers;

namespace GarmeNo.ViewModels
{
	public class ViewModel : INotifyPropertyChanged
	{
		public bool IsBusy { get; set; }

		/// <summary>
		/// Null and empty tokens both count as signed out.
		/// </summary>
		public bool IsAuthenticated => !string.IsNullOrEmpty(Settings.AccessToken);

        public readonly int BaseHoursTosync = 24;

		public ViewModel() { }

		public virtual void OnAppearing() { }

		public virtual void OnDisappearing() { }

        #region INotifyPropertyChanged Implementation

        public event PropertyChangedEventHandler PropertyChanged;

		public void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
        #endregion

        /// <summary>
        /// Returns hours since the stamp stored under timeKey, or -1 when the key is absent; a
        /// stamp saved 30 hours ago gives about 30.0.
        /// </summary>
        public double GetDiffHoursFromLastUpdate(string timeKey) {
            if (Xamarin.Forms.Application.Current.Properties.ContainsKey(timeKey)) {
                var lastTimeStamp = Xamarin.Forms.Application.Current.Properties[timeKey] as DateTime?;
                return DateTime.Now.Subtract(lastTimeStamp.Value).TotalHours;
            }
            return -1;
        }

        /// <summary>
        /// Meant for a using block: the constructor sets IsBusy to true and Dispose sets it back to
        /// false.
        /// </summary>
        public class Busy : IDisposable
		{
			readonly ViewModel _viewModel;
			readonly bool _showProgressView;
			readonly object _sync = new object();

			public Busy(ViewModel viewModel, bool showProgressView = false, string displayMessage = null)
			{
				try
				{
					_viewModel = viewModel;

					lock (_sync)
					{
						_viewModel.IsBusy = true;

						_showProgressView = showProgressView;

						if (_showProgressView)
						{
							if (string.IsNullOrEmpty(displayMessage))
							{
								displayMessage = "Progress0_Text";
							}

							// Queued onto the main thread, so it may run after the constructor
							// returns.
							Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
							{
								App.Instance.Hud.DisplayProgress(displayMessage);
							});
						}
					}
				}
				catch (Exception)
				{
				}
			}

			public void Dispose()
			{
				try
				{
					lock (_sync)
					{
						// Dismisses only when this scope requested the progress display.
						if (_showProgressView)
						{
							Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
							{
								App.Instance.Hud.Dismiss();
							});
						}

						_viewModel.IsBusy = false;
					}
				}
				catch (Exception)
				{

				}
			}
		}
	}
}
