// Stand-in for the maker's support framework, which can't be had: shows the frames of a GIF on an
// Image for a number of timer ticks, then puts the still image back and calls the done handler.
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace HP.SupportFramework.Common.Utilities
{
    public class GifPlayer
    {
        private Image _image;
        private ImageSource _still;
        private DispatcherTimer _timer = new DispatcherTimer();
        private int _frame;

        public bool isAnimating { get; private set; }

        public GifPlayer(Image image, string gifFilename, int frameCount, EventHandler done)
        {
            _image = image;
            _still = image.Source;
            BitmapDecoder decoder = BitmapDecoder.Create(new Uri(gifFilename), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            _timer.Interval = TimeSpan.FromMilliseconds(10);
            _timer.Tick += delegate
            {
                if (++_frame < frameCount)
                {
                    _image.Source = decoder.Frames[_frame % decoder.Frames.Count];
                    return;
                }
                Stop();
                done(this, EventArgs.Empty);
            };
            isAnimating = true;
            _timer.Start();
        }

        public void Stop()
        {
            _timer.Stop();
            _image.Source = _still;
            isAnimating = false;
        }
    }
}
