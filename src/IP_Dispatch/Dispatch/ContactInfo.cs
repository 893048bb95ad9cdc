/*
 * Contact data for binding. RadioId, RadioAlias, ShowCallAlias and CallImageString raise
 * PropertyChanged on every set, even when the value is unchanged. IsStored, Call_Type and
 * CallImageAngleBind do not notify. DeepClone gives a copy with no listeners.
 */
using System.ComponentModel;
using ADKCoreEngine_CLR;

namespace IP_Dispatch.src
{
    /// <summary>
    /// 联系人信息
    /// </summary>
    public class ContactInfo : INotifyPropertyChanged
    {
        private string _radioId;
        private string _radioAlias;
        private string _showCallAlias;
        private string _callImageString;

        public event PropertyChangedEventHandler PropertyChanged;

        public string RadioId
        {
            get { return _radioId; }
            set { _radioId = value; OnPropertyChanged("RadioId"); }
        }

        public string RadioAlias
        {
            get { return _radioAlias; }
            set { _radioAlias = value; OnPropertyChanged("RadioAlias"); }
        }

        public bool IsStored { get; set; }

        public CallType Call_Type { get; set; }

        public string ShowCallAlias
        {
            get { return _showCallAlias; }
            set { _showCallAlias = value; OnPropertyChanged("ShowCallAlias"); }
        }

        public string CallImageString
        {
            get { return _callImageString; }
            set { _callImageString = value; OnPropertyChanged("CallImageString"); }
        }

        public double CallImageAngleBind { get; set; }

        public ContactInfo DeepClone()
        {
            // MemberwiseClone keeps the runtime type, so a CallLogInfo clones as a CallLogInfo
            // with its extra fields. String fields cannot be changed in place, so the copy shares
            // no string state.
            ContactInfo contactInfo = (ContactInfo)MemberwiseClone();
            // After MemberwiseClone the copy holds the original's handler list, so clearing it
            // stops the original's listeners from receiving the copy's changes.
            contactInfo.PropertyChanged = null;
            return contactInfo;
        }

        /// <summary>
        /// The property name is passed as a plain string, so a misspelled name compiles but binding
        /// targets for the real property never refresh.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
