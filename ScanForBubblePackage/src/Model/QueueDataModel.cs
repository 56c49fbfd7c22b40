/*
 * Carries one queue entry: an ID, text content, an operation-type string and an attached object,
 * with plain accessors and no validation.
 */
using System;

namespace ScanForBubblePackage.Model
{
    public class QueueDataModel
    {
        private string id;
        public string ID
        {
            get { return id; }
            set { id = value; }
        }

        private string content;
        public string Content
        {
            get { return content; }
            set { content = value; }
        }

        private string type;
        public string OperationType
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// A WeakReference does not keep its target alive, so Data.Target can be null after
        /// collection.
        /// </summary>
        private WeakReference data;
        public WeakReference Data
        {
            get { return data; }
            set { data = value; }
        }
    }
}
