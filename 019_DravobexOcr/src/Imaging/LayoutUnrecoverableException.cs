/*
 * Reports a layout file that could not be rebuilt, keeping its path and the source image paths
 * both as properties and inside the message.
 */
#nullable enable

using System;

namespace Dravobex.Ocr.Imaging
{
    public class LayoutUnrecoverableException : Exception
    {
        public string LayoutFilePath { get; }
        public string[] ImageFilePaths { get; }

        public LayoutUnrecoverableException(string layoutFilePath, string[] imageFilePaths, string message, Exception? innerException)
            : base(BuildMessage(layoutFilePath, imageFilePaths, message), innerException)
        {
            LayoutFilePath = layoutFilePath;
            ImageFilePaths = imageFilePaths;
        }

        /// <summary>
        /// Static because it runs in the base constructor call; null images give an empty list,
        /// e.g. "Failed.", "a.zip", ["p1.png","p2.png"] gives Failed. LayoutFile="a.zip"
        /// Image(s)="p1.png, p2.png".
        /// </summary>
        private static string BuildMessage(string layoutFilePath, string[] imageFilePaths, string message)
        {
            var imageList = imageFilePaths is null ? "" : string.Join(", ", imageFilePaths);
            return message + $" LayoutFile=\"{layoutFilePath}\" Image(s)=\"{imageList}\"";
        }
    }
}
