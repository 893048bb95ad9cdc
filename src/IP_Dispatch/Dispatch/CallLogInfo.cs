/*
 * A call-log entry: a ContactInfo plus date text, direction, slot and talk time. Only TalkTime
 * raises a change notification, so bound views refresh it live.
 */
namespace IP_Dispatch.src
{
    /// <summary>
    /// 通话记录
    /// </summary>
    public class CallLogInfo : ContactInfo
    {
        private string _talkTime;

        public string DateTimeStr { get; set; }

        public bool IsIncomeCall { get; set; }

        public string TalkTime
        {
            get { return _talkTime; }
            set { _talkTime = value; OnPropertyChanged("TalkTime"); }
        }

        public int SlotId { get; set; }
    }
}
