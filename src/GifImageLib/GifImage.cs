/*
 * Animates a GIF in an Image. Setting GifSource decodes every frame and shows the first, and a
 * DispatcherTimer then moves Source to the next frame every 100 ms. The timer runs only while the
 * control is loaded and the GIF has several frames, and each new source stops it first.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace GifImageLib
{
    /// <summary>
    /// An Image that plays the frames of the GIF named by GifSource. A GIF that cannot be read
    /// raises ImageFailed with a GifImageExceptionRoutedEventArgs.
    /// </summary>
    public class GifImage : Image
    {
        public static readonly DependencyProperty GifSourceProperty = DependencyProperty.Register(
            "GifSource", typeof(string), typeof(GifImage), new PropertyMetadata(null, OnGifSourceChanged));

        /// <summary>
        /// This routed event is distinct from Image's own ImageFailedEvent, so handlers added for
        /// Image's event do not receive these failures.
        /// </summary>
        public static new readonly RoutedEvent ImageFailedEvent = EventManager.RegisterRoutedEvent(
            "ImageFailed", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(GifImage));

        private GifBitmapDecoder decoder;
        private int frameIndex;
        private readonly DispatcherTimer timer;

        public GifImage()
        {
            timer = new DispatcherTimer(DispatcherPriority.Render, Dispatcher) { Interval = TimeSpan.FromMilliseconds(100) };
            timer.Tick += NextFrame;
            Unloaded += delegate { timer.Stop(); };
            Loaded += delegate { StartAnimation(); };
        }

        /// <summary>
        /// Absolute (pack, file or http) URI of the GIF.
        /// </summary>
        public string GifSource
        {
            get { return (string)GetValue(GifSourceProperty); }
            set { SetValue(GifSourceProperty, value); }
        }

        private static void OnGifSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((GifImage)d).Load((string)e.NewValue);
        }

        private void Load(string uri)
        {
            // Clearing first means that an empty or failing new source leaves no old frame shown
            // and no timer ticking.
            timer.Stop();
            decoder = null;
            Source = null;
            if (string.IsNullOrEmpty(uri))
                return;
            try
            {
                // A relative or malformed URI throws here too and reaches the catch.
                decoder = new GifBitmapDecoder(new Uri(uri, UriKind.Absolute), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                frameIndex = 0;
                Source = decoder.Frames[0];
                StartAnimation();
            }
            catch (Exception ex)
            {
                GifImageExceptionRoutedEventArgs args = new GifImageExceptionRoutedEventArgs(ImageFailedEvent, this);
                args.ErrorException = ex;
                RaiseEvent(args);
            }
        }

        private void StartAnimation()
        {
            if (decoder != null && decoder.Frames.Count > 1 && IsLoaded)
                timer.Start();
        }

        private void NextFrame(object sender, EventArgs e)
        {
            // Example: with 4 frames, index 3 gives (3 + 1) % 4 = 0, which is the first frame. The
            // timer only runs after a decoder has been set, so decoder is not null here.
            frameIndex = (frameIndex + 1) % decoder.Frames.Count;
            Source = decoder.Frames[frameIndex];
        }
    }
}
