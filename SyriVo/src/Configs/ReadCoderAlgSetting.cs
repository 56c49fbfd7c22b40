/*
 * Holds seven integer settings, each backed by a private field, and notifies listeners through
 * PropertyChanged whenever any of them is assigned. Because every property is an int and the class
 * has an implicit parameterless constructor, the XML config base can create it with Activator and
 * map each property to a child element.
 */
#region

using System.ComponentModel;
using System.Runtime.CompilerServices;

#endregion

namespace SyriVo.Configs
{
    internal class ReadCoderAlgSetting : INotifyPropertyChanged
    {
        #region Member Variables

        private int codeType;
        private int serachDepth;
        private int _nBarcodeSensitivity;
        private int _nCodeResultInframeFilter;
        private int _nReflectionFilter;
        private int _nCodeLocateIntensify;
        private int _nBarcodeRecogIntensify;

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the calling property's name, so each setter raises the event
        /// for itself without passing a string.
        /// </summary>
        private void RaisePropertyChanged([CallerMemberName] string propName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }

        #endregion
        
        public int CodeType
        {
            get => codeType;
            // Setters do not compare with the old value, so assigning the same number again still
            // raises PropertyChanged.
            set
            {
                codeType = value;
                RaisePropertyChanged();
            }
        }

        public int SerachDepth
        {
            get => serachDepth;
            set
            {
                serachDepth = value;
                RaisePropertyChanged();
            }
        }

        
        public int nBarcodeSensitivity
        {
            get => _nBarcodeSensitivity;
            set
            {
                _nBarcodeSensitivity = value;
                RaisePropertyChanged();
            }
        }


        public int nCodeResultInframeFilter
        {
            get => _nCodeResultInframeFilter;
            set
            {
                _nCodeResultInframeFilter = value;
                RaisePropertyChanged();
            }
        }


        public int nReflectionFilter
        {
            get => _nReflectionFilter;
            set
            {
                _nReflectionFilter = value;
                RaisePropertyChanged();
            }
        }


        public int nCodeLocateIntensify
        {
            get => _nCodeLocateIntensify;
            set
            {
                _nCodeLocateIntensify = value;
                RaisePropertyChanged();
            }
        }


        public int nBarcodeRecogIntensify
        {
            get => _nBarcodeRecogIntensify;
            set
            {
                _nBarcodeRecogIntensify = value;
                RaisePropertyChanged();
            }
        }
    }
}
