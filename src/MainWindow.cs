/*
 * Hosts a LibVLC video player in a WPF window that plays a URL typed by the user and logs each
 * step to a text box. The constructor builds the LibVLC instance, player and VideoView once, and
 * these three fields are shared by the play, stop and close handlers. Full-screen and cinema modes
 * hide the menu, top bar and log by zeroing grid row heights, and RestoreWindow undoes both. The
 * three native objects are disposed when the window closes.
 */
using System;
using System.Windows;
using LibVLCSharp.Shared;

namespace RtspPlayer
{
    public partial class MainWindow : Window
    {
        private LibVLC _libVLC;
        private MediaPlayer _mediaPlayer;
        private LibVLCSharp.WPF.VideoView _videoView;

        public MainWindow()
        {
            InitializeComponent();
            // Runs after InitializeComponent because it places the VideoView into VideoContainer,
            // which must already exist.
            InitializeLibVLC();
        }

        private void InitializeLibVLC()
        {
            try
            {
                // Loads the native VLC libraries, so it must come before any LibVLC object is
                // created.
                Core.Initialize();
                
                _libVLC = new LibVLC();
                _mediaPlayer = new MediaPlayer(_libVLC);
                
                _videoView = new LibVLCSharp.WPF.VideoView
                {
                    MediaPlayer = _mediaPlayer
                };
                
                VideoContainer.Content = _videoView;
                
                Log("LibVLC Initialized.");
            }
            catch (Exception ex)
            {
                // On failure the fields stay null and the error is both logged and shown in a
                // dialog.
                Log("Error initializing LibVLC: " + ex.Message);
                MessageBox.Show("Error initializing LibVLC: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void PlayButton_Click(object sender, RoutedEventArgs e)
        {
            string url = UrlTextBox.Text;
            if (string.IsNullOrWhiteSpace(url))
            {
                Log("Please enter a valid URL.");
                return;
            }

            try
            {
                Log($"Attempting to play: {MaskCredentials(url)}");
                // new Uri throws on relative or malformed text, which the catch below logs. The
                // Media is disposed once Play has been called.
                using (var media = new Media(_libVLC, new Uri(url)))
                {
                    // Low latency options
                    media.AddOption(":network-caching=300"); 
                    _mediaPlayer.Play(media);
                }
                Log("Play command sent.");
            }
            catch (Exception ex)
            {
                Log("Error playing media: " + ex.Message);
            }
        }

        private static string MaskCredentials(string url)
        {
            if (Uri.TryCreate(url, UriKind.Absolute, out Uri uri) && !string.IsNullOrEmpty(uri.UserInfo))
            {
                return uri.Scheme + "://***@" + uri.Authority + uri.PathAndQuery;
            }
            return url;
        }

        private void StopButton_Click(object sender, RoutedEventArgs e)
        {
            // Acts only while IsPlaying is true. Otherwise nothing is stopped or logged.
            if (_mediaPlayer != null && _mediaPlayer.IsPlaying)
            {
                _mediaPlayer.Stop();
                Log("Stopped.");
            }
        }

        private void Log(string message)
        {
            string timestamp = DateTime.Now.ToString("HH:mm:ss");
            LogTextBox.AppendText($"[{timestamp}] {message}{Environment.NewLine}");
            LogTextBox.ScrollToEnd();
        }

        private void About_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("Powered by Northwind Video", "About", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// The toggle keys off WindowStyle. Cinema mode leaves the border in place, so pressing
        /// this button from cinema mode enters full screen rather than restoring.
        /// </summary>
        private void FullScreenButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.WindowStyle != WindowStyle.None)
            {
                this.WindowStyle = WindowStyle.None;
                this.WindowState = WindowState.Maximized;
                SetControlsVisibility(Visibility.Collapsed);
            }
            else
            {
                RestoreWindow();
            }
        }

        private void CinemaButton_Click(object sender, RoutedEventArgs e)
        {
            // Cinema mode: Hide controls but keep window border
            SetControlsVisibility(Visibility.Collapsed);
        }

        private void SetControlsVisibility(Visibility visibility)
        {
            // Main Grid rows:
            // Row 0: Menu
            // Row 1: Top Bar
            // Row 2: Video
            // Row 3: Log
            
            var rows = MainGrid.RowDefinitions;
            if (rows.Count >= 4)
            {
                // Zero height collapses the row. Visible restores rows 0 and 1 to Auto and the log
                // row to a fixed 100, whatever its earlier height was.
                rows[0].Height = visibility == Visibility.Visible ? GridLength.Auto : new GridLength(0);
                rows[1].Height = visibility == Visibility.Visible ? GridLength.Auto : new GridLength(0);
                rows[3].Height = visibility == Visibility.Visible ? new GridLength(100) : new GridLength(0); // Restore to 100
            }
        }

        private void RestoreWindow()
        {
            this.WindowStyle = WindowStyle.SingleBorderWindow;
            this.WindowState = WindowState.Normal;
            SetControlsVisibility(Visibility.Visible);
        }

        /// <summary>
        /// Escape restores the window from either full-screen or cinema mode, and it also runs when
        /// neither mode is active.
        /// </summary>
        protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                RestoreWindow();
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            // The view and player are disposed before the LibVLC instance they were created from.
            _videoView?.Dispose();
            _mediaPlayer?.Dispose();
            _libVLC?.Dispose();
            base.OnClosed(e);
        }
    }
}
