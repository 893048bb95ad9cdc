// A plain stand-in for ADKCoreEngine_CLR, the SDK of the digital radio dispatch station (a device), which is
// not rebuilt here. It holds only the members that IP Dispatch calls. No station is attached: it raises no
// events, so the program stays at "Waiting for device to connect...". Initialize, Register and the voice,
// sound and heartbeat calls do nothing; GetService gives one service object for each ServiceType;
// SetTimeOut answers 0; SendCommand answers a fresh request ID (1, 2, 3 ...) on each call.
using System;
using System.Collections.Generic;

namespace ADKCoreEngine_CLR
{
    public enum ServiceType
    {
        ServiceTypeFramework,
        ServiceTypeRadioControlProtocol,
        ServiceTypeSYS
    }

    public enum TimeoutType
    {
        TimeoutType_Control,
        TimeoutType_Message
    }

    public enum CallType
    {
        CallType_Private,
        CallType_Group,
        CallType_AllCall,
        CallType_ForceTakingBy,
        CallType_Proioritymonitor
    }

    public enum ProcessType
    {
        ProcessType_CallReleaseProcedure,
        ProcessType_CallInitialization,
        ProcessType_Transmit,
        ProcessType_LinkRelease
    }

    public enum Buttons
    {
        Button_ExternalPTT_1,
        Button_FrontSidePTT
    }

    public enum ButtonOperation
    {
        ButtonOperation_Up,
        ButtonOperation_Down
    }

    public enum ConfigRTPTypeEnum
    {
        RTPCONFIG_PCMU
    }

    public enum PCM_Direction
    {
        Direction_EX,
        Direction_IN,
        Direction_OUT
    }

    public enum OB_ROUTE
    {
        OB_ROUTE_1,
        OB_ROUTE_2,
        OB_ROUTE_3
    }

    public enum OptionCode
    {
        OpCode_SendMessageDetailsRequest,
        OpCode_SendMessageRequest,
        OpCode_GroupSendMessageDetailsRequest,
        OpCode_GroupSendMessageRequest,
        OpCode_ReceiveMessageDetails,
        OpCode_ReceiveMessage,
        OpCode_GroupReceiveMessageDetails,
        OpCode_GroupReceiveMessage,
        OpCode_MessageTransmitReport,
        OpCode_ReceivedMessageReport,
        OpCode_GroupMessageTransmitReport,
        OpCode_GroupReceivedMessageReport,
        OpCode_ButtonKeyboardOperationResult,
        OpCode_TransmitResult,
        OpCode_BroadcastTransmitStateChanged,
        OpCode_BroadcastReceivedStateChanged,
        OpCode_BroadcastRepeatStateChanged,
        OpCode_ButtonKeyboardOperationRequest,
        OpCode_CallRequest,
        OpCode_ConfigRTPTypeRequest,
        OpCode_DigitalVoiceRoutingSwitchRequest
    }

    public class EventBase
    {
    }

    public class EventData
    {
        public int _result;
    }

    public class ServiceEvent : EventBase
    {
        public uint _channelID;
        public OptionCode _opcode;
        public uint _localIP;
        public uint _remoteIP;
        public uint _requestID;
        public EventData _eventData;
    }

    public class ChannelChangedReport : EventData
    {
        public enum ChannelType
        {
            ChannelType_USB,
            ChannelType_IPToUART,
            ChannelType_Repeater
        }

        public bool _isDelete;
        public uint _channelID;
        public uint _deviceID;
        public uint _channelIP;
        public int _soltID;
        public ChannelType _channelType;
    }

    public class BroadcastTransmitStateReport : EventData
    {
        public ProcessType _processType;
        public CallType _callType;
    }

    public class BroadcastReceivedStateReport : EventData
    {
        public ProcessType _process;
        public CallType _callType;
    }

    public class BroadcaseRepeaterStateReport : EventData
    {
        public enum Type
        {
            Type_DigitalTrunkingVoice
        }

        public enum Status
        {
            Status_AIS,
            Status_ChannelOccupied,
            Status_OffLine,
            Status_RefuseToCall,
            Status_VocoderIsBusy,
            Status_RadioReceiving,
            Status_ReceiveVoice,
            Status_RadioTransimitting,
            Status_SendVoice,
            Status_CallEnd,
            Status_RequestingConnection
        }

        public uint _senderID;
        public Type _type;
        public int _status;
        public CallType _callType;
    }

    public class TextMessageReceivedData : EventData
    {
        public string _content;
    }

    public class ButtonKeyboardOperationRequest
    {
        public Buttons _button;
        public ButtonOperation _operation;
    }

    public class CallRequest
    {
        public CallType _callType;
        public uint _targetID;
    }

    public class ConfigRTPTypeRequest
    {
        public ConfigRTPTypeEnum _configtype;
    }

    public class DigitalVoiceRoutingSwitchRequest
    {
        public PCM_Direction _direction;
        public OB_ROUTE _route;
    }

    public class TextMessageRequest
    {
        public string _msg;
        public uint _targetID;
    }

    public class ADKService
    {
        private int _lastRequestId;

        public void Register(Action<EventBase> handler)
        {
        }

        public int SetTimeOut(int milliseconds, TimeoutType type)
        {
            return 0;
        }

        public int SendCommand(object request, OptionCode opcode, uint channelId)
        {
            return ++_lastRequestId;
        }
    }

    public class SoundController
    {
        public void PlayChannelSound(uint channelId, uint rxParam, uint txParam, int type)
        {
        }
    }

    public class ADKFramework
    {
        private readonly Dictionary<ServiceType, ADKService> _services = new Dictionary<ServiceType, ADKService>();
        private readonly SoundController _soundController = new SoundController();

        public void Initialize()
        {
        }

        public ADKService GetService(ServiceType type)
        {
            if (!_services.ContainsKey(type))
            {
                _services.Add(type, new ADKService());
            }
            return _services[type];
        }

        public void SetHeardBeatInterval(uint channelId, int interval)
        {
        }

        public void PausedRepeaterChannelTXVoice(uint channelId, bool isPaused)
        {
        }

        public void PausedRepeaterChannelRXVoice(uint channelId, bool isPaused)
        {
        }

        public SoundController GetSoundController()
        {
            return _soundController;
        }
    }
}
