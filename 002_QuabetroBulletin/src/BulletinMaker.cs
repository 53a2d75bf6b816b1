/*
 * Renders an RTF file to a PNG image of a given pixel size and returns the path of the saved
 * image, or null when rendering fails. The public method queues the work through
 * DispatcherHelper.CheckBeginInvokeOnUI and then blocks on an AutoResetEvent. The worker signals
 * that event from its finally block. The result travels back through the volatile _filename field,
 * which both threads share. The Synchronized attribute locks on the instance, so only one request
 * runs at a time and the shared field and event are never used by two calls at once.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Quabetro.Core.Contracts;
using Quabetro.Infrastructure;

namespace Quabetro.Bulletin
{
    [Export(typeof(IMakeBulletin))]
    class BulletinMaker : IMakeBulletin
    {
        [Import]
        ILogger Logger { get; set; }

        /// <summary>
        /// Starts unsignaled, and each Set releases one WaitOne and then resets automatically, so
        /// each call waits for the render it queued.
        /// </summary>
        private readonly EventWaitHandle _handle = new AutoResetEvent(false);
        private volatile string _filename;
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public string GenerateBulletinFromRtf(string rtfFile, int width, int height, string background)
        {
            // The WPF elements are built inside the queued delegate, and this thread only waits
            // and then reads the result.
            DispatcherHelper.CheckBeginInvokeOnUI(() => GenerateBulletinFromRtfUi(rtfFile, width, height, background));
            _handle.WaitOne();
            return _filename;
        }

        private void GenerateBulletinFromRtfUi(string rtfFile, int width, int height, string background)
        {
            try
            {
                // The background string goes through ColorConverter, so "Green" or "#FF00FF00"
                // both work. A null or empty string gives white, and an unparseable one throws
                // into the catch below.
                var grid = new Grid
                {
                    Width = width,
                    Height = height,
                    MinWidth = width,
                    MinHeight = height,
                    Background =!string.IsNullOrEmpty(background) ?  new SolidColorBrush((Color) ColorConverter.ConvertFromString(background)) : Brushes.White,     
                };
                // Grid, FixedPage and RichTextBox are nested and all sized to width by height,
                // sharing one brush so the whole image has a single background.
                var page = new FixedPage
                {
                    Width = width,
                    Height = height,
                    MinWidth = width,
                    MinHeight = height,
                    Background = grid.Background

                };
                grid.Children.Add(page);
                var rtb = new RichTextBox
                {
                    Width = width,
                    Height = height,
                    MinWidth = width,
                    MinHeight = height,
                    Background = grid.Background
                };
                page.Children.Add(rtb);
                // The range spans the whole document, so Load replaces its entire content with the
                // file's.
                var range = new TextRange(rtb.Document.ContentStart, rtb.Document.ContentEnd);
                using (var fs = new FileStream(rtfFile,FileMode.Open))
                {
                    range.Load(fs, DataFormats.Rtf);
                }
                // Applies the same brush to the flow document so the text area matches the grid.
                rtb.Document.Background = grid.Background;

                // The grid is never shown in a window, so an explicit Measure and Arrange pass is
                // needed to give it a size and layout before it can be rendered.
                grid.Measure(new Size
                                        {
                                            Width = width,
                                            Height = height
                                        });
                grid.Arrange(
                    new Rect(new Size
                                 {
                                     Width = width,
                                     Height = height
                                 }));
                // Create a BitmapSource 
                var bitmap = new RenderTargetBitmap
                                 (width, height, 96, 96, PixelFormats.Pbgra32);
                // At 96 DPI one device-independent unit equals one pixel. A width of 800 therefore
                // gives an 800-pixel-wide image.
                bitmap.Render(grid);

                //Once we have a BitmapSource, we can then generate the PNG data and save it to a file.
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bitmap));
                _filename = Utility.GetTemporaryFilename(".png");
                using (Stream stm = File.Create(_filename))
                {
                    encoder.Save(stm);
                }
            }
            catch (Exception e)
            {
                Logger.TraceError("We had an error making our bulletin {0}", e);
                // A null result is how the caller learns the render failed.
                _filename = null;
            }
            finally
            {
                // Set in finally so the waiting caller is released after success and failure
                // alike.
                _handle.Set();
            }
        }
    }
}
