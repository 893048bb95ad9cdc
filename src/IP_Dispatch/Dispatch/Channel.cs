/*
 * Plain mutable records for a station channel and its state. Channel exposes public fields with no
 * change notification, so a bound view does not refresh when they are reassigned.
 */
using ADKCoreEngine_CLR;

namespace IP_Dispatch.src
{
    /// <summary>
    /// 台站通道
    /// </summary>
    public class Channel
    {
        public uint channelId;
        public uint deviceId;
        public uint ip;
        public int slotId;
        public bool isPlaySound;
        public ChannelChangedReport.ChannelType channelType;
        public Status status;
        public ContactInfo currentContact;
    }

    /// <summary>
    /// 通道状态
    /// </summary>
    public enum Status
    {
        Free,
        HandTime,
        Call_Rx_Tx,
        Messaging
    }
}
