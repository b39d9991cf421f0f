/*
 * Plays an animated GIF supplied as a System.Drawing Bitmap. The bitmap is re-encoded as GIF into
 * memory and its frames are decoded with WPF's GifBitmapDecoder. An endlessly repeating
 * Int32Animation then drives the FrameIndex property, whose change callback swaps Source to that
 * frame. Decoding is lazy: StartAnimation runs Initialize only while _isInitialized is false, and
 * a new GifSource clears that flag so the next start rebuilds the frames and the animation.
 * Playback starts when AutoStart becomes true, when Visibility becomes Visible, or on a GifSource
 * change while an animation is applied; any other Visibility stops it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;
using System.Drawing;
using System.IO;
using Common;
using StandardHelper;
using System.Drawing.Imaging;

namespace VisualApplicationFramework.Controls.CustomControl
{
    public class GifImage : System.Windows.Controls.Image
    {
        /// <summary>
        /// The change callback uses the new value directly as an index into the decoded frames, so
        /// values must stay within 0 to Frames.Count - 1, which is the range the animation
        /// produces.
        /// </summary>
        public static readonly DependencyProperty FrameIndexProperty =
            DependencyProperty.Register(
            "FrameIndex", typeof(int), typeof(GifImage), new UIPropertyMetadata(0, ChangingFrameIndex));
        public static readonly DependencyProperty AutoStartProperty =
            DependencyProperty.Register(
            "AutoStart", typeof(bool), typeof(GifImage), new UIPropertyMetadata(false, AutoStartPropertyChanged));
        public static readonly DependencyProperty GifSourceProperty =
             DependencyProperty.Register("GifSource", typeof(Bitmap), typeof(GifImage), new UIPropertyMetadata(null, GifSourcePropertyChanged));

        /// <summary>
        /// False until Initialize has built the decoder and the animation, and cleared again
        /// whenever GifSource changes.
        /// </summary>
        bool _isInitialized;
        GifBitmapDecoder _gifDecoder;
        Int32Animation _animation;
        static GifImage()
        {
            // Overriding the Visibility metadata ties playback to showing and hiding the control.
            VisibilityProperty.OverrideMetadata(typeof(GifImage), new FrameworkPropertyMetadata(VisibilityPropertyChanged));
        }

        private static void ChangingFrameIndex(DependencyObject obj, DependencyPropertyChangedEventArgs ev)
        {
            var gifImage = obj as GifImage;
            gifImage.Source = gifImage._gifDecoder.Frames[(int)ev.NewValue];
        }

        private static void AutoStartPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                (sender as GifImage).StartAnimation();
            }
        }

        private static void GifSourcePropertyChanged(DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            (sender as GifImage)._isInitialized = false;
            // HasAnimatedProperties is true while any property of this element carries an
            // animation, so a playing image restarts with the new bitmap while a stopped one waits
            // for the next start.
            if ((sender as GifImage).HasAnimatedProperties)
            {
                (sender as GifImage).StartAnimation();
            }
        }

        private static void VisibilityPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if ((System.Windows.Visibility)e.NewValue == Visibility.Visible)
            {
                ((GifImage)sender).StartAnimation();
            }
            else
            {
                ((GifImage)sender).StopAnimation();
            }
        }

        public int FrameIndex
        {
            get { return (int)GetValue(FrameIndexProperty); }
            set { SetValue(FrameIndexProperty, value); }
        }
        public bool AutoStart
        {
            get { return (bool)GetValue(AutoStartProperty); }
            set { SetValue(AutoStartProperty, value); }
        }


        public Bitmap GifSource
        {
            get { return (Bitmap)GetValue(GifSourceProperty); }
            set { SetValue(GifSourceProperty, value); }
        }

        public Duration duration { get; set; }

        
        /// <summary>
        /// The cycle lasts second seconds; 0 leaves duration unset.
        /// </summary>
        public GifImage(Bitmap gifSource,  bool autoStart , int second = 3  , ImageDictionary? imageDictionary = null)
        {   
            GifSource = gifSource;
            if(second != 0)
            {
                duration = new Duration(new TimeSpan(0, 0, second));
            }   
            // AutoStart is set after GifSource and duration, so StartAnimation can build the
            // decoder and the animation from the values already stored.
            AutoStart = autoStart;
            // These are local values, which outrank style setters, so the style applied below
            // cannot change the 200 by 200 size.
            this.Width = 200;
            this.Height = 200;
            if (imageDictionary != null)
            {
                this.Style = CiD.GetStyle(imageDictionary.ToString());
            }
        }

        private void Initialize()
        {
            System.IO.Stream stream = new MemoryStream();
            GifSource.Save(stream, ImageFormat.Gif);
            // Save leaves the stream positioned at its end; rewinding it lets the decoder read
            // from the first byte.
            stream.Position = 0;

            _gifDecoder = new GifBitmapDecoder(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
            // For a 10-frame GIF and the 3-second default, FrameIndex runs from 0 to 9 over three
            // seconds, roughly 0.3 s per frame; a one-frame GIF animates 0 to 0 and stays still.
            _animation = new Int32Animation(0, _gifDecoder.Frames.Count - 1, duration);
            _animation.RepeatBehavior = RepeatBehavior.Forever;
            Source = _gifDecoder.Frames[0];
            _isInitialized = true;
        }

        public void StartAnimation()
        {
            if (!_isInitialized)
            {
                Initialize();
            }
            // BeginAnimation replaces any animation already on FrameIndex, so repeated starts do
            // not stack.
            BeginAnimation(FrameIndexProperty, _animation);
        }

        public void StopAnimation()
        {
            // Passing null removes the animation, and FrameIndex falls back to its non-animated
            // value (0 unless set), so the image shows that frame.
            BeginAnimation(FrameIndexProperty, null);
        }

        ~GifImage()
        {
        }


    }
}
