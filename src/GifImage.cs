using System;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace Order
{
    /// <summary>
    /// An Image that plays the frames of the GIF that GifSource (a pack URI) names.
    /// </summary>
    public class GifImage : Image
    {
        /// <summary>
        /// Index into decoder.Frames of the frame on screen; NextFrame wraps it.
        /// </summary>
        private string gifSource;
        private GifBitmapDecoder decoder;
        private DispatcherTimer timer;
        private int frame;

        public string GifSource
        {
            get { return gifSource; }
            set
            {
                gifSource = value;
                // The old timer is stopped first, so a new source never has two timers advancing
                // its frames.
                if (timer != null)
                {
                    timer.Stop();
                }
                // OnLoad reads the whole file now. A URI that does not parse or load throws out of
                // the setter.
                decoder = new GifBitmapDecoder(new Uri(value), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                frame = 0;
                Source = decoder.Frames[0];
                // A single-frame GIF gets no timer and stays still. Frames advance every 100 ms
                // whatever delays the file holds. This constructor also starts the timer.
                if (decoder.Frames.Count > 1)
                {
                    timer = new DispatcherTimer(TimeSpan.FromMilliseconds(100), DispatcherPriority.Render, NextFrame, Dispatcher);
                }
            }
        }

        private void NextFrame(object sender, EventArgs e)
        {
            // Wraps to the first frame: with 4 frames, frame 3 goes to 0.
            frame = (frame + 1) % decoder.Frames.Count;
            Source = decoder.Frames[frame];
        }
    }
}
