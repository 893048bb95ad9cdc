/*
 * Extends a message log item with an observable list of child items.
 */
using System.Collections.ObjectModel;

namespace IP_Dispatch.src
{
    public class MessageLogInfo : MessageLogItemInfo
    {
        public ObservableCollection<MessageLogItemInfo> MessageLogItemInfoList { get; set; }
    }
}
