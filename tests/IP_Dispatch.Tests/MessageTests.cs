/*
 * Checks that a Message built from a contact takes its numeric TargetID from the contact's RadioId
 * text ("1001" gives 1001) and its MessageType from the contact's call type.
 */
using ADKCoreEngine_CLR;
using IP_Dispatch.src;
using Xunit;

namespace IP_Dispatch.Tests
{
    public class MessageTests
    {
        /// <summary>
        /// Private calls give private messages, while group and all-call contacts both give group
        /// messages.
        /// </summary>
        [Theory]
        [InlineData(CallType.CallType_Private, MessageTypeEnum.Private_Message)]
        [InlineData(CallType.CallType_Group, MessageTypeEnum.Group_Message)]
        [InlineData(CallType.CallType_AllCall, MessageTypeEnum.Group_Message)]
        public void Message_TakesTargetAndTypeFromTheContact(CallType callType, MessageTypeEnum messageType)
        {
            ContactInfo contact = new ContactInfo { RadioId = "1001", RadioAlias = "Truck 1", Call_Type = callType };

            Message message = new Message(contact, "hello");

            Assert.Equal(1001u, message.TargetID);
            Assert.Equal(messageType, message.MessageType);
        }
    }
}
