/*
 * One message-log entry for binding, plus the enums it uses. Setting MessageStatus raises its own
 * notification, then sets MessageStatusImage through ReturnImageStringByStatus, which raises a
 * second one, so a bound status icon follows the status. DateTimeStr, MessageContent and
 * MessageContact notify on set; the other properties are plain auto-properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace IP_Dispatch.src
{
    /// <summary>
    /// 一条消息记录
    /// </summary>
    public class MessageLogItemInfo : INotifyPropertyChanged
    {
        private string _dateTimeStr;
        private string _messageContent;
        private string _messageContact;
        private MessageSendStatusEnum _messageStatus;
        /// <summary>
        /// A new item already has status NewMessage (enum value 0), but this stays null until
        /// MessageStatus is assigned at least once, so a bound icon shows nothing before that.
        /// </summary>
        private string _messageStatusImage;

        public event PropertyChangedEventHandler PropertyChanged;

        public string DateTimeStr
        {
            get { return _dateTimeStr; }
            set { _dateTimeStr = value; OnPropertyChanged("DateTimeStr"); }
        }

        /// <summary>
        /// This is independent of DateTimeStr; setting one does not update the other.
        /// </summary>
        public DateTime Date_Time { get; set; }

        public MessageTypeEnum MessageType { get; set; }

        public MessageSendStatusEnum MessageStatus
        {
            get { return _messageStatus; }
            set
            {
                _messageStatus = value;
                OnPropertyChanged("MessageStatus");
                // This runs after the MessageStatus notification, so a handler for "MessageStatus"
                // that reads MessageStatusImage still sees the previous path.
                MessageStatusImage = ReturnImageStringByStatus(value);
            }
        }

        /// <summary>
        /// 消息状态图标，随MessageStatus改变
        /// </summary>
        public string MessageStatusImage
        {
            get { return _messageStatusImage; }
            set { _messageStatusImage = value; OnPropertyChanged("MessageStatusImage"); }
        }

        public string MessageContent
        {
            get { return _messageContent; }
            set { _messageContent = value; OnPropertyChanged("MessageContent"); }
        }

        public string MessageContact
        {
            get { return _messageContact; }
            set { _messageContact = value; OnPropertyChanged("MessageContact"); }
        }

        public IsReceiverOrSender ReceiverOrSender { get; set; }

        public uint SlotId { get; set; }

        public int FailMessageCount { get; set; }

        public int SendMessageIndex { get; set; }

        public bool IsSendNow { get; set; }

        /// <summary>
        /// No constructor creates this list, so it is null until assigned.
        /// </summary>
        public List<Message> MessageList { get; set; }

        private static string ReturnImageStringByStatus(MessageSendStatusEnum status)
        {
            // NewMessage and any value outside the enum, such as (MessageSendStatusEnum)7, fall to
            // the default case and give new.png.
            switch (status)
            {
                case MessageSendStatusEnum.Success:
                    return "ImageSource/send_window/success.png";
                case MessageSendStatusEnum.Fail:
                    return "ImageSource/send_window/fail.png";
                case MessageSendStatusEnum.TimerSend:
                    return "ImageSource/send_window/time.png";
                default:
                    return "ImageSource/send_window/new.png";
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public enum MessageTypeEnum
    {
        Private_Message,
        Group_Message,
        Unknown
    }

    public enum MessageSendStatusEnum
    {
        NewMessage,
        Success,
        Fail,
        TimerSend
    }

    public enum IsReceiverOrSender
    {
        Receiver,
        Sender
    }
}
