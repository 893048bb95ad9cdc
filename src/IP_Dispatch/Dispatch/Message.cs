/*
 * Builds an outgoing text message from a contact. The radio id string becomes the numeric target,
 * the call type is mapped to a message type, and the text is stored as given.
 */
using System;

namespace IP_Dispatch.src
{
    public class Message
    {
        public Message(ContactInfo contact, string messageContent)
        {
            // UInt32.Parse throws if RadioId is not a decimal number from 0 to 4294967295, so
            // construction fails for such contacts.
            this.TargetID = UInt32.Parse(contact.RadioId);
            this.MessageType = ConvertCallTypeToMessageType(contact.Call_Type);
            this.Content = messageContent;
        }
        
        public uint TargetID { get; set; }
        public MessageTypeEnum MessageType { get; set; }
        public string Content { get; set; }

        /// <summary>
        /// Convert HQ software CallType to messaging_extract shell's messageType,the behavior is same.
        /// </summary>
        /// 
        /// <param name="callType">HQ soft call Type</param>
        /// 
        /// <returns>messaging_extract shell message type</returns>
        private MessageTypeEnum ConvertCallTypeToMessageType(ADKCoreEngine_CLR.CallType callType)
        {
            switch (callType)
            {
                case ADKCoreEngine_CLR.CallType.CallType_Private: return MessageTypeEnum.Private_Message;
                // An all-call is sent as a group message, because there is no separate all-call
                // message type.
                case ADKCoreEngine_CLR.CallType.CallType_AllCall: return MessageTypeEnum.Group_Message;
                case ADKCoreEngine_CLR.CallType.CallType_Group: return MessageTypeEnum.Group_Message;
                default: return MessageTypeEnum.Unknown;
            }
        }
    }
}
