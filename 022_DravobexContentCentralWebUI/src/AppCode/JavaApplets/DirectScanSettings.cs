/*
 * Holds the settings that Deployment.GetDirectScanDeployJavaScript turns into DirectScan
 * attributes and parameters. Defaults cover the element id and name, size, client folder, preview
 * height, JPEG quality, images per page, scan interface visibility and resolution. The constructor
 * takes only the three URLs and a title, and every other value keeps its default unless it is set.
 */
using System;
using Dravobex.ContentCentral.WebUI.AppCode;

namespace Dravobex.ContentCentral.WebUI.AppCode.JavaApplets
{
    public class DirectScanSettings
    {
        private string _id = "directscan";
        private string _name = "directscan";
        /// <summary>
        /// Percent sizes apply only in the applet case; the deployment code replaces them with 900
        /// by 600 when DirectScan runs in a separate JVM.
        /// </summary>
        private string _width = "95%";
        private string _height = "95%";
        /// <summary>
        /// Relative client folder; the deployment code doubles each backslash when it writes this
        /// path into a JavaScript string literal.
        /// </summary>
        private string _clientRelativeApplicationDir = @"Dravobex\Content Central\DirectScan";
        private int _imagePreviewMinimumHeight = 100;
        /// <summary>
        /// Stored as text and written into the jpeg_quality parameter unchanged, between single
        /// quotes.
        /// </summary>
        private string _jpeqQuality = "0.7";
        private int _imagesPerPage = 25;
        private bool _scanInterfaceVisible = true;
        private int _scanResolution = 300;

        /// <summary>
        /// Evaluated once when the type is initialized, so every instance shares the same localized
        /// value after that.
        /// </summary>
        public static readonly string DefaultTitle = Resources.LocalizedResources.SR_DirectScan;
        
        public DirectScanSettings(string testConnectionUrl, string uploadUrl, string uploadCompleteRedirectUrl, string title)
        {
            TestConnectionUrl = testConnectionUrl;
            UploadUrl = uploadUrl;
            UploadCompleteRedirectUrl = uploadCompleteRedirectUrl;
            Title = title;
        }

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Width
        {
            get { return _width; }
            set { _width = value; }
        }

        public string Height
        {
            get { return _height; }
            set { _height = value; }
        }

        public string ClientRelativeApplicationDir
        {
            get { return _clientRelativeApplicationDir; }
            set { _clientRelativeApplicationDir = value; }
        }

        public int ImagePreviewMinimumHeight
        {
            get { return _imagePreviewMinimumHeight; }
            set { _imagePreviewMinimumHeight = value; }
        }

        public string JpeqQuality
        {
            get { return _jpeqQuality; }
            set { _jpeqQuality = value; }
        }

        public int ImagesPerPage
        {
            get { return _imagesPerPage; }
            set { _imagesPerPage = value; }
        }

        public bool ScanInterfaceVisible
        {
            get { return _scanInterfaceVisible; }
            set { _scanInterfaceVisible = value; }
        }

        public int ScanResolution
        {
            get { return _scanResolution; }
            set { _scanResolution = value; }
        }

        public string TestConnectionUrl { get; set; }

        public string UploadUrl { get; set; }

        public string UploadCompleteRedirectUrl { get; set; }

        /// <summary>
        /// Always starts with DefaultTitle: a null or whitespace-only title gives DefaultTitle
        /// alone, and a title of Invoices gives DefaultTitle + " - Invoices". The raw value that
        /// was set is never returned by itself.
        /// </summary>
        public string Title
        {
            get
            {
                if (_title == null || _title.Trim().Length == 0)
                    return DefaultTitle;
                return DefaultTitle + " - " + _title; 
            }
            set { _title = value; }
        }

        private string _title;
    }
}
