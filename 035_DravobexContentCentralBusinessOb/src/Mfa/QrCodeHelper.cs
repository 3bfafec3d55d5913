/*
 * Renders text as a QR code PNG with QRCoder at error correction level L and returns it as a
 * Base64 data URI that can be used directly as an image source.
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects.Mfa
{
	public static class QrCodeHelper
	{
		public static string GenerateQrCodeDataUri(string content, int pixelsPerModule = 8)
		{
			var qrGenerator = new QRCoder.QRCodeGenerator();
			var qrCodeData = qrGenerator.CreateQrCode(content, QRCoder.QRCodeGenerator.ECCLevel.L);
			var qrCode = new QRCoder.PngByteQRCode(qrCodeData);
			byte[] pngBytes = qrCode.GetGraphic(pixelsPerModule, true);
			string base64 = Convert.ToBase64String(pngBytes);
			return "data:image/png;base64," + base64;
		}
	}
}
