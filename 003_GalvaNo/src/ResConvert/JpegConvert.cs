/*
 * Resizes an image file to a given width and height and writes it as JPEG into a stream. It
 * re-encodes at lower quality until the result fits a size limit. SaveToJpeg does the work
 * synchronously. SaveToJpegAsync runs it on the thread pool and, only on success, passes the
 * stream to the static convertJpegFinishHandler.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading.Tasks;

namespace ResConvert
{
    public static class JpegConvert
    {
        /// <summary>
        /// Shared by all calls; when it is null, no one is notified.
        /// </summary>
        public static ConvertJpegFinishHandler convertJpegFinishHandler;
        public delegate void ConvertJpegFinishHandler(Stream stream);
        //imageEncode 
        private static ImageCodecInfo GetCodecInfo(string mimeType)
        {
            // Returns the first installed encoder whose MIME type matches exactly, or null if none
            // does.
            ImageCodecInfo[] CodecInfo = ImageCodecInfo.GetImageEncoders();
            foreach (ImageCodecInfo ici in CodecInfo)
            {
                if (ici.MimeType == mimeType)
                    return ici;
            }
            return null;
        }
        private static void _SaveToJpeg(Bitmap bt, Stream stream, int maxSize)
        {
            EncoderParameters ep = new EncoderParameters(1);
            System.Drawing.Imaging.Encoder eCross = System.Drawing.Imaging.Encoder.Quality;
            long cross_quality = 100;
            // Quality starts at 100 and drops by 2 per pass, and each pass rewinds and truncates
            // the stream, so the stream must be seekable and writable. The last try is quality 2,
            // after which cross_quality is 0. That allows at most 50 encodings, and the result may
            // still exceed maxSize.
            do
            {
                Console.WriteLine(String.Format("quality:{0}", cross_quality));
                ep.Param[0] = new EncoderParameter(eCross, cross_quality);
                stream.Position = 0;
                stream.SetLength(0);
                bt.Save(stream, GetCodecInfo("image/jpeg"), ep);
                cross_quality -= 2;
                Console.WriteLine(String.Format("stream :{0}", stream.Length));
            }
            while (stream.Length > maxSize && cross_quality > 0);
        }
        /// <summary>
        ///  return image has the highest possible quality
        /// </summary> 
        public static void SaveToJpeg(string bmpPath, Stream fs, int w, int h, int maxSize)
        {
            long t1 = DateTime.UtcNow.Ticks;
            if (bmpPath == null)
            {
                throw new ArgumentNullException("bmpPath");
            }
            if (fs == null)
            {
                throw new ArgumentNullException("fs");
            }

            // The source bitmap is disposed as soon as its w × h copy exists, and the copy is
            // disposed after encoding.
            Bitmap bmpsrc, bt;
            try
            {
                //load Bitmap
                using (bmpsrc = new Bitmap(bmpPath))
                {
                    //create thumbnail
                    bt = new Bitmap(bmpsrc, w, h);
                }
            }
            catch (FileNotFoundException e)
            {
                throw e;
            }
            using (bt)
            {
                _SaveToJpeg(bt, fs, maxSize);
            }
            // Ticks are 100 ns, so dividing by 100,000 prints tens of milliseconds: 2,500,000
            // ticks print 25.
            Console.WriteLine(String.Format("time:{0}", (DateTime.UtcNow.Ticks - t1) / 100000));
        }

        /// <summary>
        /// asnyc process
        /// </summary>
        public async static void SaveToJpegAsync(string bmpPath, FileStream fs, int w, int h, int maxSize)
        {
            // This async void method cannot be awaited. A failure is only printed and the handler
            // is skipped, and fs is not closed here.
            try
            {
                await Task.Run(() => { JpegConvert.SaveToJpeg(bmpPath, fs, w, h, maxSize); });
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return;
            }
            if (null != convertJpegFinishHandler)
            {
                convertJpegFinishHandler(fs);
            }
        }
    }
}
