// Stand-in for the video codec of the AV middleware (namespace CALTETIX.Rtc.Softphone.Picture):
// each picture is coded on its own as a JPEG image with System.Drawing.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace CALTETIX.Rtc.Softphone.Picture
{
    /// <summary>
    /// Codes pictures to bytes and back.
    /// </summary>
    public static class PictureCodec
    {
        private const long Quality = 60;

        public static byte[] Encode(Bitmap picture)
        {
            ImageCodecInfo jpeg = Array.Find(ImageCodecInfo.GetImageEncoders(), delegate(ImageCodecInfo codec) { return codec.FormatID == ImageFormat.Jpeg.Guid; });
            using (EncoderParameters parameters = new EncoderParameters(1))
            using (MemoryStream stream = new MemoryStream())
            {
                parameters.Param[0] = new EncoderParameter(Encoder.Quality, Quality);
                picture.Save(stream, jpeg, parameters);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Throws ArgumentException when the bytes are no picture.
        /// </summary>
        public static Bitmap Decode(byte[] data)
        {
            using (MemoryStream stream = new MemoryStream(data))
            using (Image image = Image.FromStream(stream))
            {
                return new Bitmap(image);
            }
        }
    }
}
