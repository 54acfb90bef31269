// Stand-in for the QR reader of the ZXing port that qrCam calls: it hands the luminance bytes on to
// ZXing.Net and, as that port did, throws when the picture holds no QR code.
using System;
using ZXing.Common;

namespace com.google.zxing
{
    public class Result
    {
        public Result(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }
    }
}

namespace com.google.zxing.qrcode
{
    public class QRCodeReader
    {
        public com.google.zxing.Result decode(sbyte[] luminances, int width, int height)
        {
            byte[] gray = new byte[luminances.Length];
            Buffer.BlockCopy(luminances, 0, gray, 0, gray.Length);
            var source = new ZXing.RGBLuminanceSource(gray, width, height, ZXing.RGBLuminanceSource.BitmapFormat.Gray8);
            ZXing.Result found = new ZXing.QrCode.QRCodeReader().decode(new ZXing.BinaryBitmap(new HybridBinarizer(source)));
            if (found == null)
                throw new InvalidOperationException("No QR code found");
            return new com.google.zxing.Result(found.Text);
        }
    }
}
