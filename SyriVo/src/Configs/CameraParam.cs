/*
 * Holds six integer camera settings as a bindable object. Each setter stores the new value and
 * then raises PropertyChanged carrying that property's own name, so a listener such as a
 * data-bound view rereads just that setting. Values are not validated, clamped or compared with
 * the old value, so assigning the same number twice notifies twice. Every field reads zero until
 * first assigned.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SyriVo.Configs
{
    class CameraParam : INotifyPropertyChanged
    {
        private int frame;
        private int exTriggerType;
        private int fullCameraTriggerEdge;
        private int fullCameraImageReceiveTime;
        private int softTriggerTimeInterval;
        private int abandonLastFrameTime;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName makes the compiler pass the calling property's name, so "Frame" reaches
        /// listeners without a literal string. Renaming a property changes the name that bindings
        /// must match.
        /// </summary>
        private void RaisePropertyChanged([CallerMemberName]string propName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }
        public int Frame
        {
            get { return frame; }
            set
            {
                frame = value;
                RaisePropertyChanged();
            }
        }
        public int ExTriggerType
        {
            get { return exTriggerType; }
            set
            {
                exTriggerType = value;
                RaisePropertyChanged();
            }
        }
        public int FullCameraTriggerEdge
        {
            get { return fullCameraTriggerEdge; }
            set
            {
                fullCameraTriggerEdge = value;
                RaisePropertyChanged();
            }
        }
        public int FullCameraImageReceiveTime
        {
            get { return fullCameraImageReceiveTime; }
            set
            {
                fullCameraImageReceiveTime = value;
                RaisePropertyChanged();
            }
        }
        public int SoftTriggerTimeInterval
        {
            get { return softTriggerTimeInterval; }
            set
            {
                softTriggerTimeInterval = value;
                RaisePropertyChanged();
            }
        }
        public int AbandonLastFrameTime
        {
            get { return abandonLastFrameTime; }
            set
            {
                abandonLastFrameTime = value;
                RaisePropertyChanged();
            }
        }
    }
}
