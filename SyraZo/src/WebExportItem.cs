/*
 * Serializable file payload for web output: raw bytes plus file name, format and content type,
 * each stored in a private field behind a plain property.
 */
using Push.Core;
using System;

namespace SyraZo {
    /// <summary>
    /// 用于Web页面的输出子元素
    /// </summary>
    [Serializable]
    public class WebExportItem {
        /// <summary>
        /// Field-based serializers record these private fields by name, so renaming them changes
        /// the serialized form even though the properties stay the same.
        /// </summary>
        private byte[] FFile;
        private string FFileName;
        private string FFormat;
        private string FContentType;
        public byte[] File {
            get {
                return FFile;
            }
            set {
                FFile = value;
            }
        }

        public string FileName {
            get {
                return FFileName;
            }
            set {
                FFileName = value;
            }

        }

        public string Format {
            get {
                return FFormat;
            }
            set {
                FFormat = value;
            }
        }

        public string ContentType {

            get {
                return FContentType;
            }
            set {
                FContentType = value;
            }
        }
    }
}
