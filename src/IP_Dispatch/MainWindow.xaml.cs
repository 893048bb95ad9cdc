using System;
using System.Collections.Generic;
using System.Windows;
using IP_Dispatch.src;
using System.Windows.Media.Imaging;
using ADKCoreEngine_CLR;
using System.Windows.Media;
using System.Windows.Input;
using System.Threading;
using System.Timers;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using System.Windows.Controls;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Threading;


namespace IP_Dispatch
{

    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {

        /// <summary>
        /// Number of contacts whose IsStored (favourite) flag is set; adjusted here when the star
        /// image toggles the flag or a stored contact is deleted, and shown in CommonsCountLabel by
        /// UpdateListCount.
        /// </summary>
        public static int CommonsCount = 0; //收藏列表人数统计
        /// <summary>
        /// Static so other windows can reach the same contacts; bound to ListBoxContactInfo in
        /// Init, and every alias or id lookup in this class scans it linearly and takes the first
        /// match.
        /// </summary>
        public static ObservableCollection<ContactInfo> ContactInfoList = new ObservableCollection<ContactInfo>();//联系人列表
        /// <summary>
        /// Static list of live channels, filled and emptied by EventHandler_SYS; index 0 is the
        /// first channel that came online, and ReturnChannelFromSlotId falls back to it when no
        /// channel has the asked slot.
        /// </summary>
        public static ObservableCollection<Channel> _channelCollection = new ObservableCollection<Channel>();//通道集合
        /// <summary>
        /// Device id of the most recent channel reported online; RepeaterDispatchCallHandler drops
        /// private calls whose local and remote ids both differ from it.
        /// </summary>
        public static uint DispatcherDeviceId = 0;

        /// <summary>
        /// Assigned only by InitChannel; for USB and UART links only slot one is set, while a
        /// repeater with two channels fills both. The message timer and send button read the status
        /// of the slot chosen by _messageSlotId here.
        /// </summary>
        private Channel _channelSlotOne = null;//时隙1通;
        private Channel _channelSlotTwo = null;//时隙2通道;
        /// <summary>
        /// Created and started in ADK_Initialized with a 2000 ms interval; each tick runs
        /// _MessageTimer_Elapsed on the UI thread.
        /// </summary>
        System.Timers.Timer _messageTimer = null;

        /// <summary>
        /// One-second tick timers that refresh the elapsed talk time labels for each slot; they are
        /// started when a call starts on a Free channel and stopped in StopTalkTimeTimer, and the
        /// logged talk time is read back from the labels they update.
        /// </summary>
        System.Timers.Timer _talkTimeSlotOneTimer = new System.Timers.Timer(1000);
        System.Timers.Timer _talkTimeSlotTwoTimer = new System.Timers.Timer(1000);

        /// <summary>
        /// Maps the request id returned by SendCommand to the message item waiting for its
        /// acknowledgement; ReceiveMessageACK removes the entry once the item has no messages left
        /// to confirm.
        /// </summary>
        Dictionary<uint, MessageLogItemInfo> _msgRequestIdMsgItemInfoDict = new Dictionary<uint, MessageLogItemInfo>();//消息requestedid字典
        /// <summary>
        /// Links each outgoing message item to its conversation so an acknowledgement can also set
        /// the conversation's status; filled in AddMessage and emptied together with the request-id
        /// map.
        /// </summary>
        Dictionary<MessageLogItemInfo, MessageLogInfo> _msgLogItem_msgLogInfoDict = new Dictionary<MessageLogItemInfo, MessageLogInfo>();//消息requestedid字典

        /// <summary>
        /// Toggled by TimerButton_Click; when true a new message is scheduled for the chosen date
        /// and time instead of going out at once.
        /// </summary>
        bool _isStartTimerMessaging = false;//是否开启定时消息
        /// <summary>
        /// Slot (1 or 2) used for the next outgoing message; set by the slot radio buttons and by
        /// selecting a conversation in ListBoxMessageLog.
        /// </summary>
        uint _messageSlotId = 1;
        /// <summary>
        /// Target of a PTT call; set from the selected contact or the selected call log entry, and
        /// PTTCallRequest copies it into the channel's currentContact.
        /// </summary>
        private ContactInfo _selectedContact;

        /// <summary>
        /// Start of the current talk on each slot; the timer handlers subtract it from the current
        /// time on every tick.
        /// </summary>
        DateTime _startSlotOneTalkTime;
        DateTime _endSlotOneTalkTime;
        DateTime _startSlotTwoTalkTime;
        DateTime _endSlotTwoTalkTime;

        /// <summary>
        /// Set by the most recent channel online; PTTCallPress and PTTCallRelease send the external
        /// PTT key for UART links and the front-side PTT key otherwise.
        /// </summary>
        private ConnectionType _connectionType;
        /// <summary>
        /// Each header is written only the first time a log of that kind is exported during this
        /// window's life, not once per file.
        /// </summary>
        bool _isWriteCallLogHeader = false;
        bool _isWriteMsgLogHeader = false;
        /// <summary>
        /// Full export file path set outside this class; CheckFileName splits LogFolderPath off it
        /// and inserts the log kind and date before the extension.
        /// </summary>
        public static string LogSavePath;
        public static string LogFolderPath;

        /// <summary>
        /// Set in Init so other windows can call back into this instance, such as ResendMessage or
        /// ShowMessageBox.
        /// </summary>
        public static MainWindow mainWin = null;
        /// <summary>
        /// Published size and position of this window for other windows to read; refreshed by
        /// AdaptWindow, the maximise toggle and title-bar dragging.
        /// </summary>
        public static double MainWindowWidth;
        public static double MainWindowHeight;
        public static double MainWindowLeft;
        public static double MainWindowTop;

        /// <summary>
        /// How the station is attached; chooses PTT key codes and whether the second slot controls
        /// are shown.
        /// </summary>
        enum ConnectionType
        {
            USB = 0,
            UART_TO_IP = 1,
            Repeater = 2
        }
        /// <summary>
        /// Guard flag set by ListBoxContactInfo_SelectionChanged so the message-log handler it
        /// triggers does not reselect contacts and loop back.
        /// </summary>
        enum ContactInfo_SelectionChanged
        {
            None = 0,
            True
        }
        /// <summary>
        /// Guard flag set by ListBoxMessageLog_SelectionChanged so the contact-list handler it
        /// triggers does not reselect a conversation and loop back.
        /// </summary>
        enum MessageLog_SelectionChanged
        {
            None=0,
            True
        }
        /// <summary>
        /// Passed as an int to PlayChannelSound; numerically RX_TX (3) equals TX (1) plus RX (2).
        /// </summary>
        enum PlayChannelSoundType
        {
            RX = 2,
            TX = 1,
            RX_TX = 3,
        }


        /// <summary>
        /// Cleared again by the message-log handler when it sees the flag, or by the contact
        /// handler when no conversation matched.
        /// </summary>
        ContactInfo_SelectionChanged ContactInfo_Selection = ContactInfo_SelectionChanged.None;

        /// <summary>
        /// Queue of outgoing message items, both timed and immediate; items leave it when fully
        /// acknowledged, when they fail, or when a timed send is cancelled.
        /// </summary>
        ObservableCollection<MessageLogItemInfo> _timerMessageList = new ObservableCollection<MessageLogItemInfo>();//定时消息列表

        /// <summary>
        /// Last Message handed to SendCommand; ResendMessage uses it to find which item to queue
        /// again.
        /// </summary>
        Message currentMessage = null;

        /// <summary>
        /// Conversations bound to ListBoxMessageLog; each holds its MessageLogItemInfo entries and
        /// is keyed by its ';'-separated contact string.
        /// </summary>
        ObservableCollection<MessageLogInfo> _messageList = new ObservableCollection<MessageLogInfo>();//消息列表

        MessageLog_SelectionChanged MessageLog_Selection = MessageLog_SelectionChanged.None;

        /// <summary>
        /// Call history bound to ListBoxCallLog; entries are appended at the end, which is why
        /// exportCallLog can work as a count of entries already written.
        /// </summary>
        ObservableCollection<CallLogInfo> _callLogInfoList = new ObservableCollection<CallLogInfo>();//通话记录列表

        /// <summary>
        /// Holder for the call log entry most recently created or found by the RX and TX handlers,
        /// which then copy it into the channel's currentContact.
        /// </summary>
        CallLogInfo _callLogInfo = new CallLogInfo();//临时对象

        /// <summary>
        /// Open call log entry per call, keyed by the displayed alias followed by the slot id;
        /// alias "Base" on slot 2 gives "Base2". StopTalkTimeTimer removes the key, so the next
        /// call to that party creates a new entry.
        /// </summary>
        Dictionary<string, CallLogInfo> _dicRadioAliasCallLogInfo = new Dictionary<string, CallLogInfo>();

        /// <summary>
        /// Shared status dialog; ShowMessageBox and the result helpers create it when null, and the
        /// export path closes it and sets it back to null.
        /// </summary>
        public StatusWindow sendCommandWindow;

        /// <summary>
        /// Chooses between message and call log export; read by ExportMessageLog and CheckFileName.
        /// </summary>
        bool isExportMsg = false;//是否导出消息记录
        /// <summary>
        /// Number of call log entries already exported; export starts from this index so each entry
        /// is written once, and deleting an exported entry lowers it.
        /// </summary>
        int exportCallLog = 0;//已导出的通话记录数

        /// <summary>
        /// Desktop work area captured at construction; window sizing and centring all measure
        /// against it.
        /// </summary>
        Rect rc = SystemParameters.WorkArea;
        /// <summary>
        /// True while the window is at its default 1024×700 size, so the next maximise click fills
        /// the work area.
        /// </summary>
        bool _isSetToMaxSize = true;

        /// <summary>
        /// ado对象
        /// </summary>
        ADKFramework _adk = new ADKFramework();

        /// <summary>
        /// True when the full contact list tab is active, false on the favourites tab; drives the
        /// list filter and the tab hover images.
        /// </summary>
        bool isContactSelected = true;//是否选择的联系人列表

        /// <summary>
        /// Builds the controls first, then fits them to the screen, then loads contacts and binds
        /// lists; the ADK engine is started separately in ADK_Initialized.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            AdaptWindow();          
            Init();

            
        }

        /// <summary>
        /// Shrinks the window when the work area is under 1024×700 and works out the centred
        /// position for the default size. For a 1920×1040 work area the size is kept and
        /// MainWindowLeft becomes 448 and MainWindowTop 170.
        /// </summary>
        private void AdaptWindow()
        {
            if (rc.Width < 1024)
            {
                this.Width = rc.Width;
            }
            if (rc.Height < 700)
            {
                this.Height = rc.Height;
            }
            if (rc.Height > 700)
            {
                MainWindowTop = (rc.Height - 700) / 2;
            }
            else
            {
                MainWindowTop = 0;
            }
            if (rc.Width > 1024)
            {
                MainWindowLeft = (rc.Width - 1024) / 2;
            }
            else
            {
                MainWindowLeft = 0;
            }

        }

        /// <summary>
        /// Loads contacts, binds the three lists, publishes this instance and its size, and seeds
        /// the timed-send date and time fields; any exception is written to the error log rather
        /// than stopping the window.
        /// </summary>
        private void Init()
        {
            try
            {
                string contactInfoXmlPath = UtilTools.ContactInfoXmlPath;
                // Creates the contact XML file when it is absent so the load on the next line has
                // a file to read.
                XmlControl.CreateXMLConfiguration(contactInfoXmlPath);//如果不存联系人存储文件，则新建
                XmlControl.LoadXmlData(UtilTools.ContactInfoXmlPath);//联系人数据读取到ota程序中
                // Binding the static ObservableCollection means later Add and Remove calls on
                // ContactInfoList show in the list without further code.
                ListBoxContactInfo.ItemsSource = ContactInfoList; //将ota内存中数据绑定到界面上
                ListBoxCallLog.ItemsSource = _callLogInfoList; //绑定通讯记录
                ListBoxMessageLog.ItemsSource = _messageList; //绑定消息记录
                // Set before UpdateListCount so windows opened later can use mainWin.
                mainWin = this;
                UpdateListCount();
                MainWindowWidth = this.Width;
                MainWindowHeight = this.Height;

                //初始化靠后时间
                datePicker.DisplayDate = DateTime.Now;
                // Seeds the timed-send fields with today's date, the current hour and the minute
                // after the current one, so the default schedule lies just ahead of now.
                datePicker.SelectedDate = DateTime.Now;
                datePicker.Text = DateTime.Now.ToShortDateString();
                textBoxHour.Text = DateTime.Now.Hour.ToString();
                textBoxMinute.Text = (DateTime.Now.Minute + 1).ToString();
                // Shows the current year in the date/time heading.
                DateTimeTitleLabel.Content = "Date Time(" + DateTime.Now.Year + ")";
                ConfigWindow configWindow = new ConfigWindow();

                
                
            }
            catch (Exception ex)
            {

                UtilTools.WriteErrorLog(this.Name + ".Init()    " + ex);
            }

        }

        /// <summary>
        /// 添加通话记录
        /// </summary>
        private void AddCallLog()
        {
            // Appends 20 identical entries with fixed date, alias and talk time to the call log.
            for (int i = 0; i < 20; i++)
            {

                CallLogInfo callLogInfo = new CallLogInfo();
                callLogInfo.DateTimeStr = "11-11 23:20";
                callLogInfo.IsIncomeCall = true;
                callLogInfo.ShowCallAlias = "1234561";
                callLogInfo.TalkTime = "00:09";
                _callLogInfoList.Add(callLogInfo);
            }

        }

        /// <summary>
        /// 更新联系人列表及收藏列表数量
        /// </summary>
        public void UpdateListCount()
        {
            // Contact count comes from the live list, the favourites count from the CommonsCount
            // field.
            ContactCountLabel.Content = ContactInfoList.Count.ToString();
            CommonsCountLabel.Content = CommonsCount.ToString();

        }

        /// <summary>
        /// ADK初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ADK_Initialized(object sender, EventArgs e)
        {
            try
            {
                // Starts the engine before any service is requested; if this or a later step
                // throws, the catch below shows an error and closes the window.
                _adk.Initialize();
                // Makes sure the engine's log folder exists before the services begin working.
                CreateADKLog();
                //注册TMP service
                var service = _adk.GetService(ServiceType.ServiceTypeFramework);
                if (service != null)
                {
                    // TMP (framework) events carry text messages and their acknowledgements; they
                    // arrive in EventHandler_TMP.
                    service.Register(EventHandler_TMP);
                    //Timeout setting: 20000ms
                    service.SetTimeOut(20000, TimeoutType.TimeoutType_Control);
                    service.SetTimeOut(20000, TimeoutType.TimeoutType_Message);
                }
                //注册RCP service
                var srv = _adk.GetService(ServiceType.ServiceTypeRadioControlProtocol);
                if (srv != null)
                {
                    // RCP events carry call, transmit and button results; they arrive in
                    // EventHandler_RCP. Its timeouts are shorter, 15000 ms.
                    srv.Register(EventHandler_RCP);
                    //Timeout setting: 15000ms
                    srv.SetTimeOut(15000, TimeoutType.TimeoutType_Control);
                    srv.SetTimeOut(15000, TimeoutType.TimeoutType_Message);
                }

                //注册SYS信息接收
                var service_sys = _adk.GetService(ServiceType.ServiceTypeSYS);
                if(service_sys != null)
                {
                    // A failure to register for channel reports is only logged, so the window
                    // still starts without online and offline updates.
                    try
                    {
                        // EventHandler_SYS adds and removes channels as the station goes online
                        // and offline.
                        service_sys.Register(EventHandler_SYS);
                    }catch (System.Exception ex)
                    {
                        UtilTools.WriteErrorLog(this.Name + ".ADK_Initialized(object sender, EventArgs e)    " + ex);
                    }
                }

                // Polls the outgoing message queue every 2000 ms for the whole life of the window.
                _messageTimer = new System.Timers.Timer(2000);
                // Elapsed fires on a thread-pool thread; the synchronous Dispatcher.Invoke runs
                // each tick on the UI thread, where the queue, channel status and controls are
                // touched.
                _messageTimer.Elapsed += (s, args) => this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => _MessageTimer_Elapsed(s, args)));
                _messageTimer.Start();

                // The talk timers are only wired here; VOICE_RX_Handle and VOICE_TX_Handle start
                // them when a call begins.
                _talkTimeSlotOneTimer.Elapsed += new ElapsedEventHandler(_talkTimeSlotOneTimer_Elapsed);
                _talkTimeSlotTwoTimer.Elapsed += new ElapsedEventHandler(_talkTimeSlotTwoTimer_Elapsed);
            }
            catch (Exception ex)
            {
                // Any failure while bringing the engine up is logged, reported and ends the
                // window, since nothing else works without it.
                UtilTools.WriteErrorLog(this.Name + ".ADK_Initialized(object sender, EventArgs e)    " + ex);
                ShowMessageBox("ADK initial error!");
                this.Close();
            }
            
        }

        /// <summary>
        /// 时隙1计时统计
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _talkTimeSlotOneTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Runs on a thread-pool thread, so only the label update is marshalled to the UI
            // thread. TimeSpan.ToString gives "hh:mm:ss.fffffff" and Substring(3, 5) keeps
            // "mm:ss": 00:01:23.4560000 is shown as "01:23".
            _endSlotOneTalkTime = DateTime.Now;
            TimeSpan ts = _endSlotOneTalkTime - _startSlotOneTalkTime;
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                labelSlotOneTalkTime.Content = ts.ToString().Substring(3, 5);
            }));
        }

        /// <summary>
        /// 时隙2计时统计
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _talkTimeSlotTwoTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Same as the slot one handler but for slot two: "hh:mm:ss.fffffff" is cut to "mm:ss",
            // so 00:12:05.1000000 shows "12:05".
            _endSlotTwoTalkTime = DateTime.Now;
            TimeSpan ts = _endSlotTwoTalkTime - _startSlotTwoTalkTime;
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                labelSlotTwoTalkTime.Content = ts.ToString().Substring(3, 5);
            }));
        }

        /// <summary>
        /// 创建ADK日志
        /// </summary>
        private void CreateADKLog()
        {
            try
            {
                // Creates the fixed engine log folder when missing; a failure is only logged.
                if (!Directory.Exists(@"C:\ProgramData\ADKLog"))
                {
                    Directory.CreateDirectory(@"C:\ProgramData\ADKLog");
                }
            }
            catch (Exception ex)
            {
                UtilTools.WriteErrorLog(this.Name + ".CreateADKLog()  " + ex);
            }

        }

        /// <summary>
        /// 上线下线
        /// </summary>
        /// <param name="e"></param>
        private void EventHandler_SYS(EventBase e)
        {
            try
            {
                // Only service events carrying a ChannelChangedReport are handled; anything else
                // returns quietly.
                ServiceEvent serviceEvent = e as ServiceEvent;
                if (null == serviceEvent)
                {
                    return;
                }
                ChannelChangedReport channel = serviceEvent._eventData as ChannelChangedReport;
                if (null == channel)
                    return;
                // Offline report: the matching channel is dropped and the connection indicator
                // returns to the waiting state.
                if (channel._isDelete)
                {
                    System.Console.WriteLine("下线");
                    // Scans for the channel id and removes each match; the loop index is read
                    // inside the delegate, which is safe because Dispatcher.Invoke returns only
                    // after the delegate has run.
                    for (int i = 0; i < _channelCollection.Count; i++)
                    {
                        if (channel._channelID == _channelCollection[i].channelId)
                        {
                            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                // Removal happens on the UI thread because the channel collection
                                // is static and read by UI handlers.
                                _channelCollection.RemoveAt(i);
                                ImageConnectionStatus.Source = new BitmapImage(new Uri(UtilTools.DisconnectionImage, UriKind.RelativeOrAbsolute));
                                labelConnectStatus.Content = UtilTools.WAIT_FOR_CONNECTION;
                                // Amber text marks the waiting-for-connection state; the online
                                // path sets it back to white.
                                labelConnectStatus.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 210, 87));
                            }));
                        }
                    }

                }
                else
                {
                    // Online report: builds a Free channel from the report; isPlaySound stays
                    // false until PlaySound is called for it.
                    System.Console.WriteLine("-----上线-----");
                    Channel ch = new Channel();
                    ch.channelId = channel._channelID;
                    ch.deviceId = channel._deviceID;
                    ch.ip = channel._channelIP;
                    ch.slotId = channel._soltID;
                    ch.isPlaySound = false;
                    ch.channelType = channel._channelType;
                    ch.status = Status.Free;
                    // Drops the report when DispatchStationIsOnline says the station is already
                    // connected, so only the second slot of the same repeater can join an existing
                    // channel.
                    if (DispatchStationIsOnline(ch)) return;
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            // The link type decides the layout: USB and UART links have a single
                            // slot, so the second call panel and the slot selectors are hidden,
                            // while a repeater shows both slots.
                            switch (ch.channelType)
                            {
                                case ChannelChangedReport.ChannelType.ChannelType_IPToUART:
                                    _connectionType = ConnectionType.UART_TO_IP;
                                    // Single-slot links are forced to slot 1 whatever the report
                                    // says, so slot lookups and slot-keyed call log entries all
                                    // land on slot one.
                                    ch.slotId = 1;
                                    CallPanel2.Visibility = Visibility.Collapsed;
                                    radioButtonSlot1.Visibility = Visibility.Hidden;
                                    radioButtonSlot2.Visibility = Visibility.Hidden;
                                    Slot1VoiceButton.Visibility = Visibility.Hidden;
                                    break;
                                case ChannelChangedReport.ChannelType.ChannelType_USB:
                                    _connectionType = ConnectionType.USB;
                                    ch.slotId = 1;
                                    CallPanel2.Visibility = Visibility.Collapsed;
                                    radioButtonSlot1.Visibility = Visibility.Hidden;
                                    radioButtonSlot2.Visibility = Visibility.Hidden;
                                    Slot1VoiceButton.Visibility = Visibility.Hidden;
                                    break;
                                
                                case ChannelChangedReport.ChannelType.ChannelType_Repeater:
                                    _connectionType = ConnectionType.Repeater;
                                    CallPanel2.Visibility = Visibility.Visible;
                                    radioButtonSlot1.Visibility = Visibility.Visible;
                                    radioButtonSlot2.Visibility = Visibility.Visible;
                                    Slot1VoiceButton.Visibility = Visibility.Visible;
                                    Slot2VoiceButton.Visibility = Visibility.Visible;
                                    break;
                                default:
                                    // An unknown type is reported but the channel is still added
                                    // below.
                                    ShowMessageBox("Unknown connection type");
                                    break;
                            }

                            // Remembered for the private-call filter in
                            // RepeaterDispatchCallHandler.
                            DispatcherDeviceId = channel._deviceID;
                            _channelCollection.Add(ch);
                            // The first channel of a repeater waits here for its second slot;
                            // InitChannel and the connected indicator follow only when the next
                            // channel arrives.
                            if (_channelCollection.Count == 1 && _channelCollection[0].channelType == ChannelChangedReport.ChannelType.ChannelType_Repeater) { return; }
                            InitChannel();
                            // Passes 0 as the heartbeat interval for this channel.
                            _adk.SetHeardBeatInterval(ch.channelId, 0);

                            // UART links need audio routes set up before use; ConfigUartIP sleeps
                            // three times for 2 seconds, so this UI-thread call blocks about six
                            // seconds.
                            if (_connectionType == ConnectionType.UART_TO_IP)
                            {
                                if(!ConfigUartIP(ch.channelId))
                                {
                                    // If either route request failed, every channel is dropped so
                                    // the station counts as offline and can come online again
                                    // through a new report.
                                    _channelCollection.Clear();
                                    ShowMessageBox("Initial UartToIP channel error!");
                                    return;
                                }
                                // Turns on receive and transmit audio for the single UART slot.
                                PlaySound(true, PlayChannelSoundType.RX_TX, _channelSlotOne);
                            }

                            // The status label holds the device id, and ReceiveMessageHandler
                            // compares incoming local ids against this text.
                            labelConnectStatus.Content = ch.deviceId;//deviceid
                            ImageConnectionStatus.Source = new BitmapImage(new Uri(UtilTools.ConnectionImage, UriKind.RelativeOrAbsolute));
                            labelConnectStatus.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 255));
                        }));

                }
            }
            catch (Exception ex)
            {
                UtilTools.WriteErrorLog(this.Name + ".EventHandler_SYS(EventBase e)    " + ex);
            }

        }

        /// <summary>
        /// 台站是否已经在线
        /// </summary>
        /// <param name="newChannel"></param>
        /// <returns></returns>
        private bool DispatchStationIsOnline(Channel newChannel)
        {
            // Returns true when a new channel must be ignored. With no channels it is accepted;
            // with one repeater channel, it is accepted only when it has the same IP (the
            // repeater's second slot); every other case, including a non-repeater already present
            // or two channels already held, is refused.
            switch (_channelCollection.Count)
            {
                case 0:
                    return false;
                case 1:
                    if (_channelCollection[0].channelType == ChannelChangedReport.ChannelType.ChannelType_Repeater)
                    {
                        if (newChannel.ip == _channelCollection[0].ip)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                case 2:
                    return true;
                default:
                    return true;
            }

        }

        /// <summary>
        /// 初始化通道
        /// </summary>
        private void InitChannel()
        {
            try
            {
                // With one channel, slot one is simply that channel; for a repeater with at least
                // two channels, slots are looked up by slot id and audio is opened on both.
                if (_channelCollection.Count == 0) return;
                _channelSlotOne = _channelCollection[0];
                if (_channelSlotOne.channelType == ChannelChangedReport.ChannelType.ChannelType_Repeater && _channelCollection.Count > 1)
                {
                    // ReturnChannelFromSlotId falls back to the first channel, so if both channels
                    // report the same slot id both fields end up pointing at one channel.
                    _channelSlotOne = ReturnChannelFromSlotId(1);
                    _channelSlotTwo = ReturnChannelFromSlotId(2);
                    PlaySound(true, PlayChannelSoundType.RX_TX, _channelSlotOne);
                    PlaySound(true, PlayChannelSoundType.RX_TX, _channelSlotTwo);
                }
            }
            catch (Exception ex)
            {
                UtilTools.WriteErrorLog(this.Name + ".comboBoxSlotID_SelectionChanged()    " + ex);
            }
        }

        /// <summary>
        /// Finds the first channel with the given slot id; with no channels it shows the
        /// disconnected message and returns null, and when none matches it returns the first
        /// channel rather than null.
        /// </summary>
        private Channel ReturnChannelFromSlotId(int slotId)
        {
            if (_channelCollection.Count == 0)
            {
                ShowMessageBox(UtilTools.DISCONNECTION);
                return null;
            }

            for (int i = 0; i < _channelCollection.Count; i++)
            {
                Channel channel = _channelCollection[i];
                if (channel.slotId == slotId)
                {
                    return channel;
                }
            }
            return _channelCollection[0];
        }


        /// <summary>
        /// 配置uart to ip功能
        /// </summary>
        private bool ConfigUartIP(uint channelId)
        {

            //配置语音PCM U对讲机
            ConfigPCMU(channelId);
            //设置选择源 uart rx_tx 到 ip路由
            System.Threading.Thread.Sleep(2000);
            // Index 0 sets an outbound route (Direction_EX, route 1) and index 3 an inbound one
            // (Direction_IN, route 1); the 2-second pauses separate the PCMU setup and the two
            // route requests.
            bool iResult = InitUartToIPChannel(0, channelId);
            //设置选择源 uart rx到 ip 路由---将uart接收到的语音转发到ip
            System.Threading.Thread.Sleep(2000);
            bool iResult2 = InitUartToIPChannel(3, channelId);
            System.Threading.Thread.Sleep(2000);
            // Fails when either route request returned -1; the result of ConfigPCMU is only
            // printed and does not affect the outcome.
            if(iResult==false || iResult2==false)
            {
                return false;
            }
            return true;
        }
      
        #region  ADK通道 消息收发处理
        /// <summary>
        ///  TMP service Event Handler
        /// </summary>
        /// <param name="e"></param>
        private void EventHandler_TMP(EventBase e)
        {
            // Handles framework (TMP) events: message arrivals go to ReceiveMessageHandler and
            // delivery reports to ReceiveMessageACK. Events for channels not in _channelCollection
            // are ignored, and any exception is swallowed.
            try
            {
                ServiceEvent serviceEvent = e as ServiceEvent;
                if (null == serviceEvent)
                {
                    return;
                }
                //若获取到的通道对象不存在，则释放返回
                if (ReturnChannelByChannelId(serviceEvent._channelID) == null)
                {
                    return;
                }

                // Send-request opcodes are routed together with receive opcodes, so the station
                // echoing a send is handled like a new incoming message.
                switch (serviceEvent._opcode)
                {
                    //TMP回调接收到信息时进行处理
                    case OptionCode.OpCode_SendMessageDetailsRequest:
                    case OptionCode.OpCode_SendMessageRequest:
                    case OptionCode.OpCode_GroupSendMessageDetailsRequest:
                    case OptionCode.OpCode_GroupSendMessageRequest:
                    case OptionCode.OpCode_ReceiveMessageDetails:
                    case OptionCode.OpCode_ReceiveMessage:
                    case OptionCode.OpCode_GroupReceiveMessageDetails:
                    case OptionCode.OpCode_GroupReceiveMessage:
                        {
                            ReceiveMessageHandler(serviceEvent);
                            break;
                        }
                    //TMP回调接收到确认信息时进行处理
                    case OptionCode.OpCode_MessageTransmitReport:
                    // Individual and group transmit/receive reports all settle a pending send
                    // through its request id.
                    case OptionCode.OpCode_ReceivedMessageReport:
                    case OptionCode.OpCode_GroupMessageTransmitReport:
                    case OptionCode.OpCode_GroupReceivedMessageReport:
                        {
                            ReceiveMessageACK(serviceEvent);
                            break;
                        }
                    default:
                        break;
                }

            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// RCP service Event Handler
        /// </summary>
        /// <param name="e"></param>
        private void EventHandler_RCP(EventBase e)
        {
            // Handles radio control (RCP) events: transmit results key the PTT, and broadcast
            // transmit, receive and repeater state changes drive the call handlers. Events for
            // unknown channels are dropped and exceptions swallowed.
            try
            {

                ServiceEvent serviceEvent = e as ServiceEvent;
                if (null == serviceEvent)
                {
                    return;
                }
                if (ReturnChannelByChannelId(serviceEvent._channelID) == null)
                {
                    return;
                }

                switch (serviceEvent._opcode)
                {
                    case OptionCode.OpCode_ButtonKeyboardOperationResult:
                    case OptionCode.OpCode_TransmitResult:
                        {
                            // A result of 0 on a transmit or button result presses PTT on that
                            // channel, so a call accepted after PTTCallRequest starts transmitting
                            // without another click.
                            if (serviceEvent._eventData._result == 0)//0代表成功中继成功
                            {
                                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    //当前已成功中继，PTT监听
                                    PTTCallPress(serviceEvent._channelID);
                                }));
                            }
                            break;
                        }

                    case OptionCode.OpCode_BroadcastTransmitStateChanged:
                        {
                            //更新对应的时隙的图标为高亮 此处收到匹配的 processtype 1:start 2: fail 3:终结call 
                            BroadcastTransmitStateReport callTransmit = serviceEvent._eventData as BroadcastTransmitStateReport;
                            if (null == callTransmit)
                            {
                                return;
                            }
                            // Transmit state reports and receive state reports share
                            // RadioDispatchCallHandler; the opcode in the event tells it which
                            // side the voice is on.
                            RadioDispatchCallHandler(callTransmit._processType, callTransmit._callType, serviceEvent);
                            break;
                        }

                    case OptionCode.OpCode_BroadcastReceivedStateChanged:
                        {//更新对应的时隙的图标为高亮 此处收到匹配的 processtype 1:start 2: fail 3:终结call 
                            BroadcastReceivedStateReport callReceive = serviceEvent._eventData as BroadcastReceivedStateReport;
                            if (null == callReceive)
                            {
                                return;
                            }
                            RadioDispatchCallHandler(callReceive._process, callReceive._callType, serviceEvent);
                            break;
                        }

                    case OptionCode.OpCode_BroadcastRepeatStateChanged:
                        {
                            //更新对应的时隙的图标为高亮 此处收到匹配的 processtype 1:start 2: fail 3:终结call 
                            BroadcaseRepeaterStateReport callReceive = serviceEvent._eventData as BroadcaseRepeaterStateReport;
                            if (null == callReceive)
                            {
                                return;
                            }
                            // Reports with sender id 0 carry no caller and are skipped.
                            if (callReceive._senderID == 0)//起始呼号为0则不处理
                                return;
                            // Only digital trunking voice reports reach the repeater call handler;
                            // other repeater report types are ignored.
                            if (callReceive._type == BroadcaseRepeaterStateReport.Type.Type_DigitalTrunkingVoice)
                            {
                                RepeaterDispatchCallHandler(callReceive, serviceEvent);
                            }
                            break;
                        }
                    default:
                        {
                            break;
                        }

                }
            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// 接收到消息处理
        /// </summary>
        /// <param name="serviceEvent"></param>
        private void ReceiveMessageHandler(ServiceEvent serviceEvent)
        {
            // Runs on the UI thread and records one incoming text in the matching conversation,
            // creating that conversation when none matches. Exceptions inside are swallowed.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                try
                {
                    //若通道并不是选择的通道，则释放返回（pc网口设置为0.0.0.0时，若台站有多网口设备，该回调会接受到多台站该信息，该操作为了防止多台站多次接收消息）
                    switch (serviceEvent._opcode)
                    {
                        case OptionCode.OpCode_SendMessageDetailsRequest:
                        case OptionCode.OpCode_SendMessageRequest:
                        case OptionCode.OpCode_ReceiveMessageDetails:
                        case OptionCode.OpCode_ReceiveMessage:
                            {
                                // The low 24 bits of the local IP are taken as a device id and
                                // compared with the id in the status label. For 0x0A000105 that is
                                // 0x000105, so "261" must equal the label text or the event is
                                // dropped, which keeps one station's message from being logged
                                // once per network card.
                                int pcIpNumber = (int)serviceEvent._localIP & 0XFFFFFF;
                                if (pcIpNumber.ToString() != labelConnectStatus.Content.ToString())
                                {
                                    return;
                                }

                                break;
                            }
                    }

                    // Events whose payload is not a TextMessageReceivedData are ignored.
                    TextMessageReceivedData messageRequest = serviceEvent._eventData as TextMessageReceivedData;
                    if (null == messageRequest)
                    {
                        return;
                    }

                    //若获取到的通道对象不存在，则释放返回
                    if (ReturnChannelByChannelId(serviceEvent._channelID) == null)
                    {
                        return;
                    }

                    //消息类型
                    MessageLogItemInfo messageLogItemInfo = new MessageLogItemInfo();
                    // The log uses the PC's receive time, not a time carried by the event.
                    messageLogItemInfo.DateTimeStr = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    // ChangeMessageType maps only three opcodes; any other opcode is logged as
                    // Unknown.
                    messageLogItemInfo.MessageType = ChangeMessageType(serviceEvent._opcode);
                    messageLogItemInfo.MessageStatus = MessageSendStatusEnum.NewMessage;
                    messageLogItemInfo.MessageContent = messageRequest._content.ToString();
                    messageLogItemInfo.ReceiverOrSender = IsReceiverOrSender.Receiver;
                    messageLogItemInfo.SlotId = (uint)ReturnChannelByChannelId(serviceEvent._channelID).slotId;
                    // Group messages are filed under the group id taken from the local IP,
                    // individual ones under the sender id from the remote IP; ids are turned into
                    // aliases when a contact matches, and the trailing ';' matches the
                    // contact-string format used by the message log.
                    if (serviceEvent._opcode == ADKCoreEngine_CLR.OptionCode.OpCode_GroupReceiveMessageDetails || serviceEvent._opcode == OptionCode.OpCode_GroupSendMessageDetailsRequest)
                    {
                        messageLogItemInfo.MessageContact = ReturnRadioAliasByRadioID(((int)serviceEvent._localIP & 0XFFFFFF).ToString()) + ";";//群发呼ID为localip
                    }
                    else
                    {
                        messageLogItemInfo.MessageContact = ReturnRadioAliasByRadioID(((int)serviceEvent._remoteIP & 0XFFFFFF).ToString()) + ";";//非群发呼ID为remoteip
                    }
                    // Matching is by contact set, so a reply from the same contact or group lands
                    // in the existing conversation.
                    MessageLogInfo messageLog = MatchMessageContacts(messageLogItemInfo.MessageContact);
                    if (messageLog == null)
                    {
                        messageLog = new MessageLogInfo();
                        messageLog.MessageLogItemInfoList = new ObservableCollection<MessageLogItemInfo>();
                        messageLog.MessageLogItemInfoList.Add(messageLogItemInfo);
                        _messageList.Add(messageLog);
                    }
                    else
                    {
                        messageLog.MessageLogItemInfoList.Add(messageLogItemInfo);//此联系人有聊天记录，则直接添加到聊天对列
                    }
                    // The conversation row shows the newest message and is marked NewMessage until
                    // it is selected in the log list.
                    messageLog.MessageContact = messageLogItemInfo.MessageContact;
                    messageLog.MessageContent = messageLogItemInfo.MessageContent;
                    messageLog.DateTimeStr = messageLogItemInfo.DateTimeStr;

                    messageLog.MessageStatus = MessageSendStatusEnum.NewMessage;
                    messageLog.SlotId = messageLogItemInfo.SlotId;
                    // Selects and scrolls to the new item in the talk list; this has a visible
                    // effect only when that conversation is the one shown.
                    ScrollToNewMessage(messageLogItemInfo);



                    // For group messages the item's own contact is switched to the sender's alias
                    // (with no ';'), after the conversation has already been keyed by the group.
                    if (serviceEvent._opcode == ADKCoreEngine_CLR.OptionCode.OpCode_GroupReceiveMessageDetails || serviceEvent._opcode == OptionCode.OpCode_GroupSendMessageDetailsRequest)
                    {
                        messageLogItemInfo.MessageContact = ReturnRadioAliasByRadioID(((int)serviceEvent._remoteIP & 0XFFFFFF).ToString());//群发呼ID为remoteip
                    }
                }
                catch (System.Exception)
                {


                }

            }));

        }

        /// <summary>
        /// 自动滚动到新到消息
        /// </summary>
        /// <param name="messageLogItemInfo"></param>
        private void ScrollToNewMessage(MessageLogItemInfo messageLogItemInfo)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                // Selects the item before scrolling so it is highlighted.
                ListBoxMessageTalk.SelectedItem = messageLogItemInfo;
                ListBoxMessageTalk.ScrollIntoView(messageLogItemInfo);

            }));

        }

        /// <summary>
        /// 改变消息类型
        /// </summary>
        /// <param name="opcode"></param>
        /// <returns></returns>
        private MessageTypeEnum ChangeMessageType(OptionCode opcode)
        {
            // Maps receive and group opcodes to a message type for display; the plain private send
            // opcode falls into Unknown.
            switch (opcode)
            {
                case OptionCode.OpCode_ReceiveMessageDetails://个呼消息接收
                    {
                        return MessageTypeEnum.Private_Message;
                    }
                case OptionCode.OpCode_GroupSendMessageDetailsRequest://广呼消息
                case OptionCode.OpCode_GroupReceiveMessageDetails://广呼消息接收
                    {
                        return MessageTypeEnum.Group_Message;
                    }

                default:
                    {
                        return MessageTypeEnum.Unknown;
                    }
            }
        }

        /// <summary>
        /// 接收到消息确认处理
        /// </summary>
        /// <param name="serviceEvent"></param>
        private void ReceiveMessageACK(ServiceEvent serviceEvent)
        {
            // Settles one acknowledgement on the UI thread. FailMessageCount starts at the number
            // of recipients and drops by one per success; a success removes the message at
            // SendMessageIndex and a failure moves the index past it. With recipients A, B, C: A
            // succeeds (count 2, list B C), B fails (index 1), C succeeds (list B, count 1); on
            // the next tick SendMessage finds index 1 beyond the list and marks the item Fail.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                try
                {
                    // Acknowledgements whose request id this window did not send are ignored.
                    if (_msgRequestIdMsgItemInfoDict.ContainsKey(serviceEvent._requestID))
                    {
                        MessageLogItemInfo messageLogItemInfo = _msgRequestIdMsgItemInfoDict[serviceEvent._requestID];
                        if (serviceEvent._eventData._result == 0)//成功
                        {
                            messageLogItemInfo.FailMessageCount -= 1;
                            if (messageLogItemInfo.MessageList.Count > 0)
                            {
                                // Removing at SendMessageIndex keeps the index on the next unsent
                                // message, because later messages shift down by one.
                                messageLogItemInfo.MessageList.RemoveAt(messageLogItemInfo.SendMessageIndex);
                                Console.WriteLine(messageLogItemInfo.DateTimeStr + "   " + messageLogItemInfo.MessageContent + "    已回复ACK");
                            }

                        }
                        else//失败
                        {
                            messageLogItemInfo.SendMessageIndex += 1;
                        }
                        // Only when no messages are left is the item settled: Success if every
                        // recipient acknowledged, otherwise Fail, and the matching dialog result
                        // is shown.
                        if (messageLogItemInfo.MessageList.Count == 0)
                        {
                            if (messageLogItemInfo.FailMessageCount == 0)
                            {
                                messageLogItemInfo.MessageStatus = MessageSendStatusEnum.Success;
                                _msgLogItem_msgLogInfoDict[messageLogItemInfo].MessageStatus = MessageSendStatusEnum.Success;
                                ShowControlResultWindow(true);

                            }
                            else
                            {
                                messageLogItemInfo.MessageStatus = MessageSendStatusEnum.Fail;
                                _msgLogItem_msgLogInfoDict[messageLogItemInfo].MessageStatus = MessageSendStatusEnum.Fail;
                                ShowControlResultWindow(false);

                            }

                            // Settled items leave both maps and the send queue, so later reports
                            // with this request id are ignored.
                            _msgRequestIdMsgItemInfoDict.Remove(serviceEvent._requestID);
                            _msgLogItem_msgLogInfoDict.Remove(messageLogItemInfo);
                            _timerMessageList.Remove(messageLogItemInfo);
                        }
                        ScrollToNewMessage(messageLogItemInfo);
                        //接收完消息，将通道状态设置为空闲
                        if (ReturnChannelByChannelId(serviceEvent._channelID) != null)
                        {
                            // Freeing the channel lets the next timer tick send the next queued
                            // message.
                            Channel channel = ReturnChannelByChannelId(serviceEvent._channelID);
                            channel.status = Status.Free;
                        }



                    }
                }
                catch (Exception)
                {

                }

            }));

        }



        /// <summary>
        /// 台站广播呼叫处理
        /// </summary>
        /// <param name="processType"></param>
        /// <param name="callType"></param>
        private void RadioDispatchCallHandler(ProcessType processType, CallType callType, ServiceEvent serviceEvent)
        {
            // Runs on the UI thread and maps a broadcast process stage to call state: release
            // sends PTT up, initialisation enters hang time with PTT enabled, transmit starts talk
            // timing, and link release ends the call.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    try
                    {
                        if (ReturnChannelByChannelId(serviceEvent._channelID) == null)
                        {
                            return;
                        }
                        Console.WriteLine("DateTime:  " + DateTime.Now.ToString() + "   " + serviceEvent._opcode + "    _processType: " + processType + "     slotId: " + ReturnChannelByChannelId(serviceEvent._channelID).slotId + "  _callType:  " + callType);
                        Channel channel = ReturnChannelByChannelId(serviceEvent._channelID);
                        switch (processType)
                        {
                            // The call is being released on the radio side, so the local PTT is
                            // released too.
                            case ProcessType.ProcessType_CallReleaseProcedure:
                                {
                                    PTTCallRelease(channel);
                                    break;
                                }
                            // Call set up: PTT is enabled and the channel enters HandTime, during
                            // which PTTClickHandle can call the same party back.
                            case ProcessType.ProcessType_CallInitialization:
                                {
                                    SetPTTButtonStyle(channel.slotId, true, "PTTButtonNormalStyle");
                                    channel.status = Status.HandTime;
                                    break;
                                }
                            case ProcessType.ProcessType_Transmit:
                                {
                                    switch (serviceEvent._opcode)
                                    {
                                        case OptionCode.OpCode_BroadcastTransmitStateChanged:
                                            {
                                                // Transmit reports from a repeater are skipped here;
                                                // repeater transmit timing comes from
                                                // RepeaterDispatchCallHandler.
                                                if (channel.channelType == ChannelChangedReport.ChannelType.ChannelType_Repeater) { return; }
                                                VOICE_TX_Handle(callType, serviceEvent);
                                                break;
                                            }
                                        case OptionCode.OpCode_BroadcastReceivedStateChanged:
                                            {
                                                VOICE_RX_Handle(callType, serviceEvent);
                                                break;
                                            }
                                    }
                                    break;
                                }
                            // A repeater ends the call on link release only for all calls and
                            // forced takeovers (see Repeater_CallEnd_Handle); other links always
                            // end it.
                            case ProcessType.ProcessType_LinkRelease:
                                {
                                    if (channel.channelType == ChannelChangedReport.ChannelType.ChannelType_Repeater)
                                    {
                                        Repeater_CallEnd_Handle(callType, channel);
                                    }
                                    else
                                    {
                                        CallEnd_Handle(channel);

                                    }

                                    break;
                                }
                        }

                    }
                    catch (Exception)
                    {


                    }

                }));
        }
        /// <summary>
        /// Ends the call only for all-call and forced-takeover types; other repeater calls end
        /// through the CallEnd status in RepeaterDispatchCallHandler.
        /// </summary>
        private void Repeater_CallEnd_Handle(CallType callType, Channel channel)
        {
            //台站类型为repeater只有全呼和强切时才调用此方法
            if (callType == CallType.CallType_AllCall || callType == CallType.CallType_ForceTakingBy)
            {
                CallEnd_Handle(channel);

            }
        }

        /// <summary>
        /// 台站中继呼叫、接收处理 
        /// </summary>
        /// <param name="call"></param>
        /// <param name="serviceEvent"></param>
        private void RepeaterDispatchCallHandler(BroadcaseRepeaterStateReport call, ServiceEvent serviceEvent)
        {

            // Runs on the UI thread and maps a repeater state report to call state: busy and
            // refused states enter hang time, receiving and sending states start RX or TX
            // handling, and CallEnd closes the call.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                try
                {

                    // Low 24 bits of each IP are used as device ids, in the same way as the
                    // message handlers.
                    int local = (int)serviceEvent._localIP & 0xffffff;                       //自己ip设备id    
                    int remote = (int)serviceEvent._remoteIP & 0xffffff;                     //对方ip设备id
                    string localStr = local.ToString();
                    string remoteStr = remote.ToString();
                    // Private calls are kept only when this dispatcher's device id is one of the
                    // two parties; group and all calls always pass.
                    if (call._callType == // 选呼
               CallType.CallType_Private&&
                        localStr != DispatcherDeviceId.ToString() &&
                        remoteStr != DispatcherDeviceId.ToString())
                    {
                        return;
                    }
                    if (ReturnChannelByChannelId(serviceEvent._channelID) == null)
                    {
                        return;
                    }
                    Console.WriteLine("DateTime:  " + DateTime.Now.ToString() + "   " + serviceEvent._opcode + "  B845   _status: " +
                        call._status + "     slotId: " + ReturnChannelByChannelId(serviceEvent._channelID).slotId + "  Type:  " + call._type);
                    Channel channel = ReturnChannelByChannelId(serviceEvent._channelID);

                    // Every rejection or busy state gives the same result: PTT is enabled again
                    // and the channel goes into hang time.
                    switch ((BroadcaseRepeaterStateReport.Status)call._status)
                    {
                        case // 本机联网中,
                            BroadcaseRepeaterStateReport.Status.Status_AIS:
                        case    // 频道已被其它设备占用
                            BroadcaseRepeaterStateReport.Status.Status_ChannelOccupied:
                        case    // 对方关机 
                            BroadcaseRepeaterStateReport.Status.Status_OffLine:
                        case //拒绝请求（包括超网段请求）
                            BroadcaseRepeaterStateReport.Status.Status_RefuseToCall:
                        case //  Vocoder正忙
                            BroadcaseRepeaterStateReport.Status.Status_VocoderIsBusy:

                            {
                                // PTT is enabled with the normal style so the user can try again
                                // or call back.
                                SetPTTButtonStyle(channel.slotId, true, "PTTButtonNormalStyle");//import 未按ptt时激活按钮 按下ptt后激活挂断
                                channel.status = Status.HandTime;
                                break;
                            }
                        case//接收语音中  完整中继
                            BroadcaseRepeaterStateReport.Status.Status_RadioReceiving:
                        case    //正在接收语音
                            BroadcaseRepeaterStateReport.Status.Status_ReceiveVoice:
                            {
                                // Both receiving states go to the same RX handling, which opens or
                                // reuses the call log entry.
                                VOICE_RX_Handle(call._callType, serviceEvent);
                                break;
                            }
                        case    //正在发送语音（完整中继）
                            BroadcaseRepeaterStateReport.Status.Status_RadioTransimitting:
                        case    // 正在发送语音
                            BroadcaseRepeaterStateReport.Status.Status_SendVoice:
                            {
                                // Both transmitting states go to the same TX handling.
                                VOICE_TX_Handle(call._callType, serviceEvent);
                                break;
                            }
                        case    //呼叫结束
                            BroadcaseRepeaterStateReport.Status.Status_CallEnd:
                            {

                                // A second CallEnd for a channel that is already Free is ignored,
                                // so talk time is not written twice.
                                if (channel.status != Status.Free)
                                {
                                    CallEnd_Handle(channel);
                                }
                                break;
                            }
                        // Connection requests need no UI change.
                        case    //请求中继
                            BroadcaseRepeaterStateReport.Status.Status_RequestingConnection:
                            {
                                break;
                            }
                        default:
                            {
                                break;
                            }
                    }


                }
                catch (Exception)
                {


                }

            }));
        }

        /// <summary>
        /// 呼叫结束统计处理
        /// </summary>
        /// <param name="channel"></param>
        private void CallEnd_Handle(Channel channel)
        {
            // Also resets the PTT style and writes the talk time into the open call log entry
            // before the timer stops.
            channel.status = Status.Free;//保证在位模式下通话中结束时，状态一定为空闲，若不处理，在位模式下按压两次ptt进行请求中继语音关闭，下一次语音打开失败，导致无语音
            SetPTTButtonStyle(channel.slotId, true, "PTTButtonNormalStyle");
            StopTalkTimeTimer(channel);
        }

        /// <summary>
        /// VOICE_RX_Handle处理
        /// </summary>
        /// <param name="callType"></param>
        /// <param name="serviceEvent"></param>
        private void VOICE_RX_Handle(CallType callType, ServiceEvent serviceEvent)
        {
            // Handles incoming voice: opens a call log entry (or reuses the open one), shows the
            // caller on the slot panel and starts talk timing when the channel was Free. Must run
            // on the UI thread.
            if (ReturnChannelByChannelId(serviceEvent._channelID) == null)
            {
                return;
            }
            int remoteNumber = (int)serviceEvent._remoteIP & 0XFFFFFF;//获取远程ip设备号
            int localNumber = (int)serviceEvent._localIP & 0XFFFFFF;//获取本地设备号
            Channel channel = ReturnChannelByChannelId(serviceEvent._channelID);
            // While receiving, the PTT button is disabled so the dispatcher cannot key over the
            // incoming voice.
            SetPTTButtonStyle(channel.slotId, false, "PTTButtonDisableStyle");//按钮失效
            string callMessage = "";
            switch (callType)
            {
                case CallType.CallType_Private:
                case CallType.CallType_Proioritymonitor:
                    {
                        callMessage = ReturnRadioAliasByRadioID(remoteNumber.ToString());
                        break;
                    }
                default:
                    {
                        // For group and other call types the display is the talker's alias with
                        // the remote alias in brackets; with local 100 aliased "Group1" and remote
                        // 205 not in the contacts it reads "Group1(205)".
                        callMessage = ReturnRadioAliasByRadioID(localNumber.ToString()) + "(" + ReturnRadioAliasByRadioID(remoteNumber.ToString()) + ")";
                        break;
                    }
            }
            string callAlias = callMessage;
            // The alias+slot key tells a new call from more voice on the call already open.
            if (!_dicRadioAliasCallLogInfo.ContainsKey(callAlias + channel.slotId))
            {
                // A new entry is opened only when the channel is Free or in hang time; other
                // states keep the previous currentContact.
                if (channel.status == Status.Free || channel.status == Status.HandTime )//若rx没有状态，或者TX结束 挂断后的时间也统计
                {
                    // Voice arriving during hang time closes the previous call's timing first and
                    // returns the channel to Free, so the timer below restarts for the new call.
                    if (channel.status == Status.HandTime )//那么统计
                    {
                        StopTalkTimeTimer(channel);
                        channel.status = Status.Free;
                    }
                    _callLogInfo = new CallLogInfo();
                    _callLogInfo.DateTimeStr = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    _callLogInfo.IsIncomeCall = true;
                    _callLogInfo.Call_Type = callType;
                    _callLogInfo.CallImageString = ReturnImageStringByCallSlotId(channel, true);
                    _callLogInfo.SlotId = channel.slotId;
                    // For private and priority-monitor calls the remote id is logged and selected
                    // in the contact list; other types log and select the local id.
                    if (callType == CallType.CallType_Private || callType == CallType.CallType_Proioritymonitor)//个呼及优先监听时记录RemoteID
                    {
                        _callLogInfo.RadioId = remoteNumber.ToString();
                        _callLogInfo.RadioAlias = ReturnRadioAliasByRadioID(remoteNumber.ToString());
                        _callLogInfo.ShowCallAlias = _callLogInfo.RadioAlias;
                        SelectedContactByRadioID(remoteNumber.ToString());
                    }
                    else
                    {
                        _callLogInfo.RadioId = localNumber.ToString();
                        _callLogInfo.RadioAlias = ReturnRadioAliasByRadioID(localNumber.ToString());
                        _callLogInfo.ShowCallAlias = callAlias;
                        SelectedContactByRadioID(localNumber.ToString());
                    }
                    _callLogInfoList.Add(_callLogInfo);
                    // Recording the key lets later voice frames from the same party reuse this
                    // entry instead of adding a new row.
                    _dicRadioAliasCallLogInfo.Add(callAlias + channel.slotId, _callLogInfo);
                    ScrollToNewCallLog(_callLogInfo);
                }

            }
            else
            {
                // Ongoing call: setting the status before the slot code below keeps the talk timer
                // from restarting.
                channel.status = Status.Call_Rx_Tx;

                _callLogInfo = _dicRadioAliasCallLogInfo[callAlias + channel.slotId];
            }

            // TX handling and StopTalkTimeTimer read currentContact to find this entry again.
            channel.currentContact = _callLogInfo;


            if (channel.slotId == 2)
            {
                CallRadioIdLabel2.Text = _callLogInfo.RadioId;
                CallRadioAliasLabel2.Text = _callLogInfo.RadioAlias;
                CallIn2.Visibility = Visibility.Visible;
                // The timer starts only for a fresh call, which is when the status is still Free
                // here.
                if (channel.status == Status.Free)
                {
                    _startSlotTwoTalkTime = DateTime.Now;
                    labelSlotTwoTalkTime.Content = "00:00";
                    _talkTimeSlotTwoTimer.Start();
                }
            }
            else
            {
                CallRadioIdLabel.Text = _callLogInfo.RadioId;
                CallRadioAliasLabel.Text = _callLogInfo.RadioAlias;
                CallIn1.Visibility = Visibility.Visible;
                if (channel.status == Status.Free)
                {
                    _startSlotOneTalkTime = DateTime.Now;
                    labelSlotOneTalkTime.Content = "00:00";
                    _talkTimeSlotOneTimer.Start();
                }

            }
            // Marks the slot as busy so the message timer and PTT logic treat it as in a call.
            channel.status = Status.Call_Rx_Tx;


        }

        /// <summary>
        /// VOICE_TX_Handle处理
        /// </summary>
        /// <param name="callType"></param>
        /// <param name="serviceEvent"></param>
        private void VOICE_TX_Handle(CallType callType, ServiceEvent serviceEvent)
        {
            // Handles outgoing voice: enables PTT as a hang-up button, resumes TX audio, logs an
            // outgoing call for currentContact if none is open, and starts talk timing on a Free
            // channel.
            if (ReturnChannelByChannelId(serviceEvent._channelID) == null)
            {
                return;
            }
            Channel channel = ReturnChannelByChannelId(serviceEvent._channelID);
            // During transmit the PTT button is enabled with the hang-up style, so the next click
            // releases the call.
            SetPTTButtonStyle(channel.slotId, true, "PTTButtonHungUpStyle");//激活使用
            // false resumes repeater transmit audio; PTTCallRelease passes true to pause it before
            // key-up.
            _adk.PausedRepeaterChannelTXVoice(channel.channelId,false);//发数据，发送
            // currentContact was set by PTTCallRequest or by an earlier RX call; its ShowCallAlias
            // plus slot is the log key.
            if (!_dicRadioAliasCallLogInfo.ContainsKey(channel.currentContact.ShowCallAlias + channel.slotId))
            {
                _callLogInfo = new CallLogInfo();
                _callLogInfo.DateTimeStr = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                _callLogInfo.RadioId = channel.currentContact.RadioId;
                _callLogInfo.RadioAlias = channel.currentContact.RadioAlias;
                _callLogInfo.ShowCallAlias = channel.currentContact.RadioAlias;
                _callLogInfo.Call_Type= channel.currentContact.Call_Type;
                _callLogInfo.IsIncomeCall = false;
                _callLogInfo.CallImageString = ReturnImageStringByCallSlotId(channel, false);
                _callLogInfo.SlotId = channel.slotId;
                _callLogInfoList.Add(_callLogInfo);
                _dicRadioAliasCallLogInfo.Add(channel.currentContact.ShowCallAlias + channel.slotId, _callLogInfo);
                ScrollToNewCallLog(_callLogInfo);
            }
            else
            {
                // Already open: the channel is marked in call before the slot code below, so the
                // timer is not restarted.
                channel.status = Status.Call_Rx_Tx;
                _callLogInfo = _dicRadioAliasCallLogInfo[channel.currentContact.ShowCallAlias + channel.slotId];

            }
            channel.currentContact = _callLogInfo;
            if (channel.slotId == 2)
            {
                CallRadioIdLabel2.Text = _callLogInfo.RadioId;
                CallRadioAliasLabel2.Text = _callLogInfo.RadioAlias;
                // A fresh outgoing call takes the reported call type and starts the slot timer.
                if (channel.status == Status.Free)
                {
                    _startSlotTwoTalkTime = DateTime.Now;
                    labelSlotTwoTalkTime.Content = "00:00";
                    _callLogInfo.Call_Type = callType;
                    _talkTimeSlotTwoTimer.Start();
                }
                // The incoming-call indicator is hidden because this side is now talking.
                CallIn2.Visibility = Visibility.Hidden;

            }
            else
            {
                CallRadioIdLabel.Text = _callLogInfo.RadioId;
                CallRadioAliasLabel.Text = _callLogInfo.RadioAlias;
                if (channel.status == Status.Free)
                {
                    _startSlotOneTalkTime = DateTime.Now;
                    labelSlotOneTalkTime.Content = "00:00";
                    _callLogInfo.Call_Type = callType;
                    _talkTimeSlotOneTimer.Start();
                }
                CallIn1.Visibility = Visibility.Hidden;

            }
            // Any path ends with the channel in call, so the message timer skips it.
            channel.status = Status.Call_Rx_Tx;

        }

        /// <summary>
        /// 根据时隙及呼入呼出返回通话记录图标
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="isIncomingCall"></param>
        /// <returns></returns>
        private string ReturnImageStringByCallSlotId(Channel channel, bool isIncomingCall)
        {
            // Picks the call log icon from direction and slot; any slot other than 1 gets the slot
            // 2 icon.
            if (isIncomingCall)
            {
                if (channel.slotId == 1)
                {
                    return "ImageSource/call/call_in1.png";
                }
                return "ImageSource/call/call_in2.png";
            }
            if (channel.slotId == 1)
            {
                return "ImageSource/call/callOut1.png";
            }
            return "ImageSource/call/callOut2.png";
        }

        /// <summary>
        /// 自动滚动到新的通话记录
        /// </summary>
        /// <param name="callLogInfo"></param>
        private void ScrollToNewCallLog(CallLogInfo callLogInfo)
        {
            // Marshalled so it can run from any thread; the list is not selected, only scrolled.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                ListBoxCallLog.ScrollIntoView(callLogInfo);
            }));
        }


        /// <summary>
        /// 根据通道id返回通道对象
        /// </summary>
        /// <param name="channelId"></param>
        /// <returns></returns>
        private Channel ReturnChannelByChannelId(uint channelId)
        {
            // Linear search by channel id; null when no live channel matches, which the event
            // handlers use to drop events for channels that are gone.
            if (_channelCollection.Count == 0) { return null; }
            for (int i = 0; i < _channelCollection.Count; i++)
            {
                Channel channel = _channelCollection[i];
                if (channel.channelId == channelId)
                {
                    return channel;
                }

            }
            return null;
        }


        /// <summary>
        /// 更改PTT按钮样式
        /// </summary>
        /// <param name="slotId"></param>
        /// <param name="isEnabled"></param>
        /// <param name="style"></param>
        private void SetPTTButtonStyle(int slotId, bool isEnabled, string style)
        {
            // Slot 2 drives the second PTT button and any other slot the first; the style name
            // must be a resource reachable from this window or FindResource throws.
            if (slotId == 2)
            {
                ButtonPTTSlotTwo.Style = (Style)this.FindResource(style);
                ButtonPTTSlotTwo.IsEnabled = isEnabled;
            }
            else
            {
                ButtonPTTSlotOne.Style = (Style)this.FindResource(style);
                ButtonPTTSlotOne.IsEnabled = isEnabled;
            }
        }

        /// <summary>
        /// 通话结束时，停止通话时间统计
        /// </summary>
        /// <param name="channel"></param>
        private void StopTalkTimeTimer(Channel channel)
        {
            // Writes the running talk time into the open call log entry, closes that entry, and
            // stops the slot timer.
            try {
                // Without a current contact or alias there is no key to look up, and the timer is
                // left running.
                if (channel.currentContact == null || channel.currentContact.ShowCallAlias == null)
                {
                    return;
                }
                // The entry is closed only when it is still in the call log list; an entry deleted
                // by the user keeps its key.
                if (_dicRadioAliasCallLogInfo.ContainsKey(channel.currentContact.ShowCallAlias + channel.slotId))
                {
                    CallLogInfo callLogInfo = _dicRadioAliasCallLogInfo[channel.currentContact.ShowCallAlias + channel.slotId];
                    if (_callLogInfoList.Contains(callLogInfo))
                    {
                        // The label text is the last value written by the timer tick, in "mm:ss"
                        // form.
                        if (channel.slotId == 2)
                        {
                            callLogInfo.TalkTime = labelSlotTwoTalkTime.Content.ToString();
                        }
                        else
                        {
                            callLogInfo.TalkTime = labelSlotOneTalkTime.Content.ToString();
                        }
                        // Removing the key makes the next call with this party open a new log
                        // entry.
                        _dicRadioAliasCallLogInfo.Remove(channel.currentContact.ShowCallAlias + channel.slotId);
                    }
                }
                if (channel.slotId == 2)
                {
                    _talkTimeSlotTwoTimer.Stop();
                }
                else
                {
                    _talkTimeSlotOneTimer.Stop();
                }
            }
            catch (Exception er)
            {
                Console.WriteLine(er + "    StopTalkTimeTimer");
            }

        }

        /// <summary>
        /// 根据contact选中对应的呼叫记录
        /// </summary>
        /// <param name="radioId"></param>
        private void SelectedContactByRadioID(string radioId)
        {
            // Selects the first contact with the given radio id; with no match the selection is
            // left as it was.
            foreach (ContactInfo contactInfo in ContactInfoList)
            {
                if (contactInfo.RadioId == radioId)
                {
                    ListBoxContactInfo.SelectedItem = contactInfo;
                    return;
                }
            }
        }

        /// <summary>
        /// 根据radio ID 返回Radio Alias
        /// </summary>
        /// <param name="radioId"></param>
        /// <returns></returns>
        private string ReturnRadioAliasByRadioID(string radioId)
        {
            // Returns the alias of the first contact with this id, or the id itself when none
            // matches, so callers always get something to show.
            foreach (ContactInfo contactInfo in ContactInfoList)
            {
                if (contactInfo.RadioId == radioId)
                {
                    return contactInfo.RadioAlias;
                }
            }
            return radioId;
        }
        #endregion

        #region 联系人配置操作
        /// <summary>
        /// 添加联系人窗口调用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnAddRadioInfo_Click(object sender, RoutedEventArgs e)
        {
            // A null CurrentContactInfo before opening ConfigRadioInfoWindow puts the dialog in
            // add mode.
            try
            {
                ConfigRadioInfoWindow.CurrentContactInfo = null;
                ConfigRadioInfoWindow configRadioInfoWindow = new ConfigRadioInfoWindow();
                configRadioInfoWindow.Owner = this;
                configRadioInfoWindow.ShowInTaskbar = false;
                configRadioInfoWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                UtilTools.WriteErrorLog(this.Name + ".BtnAddRadioInfo_Click(object sender, RoutedEventArgs e)  " + ex);
            }
        }

        /// <summary>
        /// 修改联系人配置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        bool isConfigRadioInfoWindowClose = true;
        private void BtnModifyRadioInfo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The flag stops a second dialog opening while one is up; it is cleared after
                // ShowDialog returns, but stays false if ShowDialog throws.
                if (ListBoxContactInfo.SelectedItem != null && isConfigRadioInfoWindowClose)
                {
                    isConfigRadioInfoWindowClose = false;
                    ContactInfo contactInfo = ListBoxContactInfo.SelectedItem as ContactInfo;
                    ConfigRadioInfoWindow.CurrentContactInfo = contactInfo;
                    ConfigRadioInfoWindow configRadioInfoWindow = new ConfigRadioInfoWindow();
                    configRadioInfoWindow.Owner = this;
                    configRadioInfoWindow.ShowInTaskbar = false;
                    configRadioInfoWindow.ShowDialog();
                    isConfigRadioInfoWindowClose = true;
                }




            }
            catch (Exception ex)
            {
                UtilTools.WriteErrorLog(this.Name + ".BtnModifyRadioInfo_Click(object sender, RoutedEventArgs e)  " + ex);
            }

        }

        /// <summary>
        /// 删除联系人
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnDelectRadio_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With nothing selected contactInfo is null and the exception is only logged.
                ContactInfo contactInfo = ListBoxContactInfo.SelectedItem as ContactInfo;
                // Keeps the favourites count right when a favourite is deleted.
                if (contactInfo.IsStored)
                {
                    CommonsCount--;
                }
                // Deletes from the XML file first, then from the in-memory list shown in the UI.
                XmlControl.DeleteContactInfo(UtilTools.ContactInfoXmlPath, contactInfo);
                if (ContactInfoList.Contains(contactInfo))
                {
                    ContactInfoList.Remove(contactInfo);
                }
                UpdateListCount();
            }
            catch (Exception ex)
            {
                UtilTools.WriteErrorLog(this.Name + ".BtnDelectRadio_Click()    " + ex);
            }
        }

        /// <summary>
        /// ptt按压和释放信息发送
        /// </summary>
        /// <param name="buttons"></param>
        /// <param name="operation"></param>
        private void PTTOperation(Buttons buttons, ButtonOperation operation, uint channelId)
        {
            // Sends a key press or release for the given button to the radio over RCP; the request
            // id returned by SendCommand is not checked.
            ButtonKeyboardOperationRequest buttonKeyboardOperationRequest = new ButtonKeyboardOperationRequest();
            buttonKeyboardOperationRequest._button = buttons;
            buttonKeyboardOperationRequest._operation = operation;
            _adk.GetService(ServiceType.ServiceTypeRadioControlProtocol).SendCommand(buttonKeyboardOperationRequest, OptionCode.OpCode_ButtonKeyboardOperationRequest, channelId);
        }
        #endregion

        /// <summary>
        /// 根据textbox筛选联系人列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Filters the contact list by substring match on radio id or alias; on the favourites
            // tab, contacts not marked IsStored are hidden as well.
            try
            {
                string searchText = SearchTextBox.Text;
                // The filter captures the search text when it is built, so it is rebuilt on each
                // text change.
                if (!isContactSelected)
                {
                    ListBoxContactInfo.Items.Filter = S =>
                    {
                        ContactInfo contactInfo = (ContactInfo)S;
                        if (!contactInfo.IsStored)
                        {
                            return false;
                        }
                        // IndexOf with an empty search text returns 0, so clearing the box shows
                        // every contact again.
                        int idIndex = contactInfo.RadioId.IndexOf(searchText, 0);
                        int nameIndex = contactInfo.RadioAlias.IndexOf(searchText, 0);
                        if (nameIndex > -1 || idIndex > -1)
                        {
                            return true;
                        }
                        return false;
                    };
                }
                else
                {
                    ListBoxContactInfo.Items.Filter = S =>
                    {
                        ContactInfo contactInfo = (ContactInfo)S;
                        int idIndex = contactInfo.RadioId.IndexOf(searchText, 0);
                        int nameIndex = contactInfo.RadioAlias.IndexOf(searchText, 0);
                        if (nameIndex > -1 || idIndex > -1)
                        {
                            return true;
                        }
                        return false;
                    };
                }

            }
            catch (Exception ex)
            {
                UtilTools.WriteErrorLog(this.Name + ".SearchTextBox_TextChanged()    " + ex);
            }
        }

        /// <summary>
        /// 打开配置窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImageConfig_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // Opens the configuration dialog modally, owned by this window so it stays on top.
            ConfigWindow configWindow = new ConfigWindow();
            configWindow.Owner = this;
            configWindow.ShowInTaskbar = false;
            configWindow.ShowDialog();
        }

        /// <summary>
        /// 帮助按钮打开帮助文档
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImageHelp_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the PDF user manual from the setup folder through the shell's default
                // handler; a missing file or viewer is only logged.
                Process.Start(UtilTools.SetupPath + "Calviria IP Dispatch Software User Manual.pdf");
            }
            catch (Exception ex)
            {
                UtilTools.WriteErrorLog(this.Name + ".ImageHelp_MouseLeftButtonDown(object sender, RoutedEventArgs e)  " + ex);
            }
        }

        /// <summary>
        /// 是否是星形按钮事件响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IsStoredImage_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            try
            {
                // The star image's DataContext is the ContactInfo row it belongs to.
                Image image = sender as Image;
                ContactInfo contactInfo = image.DataContext as ContactInfo;
                // Toggles the favourite flag, adjusts the count and saves the change to the
                // contact XML under this radio id.
                contactInfo.IsStored = !contactInfo.IsStored;
                if (contactInfo.IsStored)
                {
                    CommonsCount++;
                }
                else
                {
                    CommonsCount--;
                }
                CommonsCountLabel.Content = CommonsCount.ToString();
                XmlControl.ModifyRadioInfoIsStored(UtilTools.ContactInfoXmlPath, contactInfo.RadioId, contactInfo);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Switches between filling the work area and the default 1024×700 size centred in it,
        /// falling back to the work area size when the screen is smaller, then publishes the new
        /// bounds.
        /// </summary>
        private void ImageMaxWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_isSetToMaxSize)
            {
                _isSetToMaxSize = false;
                this.Width = rc.Width;
                this.Height = rc.Height;
                this.Left = 0;
                this.Top = 0;
            }
            else
            {
                _isSetToMaxSize = true;
                // Same centring as AdaptWindow: for a work area 1040 high, Top becomes 170.
                if (rc.Height > 700)
                {
                    this.Height = 700;
                    this.Top = (rc.Height - 700) / 2;
                }
                else
                {
                    this.Height = rc.Height;
                    this.Top = 0;
                }
                if (rc.Width > 1024)
                {
                    this.Width = 1024;
                    this.Left = (rc.Width - 1024) / 2;
                }
                else
                {
                    this.Width = rc.Width;
                    this.Left = 0;
                }
            }
            // Published for other windows that position themselves against this one.
            MainWindowWidth = this.Width;
            MainWindowHeight = this.Height;
            MainWindowLeft = this.Left;
            MainWindowTop = this.Top;
        }
        private void CloseWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                UtilTools.WriteErrorLog(this.Name + ".CloseWindow_MouseLeftButtonDown()    " + ex);
            }

        }

        private void ImageMinWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }



        /// <summary>
        /// 标题栏鼠标移动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Double-click on the title bar toggles maximise; a single press drags the
                // borderless window.
                if (e.ClickCount == 2)
                {
                    ImageMaxWindow_MouseLeftButtonDown(null, null);
                }
                else
                {
                    DragMove();
                }
                // Position is saved after a drag, since DragMove returns only when the mouse
                // button is released.
                MainWindowLeft = this.Left;
                MainWindowTop = this.Top;
            }
            catch (Exception)
            {


            }

        }

        /// <summary>
        /// 打开ota版本窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImageVersion_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            VersionWindow versionWindow = new VersionWindow();
            versionWindow.Owner = this;
            versionWindow.ShowInTaskbar = false;
            versionWindow.ShowDialog();
        }

        /// <summary>
        /// 联系人列表视图响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContactImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Switches to the full contact list: swaps tab images and label colours, then removes
            // the filter.
            if (!isContactSelected)
            {
                isContactSelected = true;
                ContactImage.Source = new BitmapImage(new Uri("ImageSource\\tree\\filter_l_s.png", UriKind.RelativeOrAbsolute));//左边选中图标
                CommonsImage.Source = new BitmapImage(new Uri("ImageSource\\tree\\filter_r_n.png", UriKind.RelativeOrAbsolute));//右边未选中图标
                ContactNameLabel.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 255));
                ContactCountLabel.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 255));
                CommonsNameLabel.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(153, 153, 153));
                CommonsCountLabel.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(153, 153, 153));
            }
            // With no contacts the earlier filter is left in place.
            if (ContactInfoList.Count == 0) { return; }
            ListBoxContactInfo.Items.Filter = S =>
            {
                return true;
            };
        }

        /// <summary>
        /// 收藏列表视图响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommonsImageImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            // Switches to the favourites tab and filters the list to contacts with IsStored set.
            if (isContactSelected)
            {
                isContactSelected = false;
                ContactImage.Source = new BitmapImage(new Uri("ImageSource\\tree\\filter_l_n.png", UriKind.RelativeOrAbsolute));
                CommonsImage.Source = new BitmapImage(new Uri("ImageSource\\tree\\filter_r_s.png", UriKind.RelativeOrAbsolute));
                ContactNameLabel.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(153, 153, 153));
                ContactCountLabel.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(153, 153, 153));
                CommonsNameLabel.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 255));
                CommonsCountLabel.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 255));
            }
            if (ContactInfoList.Count == 0) { return; }
            ListBoxContactInfo.Items.Filter = obj =>
            {
                ContactInfo contactInfo = (ContactInfo)obj;
                if (contactInfo.IsStored)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            };
        }

        /// <summary>
        /// Hover images apply only to the inactive tab, so the active tab keeps its selected image.
        /// </summary>
        private void CommonsImage_MouseEnter(object sender, MouseEventArgs e)
        {
            if (isContactSelected)
            {
                CommonsImage.Source = new BitmapImage(new Uri("ImageSource\\tree\\filter_r_h.png", UriKind.RelativeOrAbsolute));
            }
        }

        private void ContactImage_MouseEnter(object sender, MouseEventArgs e)
        {
            if (!isContactSelected)
            {
                ContactImage.Source = new BitmapImage(new Uri("ImageSource\\tree\\filter_l_h.png", UriKind.RelativeOrAbsolute));
            }
        }

        private void CommonsImage_MouseLeave(object sender, MouseEventArgs e)
        {
            if (isContactSelected)
            {
                CommonsImage.Source = new BitmapImage(new Uri("ImageSource\\tree\\filter_r_n.png", UriKind.RelativeOrAbsolute));
            }
        }

        private void ContactImage_MouseLeave(object sender, MouseEventArgs e)
        {
            if (!isContactSelected)
            {
                ContactImage.Source = new BitmapImage(new Uri("ImageSource\\tree\\filter_l_n.png", UriKind.RelativeOrAbsolute));
            }
        }
        #region PTT按键事件类

        /// <summary>
        /// Decides what a PTT click means for a channel: call back the last party during hang time,
        /// start a new call when Free, or release the call otherwise.
        /// </summary>
        private void PTTClickHandle(Channel channel)
        {
            try
            {
                if (channel == null)
                {

                    return;
                }
                // Call-back case: in hang time with the selected contact's alias equal to the last
                // party's alias.
                if (channel.status == Status.HandTime && _selectedContact != null && channel.currentContact.RadioAlias == _selectedContact.RadioAlias)
                {
                    Console.WriteLine(DateTime.Now.ToString() + "    回呼对方");
                    // On a repeater a new call request is sent for the same party and the status
                    // goes to Free; other links simply key PTT again.
                    if (channel.channelType == ChannelChangedReport.ChannelType.ChannelType_Repeater)
                    {
                        channel.status = Status.Free;
                        CallRequest releaseRequest = new CallRequest();
                        releaseRequest._callType = channel.currentContact.Call_Type;
                        // uint.Parse throws on a non-numeric radio id, and the outer catch
                        // swallows it.
                        releaseRequest._targetID = uint.Parse(channel.currentContact.RadioId);
                        _adk.GetService(ServiceType.ServiceTypeRadioControlProtocol).SendCommand(releaseRequest, OptionCode.OpCode_CallRequest, channel.channelId);
                    }
                    else
                    {
                        PTTCallPress(channel.channelId);
                    }

                }
                else
                {
                    // With no live channels the click only shows the disconnected message.
                    if (_channelCollection.Count == 0)
                    {
                        ShowMessageBox(UtilTools.DISCONNECTION);
                        return;
                    }
                    // Pressing PTT during hang time for another party first closes the previous
                    // call's log entry, then continues as Free.
                    if (channel.status == Status.HandTime)
                    {
                        StopTalkTimeTimer(channel);
                        channel.status = Status.Free;
                    }
                    // Free starts a call to the selected contact; any other status is taken as a
                    // live call and releases it.
                    if (channel.status == Status.Free)
                    {
                        PTTCallRequest(channel);
                    }
                    else
                    {
                        PTTCallRelease(channel);
                    }
                }


            }
            catch (Exception)
            {

            }
        }



        /// <summary>
        /// ptt按下申请中继
        /// </summary>
        /// <param name="channel"></param>
        private void PTTCallRequest(Channel channel)
        {

            // Makes the selected contact the channel's current contact, so the TX handler logs the
            // call under its alias, and sends a call request; PTT is pressed later when the
            // transmit result arrives in EventHandler_RCP.
            if (_selectedContact != null)
            {
                channel.currentContact = _selectedContact;
                channel.currentContact.ShowCallAlias = _selectedContact.RadioAlias;
                CallRequest callRequest = new CallRequest();
                callRequest._callType = _selectedContact.Call_Type;
                // Throws on a non-numeric radio id, which the caller's catch swallows.
                callRequest._targetID = uint.Parse(_selectedContact.RadioId);
                _adk.GetService(ServiceType.ServiceTypeRadioControlProtocol).SendCommand(callRequest, OptionCode.OpCode_CallRequest, channel.channelId);

            }
            else
            {
                ShowMessageBox("Please select the contact!");
            }

        }

        /// <summary>
        /// 释放中，
        /// </summary>
        /// <param name="channel"></param>
        private void PTTCallRelease(Channel channel)
        {
            _adk.PausedRepeaterChannelTXVoice(channel.channelId,true);//timer中不能调用此函数，必须另开线程调用，否则压ptt后释放呼叫，此函数不会执行
            // 20 ms between pausing transmit audio and sending key-up.
            System.Threading.Thread.Sleep(TimeSpan.FromMilliseconds(20));
            // UART links use the external PTT button; USB and repeater links use the front-side
            // PTT.
            if (_connectionType == ConnectionType.UART_TO_IP)
            {
                PTTOperation(Buttons.Button_ExternalPTT_1, ButtonOperation.ButtonOperation_Up, channel.channelId);

            }
            else
            {
                PTTOperation(Buttons.Button_FrontSidePTT, ButtonOperation.ButtonOperation_Up, channel.channelId);
            }
        }

        /// <summary>
        /// 按住ptt请求发射
        /// </summary>
        /// <param name="channelId"></param>
        private void PTTCallPress(uint channelId)
        {
            // Key-down counterpart of PTTCallRelease, with the same button choice by connection
            // type.
            if (_connectionType == ConnectionType.UART_TO_IP)
            {
                PTTOperation(Buttons.Button_ExternalPTT_1, ButtonOperation.ButtonOperation_Down, channelId);

            }
            else
            {
                PTTOperation(Buttons.Button_FrontSidePTT, ButtonOperation.ButtonOperation_Down, channelId);
            }

        }
        #endregion



        #region 配置UART TO IP功能
        /// <summary>
        /// Asks the radio to use PCMU for RTP voice on this channel; the returned request id is
        /// only printed.
        /// </summary>
        private void ConfigPCMU(uint channelId)
        {

            ConfigRTPTypeRequest request = new ConfigRTPTypeRequest();
            //传入的参数为vocoder的类型
            request._configtype = ConfigRTPTypeEnum.RTPCONFIG_PCMU;

            int value = _adk.GetService(ServiceType.ServiceTypeRadioControlProtocol).SendCommand(request, OptionCode.OpCode_ConfigRTPTypeRequest, channelId);
            Console.WriteLine(DateTime.Now.ToString() + "    ConfigPCMU:  " + value);
        }

        /// <summary>
        /// Sends one voice routing switch request. Indices 0–2 pick routes 1–3 with Direction_EX,
        /// 3–4 pick routes 1–2 inbound, 5–6 routes 1–2 outbound, 7 route 3 with Direction_EX, and
        /// any other index keeps the default Direction_EX route 1.
        /// </summary>
        private bool InitUartToIPChannel(int selectsourceindex, uint channelId)
        {
            DigitalVoiceRoutingSwitchRequest request = new DigitalVoiceRoutingSwitchRequest();
            //默认是数字模拟转发通道配置
            request._direction = PCM_Direction.Direction_EX;
            request._route = OB_ROUTE.OB_ROUTE_1;
            int result;//初始化设置对应的结果返回
            switch (selectsourceindex)
            {
                //UART的RX_TX_IP的设置
                case 0:
                    request._route = OB_ROUTE.OB_ROUTE_1;
                    break;
                case 1:
                    request._route = OB_ROUTE.OB_ROUTE_2;
                    break;
                case 2:
                    request._route = OB_ROUTE.OB_ROUTE_3;
                    break;
                //UART的IP_RX方向设置
                case 3:
                    request._direction = PCM_Direction.Direction_IN;
                    request._route = OB_ROUTE.OB_ROUTE_1;
                    break;
                case 4:
                    request._direction = PCM_Direction.Direction_IN;
                    request._route = OB_ROUTE.OB_ROUTE_2;
                    break;
                //UART的IP_TX方向设置
                case 5:
                    request._direction = PCM_Direction.Direction_OUT;
                    request._route = OB_ROUTE.OB_ROUTE_1;
                    break;
                case 6:
                    request._direction = PCM_Direction.Direction_OUT;
                    request._route = OB_ROUTE.OB_ROUTE_2;
                    break;
                case 7:
                    request._direction = PCM_Direction.Direction_EX;
                    request._route = OB_ROUTE.OB_ROUTE_3;
                    break;
                default:
                    break;
            }
            result = _adk.GetService(ServiceType.ServiceTypeRadioControlProtocol).SendCommand(request, OptionCode.OpCode_DigitalVoiceRoutingSwitchRequest, channelId);
            Console.WriteLine(DateTime.Now.ToString() + "    InitUartToIPChannel() requestID:  " + result);

            // SendCommand returns -1 when the request cannot be sent; any other value is a request
            // id and counts as success here.
            if (result == -1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Starts or stops audio on a channel: starting passes 0 for both parameters, stopping
        /// passes -1, which the uint cast turns into 4294967295.
        /// </summary>
        private void PlaySound(bool isStart, PlayChannelSoundType type, Channel selectedChannel)
        {

            selectedChannel.isPlaySound = isStart;
            int soundParam = isStart ? 0 : -1;
            _adk.GetSoundController().PlayChannelSound(selectedChannel.channelId, (uint)soundParam, (uint)soundParam, (int)type);
            Console.WriteLine(DateTime.Now.ToString() + "    PlaySound(bool isStart):  " + isStart + "  " + type);
        }
        #endregion

        #region 通讯、消息记录窗口操作
        /// <summary>
        /// 联系人列表选中项改变响应事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListBoxContactInfo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection (null) changes nothing, so the last PTT target stays.
            if (ListBoxContactInfo.SelectedItem == null) { return; }
            // Deselects the call log so only one list supplies the PTT target.
            ListBoxCallLog.SelectedIndex = -1;

            ContactInfo contactInfo = ListBoxContactInfo.SelectedItem as ContactInfo;
            _selectedContact = contactInfo;
            // Set when ListBoxMessageLog_SelectionChanged is itself choosing contacts; the flag is
            // cleared and the handler stops so it does not pick a conversation back.
            if (MessageLog_Selection == MessageLog_SelectionChanged.True)//这个是MessageLog changed触发触发的，这里屏蔽，因为这个ContactList选项先改变后，消息记录列表才改变
            {
                MessageLog_Selection = MessageLog_SelectionChanged.None;
                return;
            }
            // Tells the message-log handler that this handler caused its change, so it does not
            // reselect contacts.
            ContactInfo_Selection = ContactInfo_SelectionChanged.True;//标志位，证明是本方法触发的MessageLog的changed事件
            MessageContactsTextBox.Text = "";
            // Builds the recipient string as alias + ';' per selected contact, the same format
            // conversations are keyed on; "Base;Car7;" for two contacts.
            foreach (ContactInfo info in ListBoxContactInfo.SelectedItems)
            {
                MessageContactsTextBox.Text = MessageContactsTextBox.Text + info.RadioAlias + ";";
            }

            // If a conversation with the same set of contacts exists, it is selected and its
            // messages shown.
            MessageLogInfo messageLogInfo = MatchMessageContacts(MessageContactsTextBox.Text);
            if (messageLogInfo != null)//选中项存在历史消息记录的联系人，则自动选中消息记录
            {
                ListBoxMessageLog.SelectedItem = messageLogInfo;
            }
            else
            {
                // No matching conversation: the guard is cleared because no message-log change
                // will consume it, and the talk list is emptied.
                ContactInfo_Selection = ContactInfo_SelectionChanged.None;
                ListBoxMessageLog.SelectedIndex = -1;
                ListBoxMessageTalk.ItemsSource = null;
            }
        }

        /// <summary>
        /// 通讯记录选中项改变响应事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListBoxCallLog_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selecting a call log row deselects contacts and makes that entry the PTT target.
            if (ListBoxCallLog.SelectedItem == null) { return; }
            ListBoxContactInfo.SelectedIndex = -1;
            CallLogInfo callLogInfo = ListBoxCallLog.SelectedItem as CallLogInfo;
            _selectedContact = callLogInfo;
        }

        /// <summary>
        /// 删除通讯记录列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DelectCallListButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (ListBoxCallLog.SelectedItem == null)
                {
                    return;
                }
                // Items are copied first because removing them from the bound list changes
                // SelectedItems while it is being enumerated.
                List<CallLogInfo> removeCallLogInfoList = new List<CallLogInfo>();
                foreach (CallLogInfo callLogInfo in ListBoxCallLog.SelectedItems)
                {
                    removeCallLogInfoList.Add(callLogInfo);
                }
                foreach (CallLogInfo callLogInfo in removeCallLogInfoList)
                {
                    if (_callLogInfoList.Contains(callLogInfo))
                    {
                        // Drops any open call key for the entry so a later call with that party
                        // creates a new row.
                        _dicRadioAliasCallLogInfo.Remove(callLogInfo.ShowCallAlias + callLogInfo.SlotId);
                        // Entries before exportCallLog were already exported; with 5 exported and
                        // row 2 deleted, the count drops to 4 so the next export still starts at
                        // the first unexported row.
                        if (_callLogInfoList.IndexOf(callLogInfo) < exportCallLog)//删除已导出的记录，已导出数随之减少
                        {
                            exportCallLog--;
                        }

                        _callLogInfoList.Remove(callLogInfo);
                    }
                }



            }

            catch (Exception ex) { Console.WriteLine(ex); }
        }
        /// <summary>
        /// 删除消息记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DelectMessageLogButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Removes the selected conversations, then moves the selection to a neighbouring
                // conversation or empties the talk list when none are left.
                if (ListBoxMessageLog.SelectedItem == null)
                {
                    return;
                }
                // Copied first for the same reason as in the call log delete.
                List<MessageLogInfo> removeMessageLogInfoList = new List<MessageLogInfo>();
                foreach (MessageLogInfo messageLogInfo in ListBoxMessageLog.SelectedItems)
                {
                    removeMessageLogInfoList.Add(messageLogInfo);
                }
                foreach (MessageLogInfo messageLogInfo in removeMessageLogInfoList)
                {
                    if (_messageList.Contains(messageLogInfo))
                    {
                        _messageList.Remove(messageLogInfo);
                    }
                }



                if (_messageList.Count > 0)
                {
                    // After removal the list usually has no selection, so the first conversation
                    // is chosen; a remaining selection moves up one row.
                    if (ListBoxMessageLog.SelectedIndex == -1)
                    {
                        ListBoxMessageLog.SelectedIndex = 0;
                    }
                    if (ListBoxMessageLog.SelectedIndex > 0)
                    {
                        ListBoxMessageLog.SelectedIndex = ListBoxMessageLog.SelectedIndex - 1;
                    }

                }
                else
                {
                    ListBoxMessageTalk.ItemsSource = null;
                }

            }

            catch (Exception ex) { Console.WriteLine(ex); }



        }


        /// <summary>
        /// 定时发送信息定时器处理代码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _MessageTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Runs every 2 seconds on the UI thread. It first marks timed items that are due, then
            // returns if the message slot is busy, and otherwise sends at most one due item, so
            // messages go out one per tick.
            try
            {
                if (_timerMessageList.Count == 0)
                {
                    return;
                }

                // Marks items due when their send time is 0 to 5 seconds ahead: a message for
                // 12:00:00 seen at 11:59:57 is 3 s away and is marked. Immediate messages are
                // already marked by AddMessage.
                for (int i = 0; i < _timerMessageList.Count; i++)//距离发送时间5s内时，标记为立即发送
                {
                    MessageLogItemInfo messageLogItemInfo = _timerMessageList[i];
                    if (!messageLogItemInfo.IsSendNow)
                    {
                        TimeSpan s = messageLogItemInfo.Date_Time - DateTime.Now;
                        if (s.TotalSeconds >= 0 && s.TotalSeconds <= 5)
                        {
                            messageLogItemInfo.IsSendNow = true;
                        }
                    }
                }

                // Nothing is sent while the chosen slot is sending a message, waiting for an
                // acknowledgement, or not Free, for example during a call or hang time.
                if ((_messageSlotId == 1 && _channelSlotOne.status == Status.Messaging)
                || (_messageSlotId == 2 && _channelSlotTwo.status == Status.Messaging))//时隙通道正在发消息的时候，不处理
                {
                    return;
                }
                if ((_messageSlotId == 1 && _channelSlotOne.status != Status.Free)
                    || (_messageSlotId == 2 && _channelSlotTwo.status != Status.Free))//时隙通道正在发消息的时候，不处理
                {
                    return;
                }


                // Sends for the first due item only; the break below stops after it whatever the
                // outcome.
                for (int i = 0; i < _timerMessageList.Count; i++)//发送时间到了，开始发送消息
                {
                    MessageLogItemInfo messageLogItemInfo = _timerMessageList[i];
                    if (messageLogItemInfo.IsSendNow)
                    {

                        // With no live channel the due item is marked Fail and dropped from the
                        // queue.
                        if (_channelCollection.Count == 0)
                        {
                            messageLogItemInfo.MessageStatus = MessageSendStatusEnum.Fail;
                            _timerMessageList.Remove(messageLogItemInfo);
                            break;
                        }



                        // Marks the item's slot as Messaging before sending; ReceiveMessageACK or
                        // a send failure sets it back to Free.
                        if (messageLogItemInfo.MessageList.Count > 0)
                        {
                            if (messageLogItemInfo.SlotId == 1)
                            {
                                _channelSlotOne.status = Status.Messaging;
                            }
                            else
                            {
                                _channelSlotTwo.status = Status.Messaging;
                            }
                            SendMessage(messageLogItemInfo);
                        }
                        break;
                    }

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }



        }

        /// <summary>
        /// 发送消息
        /// 发送时间>当前时间时启动定时器检测发送时间到了才开始
        /// 发送消息之后，判断定时的时间是否到，再消除定时发送的消息，，如果不是定时的消息则上方的消息不变，如果是定时的消息则上方的消息消除
        /// </summary>
        private void SendMessage(MessageLogItemInfo messageLogItemInfo)
        {
            // Sends the message at SendMessageIndex of the item over the framework service and
            // records its request id for ReceiveMessageACK. When the index has run past the list,
            // every remaining message has failed and the item is settled as Fail.
            try
            {
                Message message = null;
                // SendMessageIndex skips messages that already failed; successful ones are removed
                // from the list, so the index only grows on failure.
                if (messageLogItemInfo.MessageList.Count > messageLogItemInfo.SendMessageIndex)
                {
                    message = messageLogItemInfo.MessageList[messageLogItemInfo.SendMessageIndex];
                }
                else
                {
                    // No message left to try: the item and its conversation are marked Fail, the
                    // item leaves the queue, the failure dialog is shown and the slot is freed.
                    messageLogItemInfo.MessageStatus = MessageSendStatusEnum.Fail;
                    _msgLogItem_msgLogInfoDict[messageLogItemInfo].MessageStatus = MessageSendStatusEnum.Fail;
                    _timerMessageList.Remove(messageLogItemInfo);
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        ShowControlResultWindow(false);

                    }));
                    if (messageLogItemInfo.SlotId == 2)
                    {
                        _channelSlotTwo.status = Status.Free;
                    }
                    else
                    {
                        _channelSlotOne.status = Status.Free;
                    }
                    return;
                }
                // Shows the item being sent in the talk list before the request goes out.
                ScrollToNewMessage(messageLogItemInfo);
                TextMessageRequest textMessageRequest = new TextMessageRequest();
                textMessageRequest._msg = message.Content;
                textMessageRequest._targetID = message.TargetID;
                // Private messages use the detailed private send opcode, anything else the group
                // send opcode.
                ADKCoreEngine_CLR.OptionCode optionCode = 0;
                if (message.MessageType == MessageTypeEnum.Private_Message)
                {
                    optionCode = OptionCode.OpCode_SendMessageDetailsRequest;
                }
                else
                {
                    optionCode = OptionCode.OpCode_GroupSendMessageDetailsRequest;
                }
                uint channelId;
                // ReturnChannelFromSlotId falls back to the first channel, so a slot 2 message on
                // a single-slot link goes out on slot one's channel.
                if (messageLogItemInfo.SlotId == 2)
                {
                    channelId = ReturnChannelFromSlotId(2).channelId;
                }
                else
                {
                    channelId = ReturnChannelFromSlotId(1).channelId;
                }
                currentMessage = message;
                // currentMessage records which message was sent last so ResendMessage can find its
                // item.
                int requestID = _adk.GetService(ServiceType.ServiceTypeFramework).SendCommand(textMessageRequest, optionCode, channelId);

                // A -1 return means the request could not be sent; it counts as a failed recipient
                // and the channel is freed so the next tick tries the next message.
                if (requestID == -1)//发送失败，同确认失败：跳到下一条并释放通道
                {
                    messageLogItemInfo.SendMessageIndex += 1;
                    ReturnChannelByChannelId(channelId).status = Status.Free;
                    return;
                }
                // Only the first item is kept for a repeated request id.
                if (!_msgRequestIdMsgItemInfoDict.ContainsKey((uint)requestID))
                {
                    _msgRequestIdMsgItemInfoDict.Add((uint)requestID, messageLogItemInfo);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "IP Dispatch", MessageBoxButton.OK, MessageBoxImage.Hand);
            }

        }

        /// <summary>
        /// 发送按钮操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SendMessageButton_Click(object sender, RoutedEventArgs e)
        {
            // Rejects sending with no connection, with an immediate send on a busy slot, with an
            // all-call contact selected, with empty text, or with no recipients; a timed send is
            // only rejected when its time is empty or not in the future.
            if (_channelCollection.Count == 0)
            {
                ShowMessageBox(UtilTools.DISCONNECTION);
                return;
            }
            // Timed sends skip the busy check because the timer waits for the slot to become Free.
            if (!_isStartTimerMessaging)
            {
                if ((_messageSlotId == 1 && _channelSlotOne.status != Status.Free)
                    || (_messageSlotId == 2 && _channelSlotTwo.status != Status.Free))//时隙通道正在发消息的时候，不处理
                {
                    ShowMessageBox("Dispatch Station is busy!");
                    return;
                }
            }
            // Messages cannot go to an all-call contact; one such contact in the selection blocks
            // the whole send.
            foreach (ContactInfo contactInfo in ListBoxContactInfo.SelectedItems)
            {
                if (contactInfo.Call_Type == CallType.CallType_AllCall)
                {
                    ShowMessageBox("It does not support send 'All Call' message!");
                    return;
                }
            }
            if (MessageTextBox.Text.Length == 0)
            {
                ShowMessageBox("The message can't be empty!");
                return;
            }
            if (MessageContactsTextBox.Text == "")
            {

                ShowMessageBox("Please select the contact!");
                return;
            }
            // Immediate sends take the current time; timed sends replace it with the chosen date,
            // hour and minute at second 0.
            DateTime time = DateTime.Now;
            if (_isStartTimerMessaging)//是开启定时发送按钮
            {
                int hour, minute;
                // The hour and minute boxes must parse as integers; their range is limited while
                // typing by textBoxHour_TextChanged and textBoxMinute_TextChanged.
                if (datePicker.SelectedDate == null || !int.TryParse(textBoxHour.Text, out hour) || !int.TryParse(textBoxMinute.Text, out minute))
                {
                    ShowMessageBox("Time setting can't be empty!");
                    return;
                }
                // new DateTime throws when hour or minute is out of range, and this handler has no
                // catch.
                time = new DateTime(datePicker.SelectedDate.Value.Year, datePicker.SelectedDate.Value.Month, datePicker.SelectedDate.Value.Day, hour, minute, 0);
                if (!CheckTime(time))
                {
                    ShowMessageBox("Time setting can't be less than the current time!");
                    return;
                }
            }
            // AddMessage builds the queued item and, for an immediate send, blocks in the sending
            // dialog.
            AddMessage(time);
        }

        /// <summary>
        /// 添加消息记录
        /// </summary>
        private void AddMessage(DateTime datetime)
        {
            // Builds one item holding a Message per recipient, files it into the matching
            // conversation, queues it for the timer and, for immediate sends, opens the modal
            // sending dialog.
            MessageLogItemInfo messageLogItemInfo = new MessageLogItemInfo();
            messageLogItemInfo.MessageContent = MessageTextBox.Text;
            messageLogItemInfo.MessageContact = MessageContactsTextBox.Text;
            messageLogItemInfo.DateTimeStr = datetime.ToString("yyyy-MM-dd HH:mm:ss");
            messageLogItemInfo.Date_Time = datetime;
            // Starts at the number of selected contacts; each acknowledged recipient lowers it,
            // and it must reach 0 for the item to succeed.
            messageLogItemInfo.FailMessageCount = ListBoxContactInfo.SelectedItems.Count;
            messageLogItemInfo.ReceiverOrSender = IsReceiverOrSender.Sender;
            messageLogItemInfo.SlotId = _messageSlotId;
            // Timed items show TimerSend and wait for the timer to mark them due; immediate items
            // show Fail until acknowledged and are due at once.
            if (_isStartTimerMessaging)
            {
                messageLogItemInfo.MessageStatus = MessageSendStatusEnum.TimerSend;
                messageLogItemInfo.IsSendNow = false;
            }
            else
            {
                messageLogItemInfo.MessageStatus = MessageSendStatusEnum.Fail;
                messageLogItemInfo.IsSendNow = true;
            }

            // With no contact selected, the recipients are the contacts whose aliases appear in
            // the selected conversation's contact string; without a selected conversation nothing
            // is queued.
            if (ListBoxContactInfo.SelectedItems.Count == 0)//没有选中联系人列表中的任何一个联系人的时候，选择的是消息集合中的消息集合，可以考虑的所有方式，这样可以不变
            {
                MessageLogInfo messageLogInfo = new MessageLogInfo();
                if (ListBoxMessageLog.SelectedItem != null)
                {
                    messageLogInfo = ListBoxMessageLog.SelectedItem as MessageLogInfo;
                }
                else
                {
                    return;
                }
                // Splitting "A;B;" gives "A", "B" and an empty entry; the empty entry matches no
                // contact, and each matched contact adds a Message and raises FailMessageCount by
                // one.
                string[] ContactAlias = messageLogInfo.MessageContact.Split(';');
                foreach (ContactInfo contactInfo in ContactInfoList)
                {
                    foreach (var ContactInfoAlias in ContactAlias)
                    {
                        if (contactInfo.RadioAlias == ContactInfoAlias)
                        {
                            AddMessageToMessageList(contactInfo, messageLogItemInfo);
                            messageLogItemInfo.FailMessageCount += 1;//更改选中的联系人数
                        }
                    }
                }

            }
            else
            {
                // Normal path: one Message per selected contact.
                foreach (ContactInfo contactInfo in ListBoxContactInfo.SelectedItems)
                {
                    AddMessageToMessageList(contactInfo, messageLogItemInfo);
                }
            }

            // Files the item into the conversation with the same contact set, creating one when
            // none exists.
            MessageLogInfo messageLog = MatchMessageContacts(MessageContactsTextBox.Text);//已存在聊天记录

            if (messageLog == null)
            {
                messageLog = new MessageLogInfo();
                messageLog.MessageLogItemInfoList = new ObservableCollection<MessageLogItemInfo>();
                messageLog.MessageLogItemInfoList.Add(messageLogItemInfo);
                _messageList.Add(messageLog);
            }
            else
            {
                messageLog.MessageLogItemInfoList.Add(messageLogItemInfo);
            }

            // The conversation row mirrors the newest item's text, status, time and slot, and is
            // selected so the talk list shows it.
            messageLog.MessageContact = MessageContactsTextBox.Text;
            messageLog.MessageContent = messageLogItemInfo.MessageContent;
            messageLog.MessageStatus = messageLogItemInfo.MessageStatus;
            messageLog.DateTimeStr = datetime.ToString("yyyy-MM-dd HH:mm:ss");
            messageLog.SlotId = messageLogItemInfo.SlotId;
            ListBoxMessageLog.SelectedItem = messageLog;


            // Both maps must be filled before the timer can send, so ReceiveMessageACK and
            // SendMessage can update the conversation.
            _msgLogItem_msgLogInfoDict.Add(messageLogItemInfo, messageLog);
            _timerMessageList.Add(messageLogItemInfo);

            // Only immediate sends open the sending dialog; ShowDialog blocks here while its
            // nested message loop keeps timer ticks and acknowledgements running, and the result
            // helpers switch the same dialog to success or failure.
            OpenSendingMsgWindow(!_isStartTimerMessaging);
        }

        /// <summary>
        /// 将发给该联系人的消息加入待发送列表（发送给多个用户）
        /// </summary>
        /// <param name="contact"></param>
        /// <param name="messageLogItemInfo"></param>
        private void AddMessageToMessageList(ContactInfo contact, MessageLogItemInfo messageLogItemInfo)
        {

            // Creates the message list on first use, then appends one Message per recipient in
            // call order.
            Message message = new Message(contact, messageLogItemInfo.MessageContent);
            if (messageLogItemInfo.MessageList == null)
            {
                messageLogItemInfo.MessageList = new List<Message>();
                messageLogItemInfo.MessageList.Add(message);
            }
            else
            {
                messageLogItemInfo.MessageList.Add(message);
            }

        }

        /// <summary>
        /// 显示发送中窗口
        /// </summary>
        /// <param name="isOpen"></param>
        private void OpenSendingMsgWindow(bool isOpen)
        {
            // Shows the sending state of the shared status dialog as a modal window; it replaces
            // any earlier dialog object, and false shows nothing.
            if (isOpen)
            {
                sendCommandWindow = new StatusWindow();
                sendCommandWindow.GridStatusQuery.Visibility = Visibility.Visible;
                sendCommandWindow.GridResult.Visibility = Visibility.Hidden;
                sendCommandWindow.Owner = this;
                sendCommandWindow.ShowInTaskbar = false;
                sendCommandWindow.ShowDialog();
            }

        }

        /// <summary>
        /// 根据联系人列表查找消息记录列表中是否有相应聊天记录
        /// </summary>
        /// <param name="contacts"></param>
        /// <returns></returns>
        private MessageLogInfo MatchMessageContacts(string contacts)
        {
            // Finds a conversation for a ';'-separated contact string: either an exact string
            // match or the same number of parts with every stored part found among the input
            // parts. "A;B;" matches a stored "B;A;" because both split into three parts (the last
            // empty) and each stored part is found.
            foreach (MessageLogInfo messageLogInfo in _messageList)
            {
                if (messageLogInfo.MessageContact == contacts)
                {
                    return messageLogInfo;
                }
                string[] messageLogInfoContact = messageLogInfo.MessageContact.Split(';');
                string[] inputContactsStr = contacts.Split(';');
                if (messageLogInfoContact.Length == inputContactsStr.Length)
                {
                    int i = 0;
                    foreach (string str in messageLogInfoContact)
                    {
                        foreach (string input in inputContactsStr)
                        {
                            if (str == input)
                            {
                                i++;
                                break;
                            }
                        }
                    }
                    if (i == messageLogInfoContact.Length)
                    {

                        return messageLogInfo;
                    }
                }
            }
            return null;

        }

        /// <summary>
        /// 检测消息设置时间是否小于当前时间
        /// </summary>
        /// <param name="datetime"></param>
        /// <returns></returns>
        private bool CheckTime(DateTime datetime)
        {
            // Strictly later than now; a time equal to now is rejected.
            if (datetime > DateTime.Now)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 限制分、时设置输入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBoxHour_TextChanged(object sender, TextChangedEventArgs e)
        {
            // UtilTools.LimitTextBoxInput keeps the hour box within 0–23; the minute box below
            // uses 0–59.
            UtilTools.LimitTextBoxInput(sender as TextBox, e, 0, 23);
        }

        /// <summary>
        /// 限制分、时设置输入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBoxMinute_TextChanged(object sender, TextChangedEventArgs e)
        {
            UtilTools.LimitTextBoxInput(sender as TextBox, e, 0, 59);
        }

        /// <summary>
        /// 定时发送按钮操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimerButton_Click(object sender, RoutedEventArgs e)
        {
            // Shows or hides the date and time inputs together with the timed-send flag, so the
            // inputs are only visible in timed mode.
            if (!_isStartTimerMessaging)
            {
                _isStartTimerMessaging = true;
                this.datePicker.Visibility = Visibility.Visible;
                this.textBoxHour.Visibility = Visibility.Visible;
                this.label1.Visibility = Visibility.Visible;
                this.textBoxMinute.Visibility = Visibility.Visible;
            }
            else
            {
                _isStartTimerMessaging = false;
                this.datePicker.Visibility = Visibility.Hidden;
                this.textBoxHour.Visibility = Visibility.Hidden;
                this.label1.Visibility = Visibility.Hidden;
                this.textBoxMinute.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// 取消消息内容
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancalMessageButon_Click(object sender, RoutedEventArgs e)
        {
            MessageTextBox.Text = "";
        }

        /// <summary>
        /// 消息记录发生改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListBoxMessageLog_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Opens the selected conversation: marks it read, shows its messages, switches the
                // message slot to its slot and, unless the contact list caused this change,
                // selects the contacts named in it.
                if (ListBoxMessageLog.SelectedItem == null) { return; }

                MessageLogInfo messageLogInfo = ListBoxMessageLog.SelectedItem as MessageLogInfo;
                MessageContactsTextBox.Text = messageLogInfo.MessageContact;
                // Viewing a conversation clears its NewMessage mark by setting it to Success.
                if (messageLogInfo.MessageStatus == MessageSendStatusEnum.NewMessage)
                {
                    messageLogInfo.MessageStatus = MessageSendStatusEnum.Success;
                }
                ListBoxMessageTalk.ItemsSource = messageLogInfo.MessageLogItemInfoList;
                // Any slot other than 1 is treated as slot 2.
                if (messageLogInfo.SlotId == 1)
                {
                    radioButtonSlot1.IsChecked = true;
                    _messageSlotId = 1;
                }
                else
                {
                    radioButtonSlot2.IsChecked = true;
                    _messageSlotId = 2;
                }
                // The contact list caused this change, so its selection is already right; the
                // guard is cleared and reselecting is skipped.
                if (ContactInfo_Selection == ContactInfo_SelectionChanged.True)
                {
                    ContactInfo_Selection = ContactInfo_SelectionChanged.None;
                    return;
                }
                // Set before changing the contact selection so the contact handler returns early
                // instead of choosing a conversation again.
                MessageLog_Selection = MessageLog_SelectionChanged.True;
                string[] contactNames = messageLogInfo.MessageContact.Split(';');
                // Each added contact raises the contact handler; the flag is set again before
                // every add after the first because the handler clears it each time.
                ListBoxContactInfo.SelectedIndex = -1;
                foreach (ContactInfo contactInfo in ContactInfoList)
                {
                    foreach (string s in contactNames)
                    {
                        if (contactInfo.RadioAlias == s)
                        {
                            if (ListBoxContactInfo.SelectedItems.Count > 0)
                            {
                                MessageLog_Selection = MessageLog_SelectionChanged.True;
                            }
                            ListBoxContactInfo.SelectedItems.Add(contactInfo);
                            break;
                        }
                    }

                }

            }
            catch (Exception ex) { Console.WriteLine(ex); }
        }


        /// <summary>
        /// 发送成功或失败状态框展示
        /// </summary>
        /// <param name="result"></param>
        private void ShowControlResultWindow(bool result)
        {
            // Switches the shared status dialog to its success or failure result view.
            if (result)
            {
                OpenSuccessResultWindow();
            }
            else
            {
                OpenFailResultWindow();
            }
        }

        /// <summary>
        /// Shows text in the shared status dialog as a failure result without the resend link,
        /// blocking until the dialog closes; it reuses the same dialog object as the send path.
        /// </summary>
        public void ShowMessageBox(String message)
        {
            if (sendCommandWindow == null)
            {
                sendCommandWindow = new StatusWindow();
            }
            sendCommandWindow.LabelOperation.Content = message;
            sendCommandWindow.TextBlockReSend.Visibility = Visibility.Hidden;
            OpenFailResultWindow();
            sendCommandWindow.Owner = this;
            sendCommandWindow.ShowInTaskbar = false;
            sendCommandWindow.ShowDialog();
        }

        /// <summary>
        /// 成功发送状态框
        /// </summary>
        private void OpenSuccessResultWindow()
        {
            // Creates the dialog when needed and shows only its success result.
            if (sendCommandWindow == null)
            {
                sendCommandWindow = new StatusWindow();
            }
            sendCommandWindow.GridStatusQuery.Visibility = Visibility.Hidden;
            sendCommandWindow.GridResult.Visibility = Visibility.Visible;
            sendCommandWindow.failGrid.Visibility = Visibility.Hidden;
            sendCommandWindow.successGrid.Visibility = Visibility.Visible;
            sendCommandWindow.SelectGridVisible(true);
        }

        /// <summary>
        /// 失败发送状态框
        /// </summary>
        private void OpenFailResultWindow()
        {
            // Creates the dialog when needed and shows only its failure result.
            if (sendCommandWindow == null)
            {
                sendCommandWindow = new StatusWindow();
            }
            sendCommandWindow.GridStatusQuery.Visibility = Visibility.Hidden;
            sendCommandWindow.GridResult.Visibility = Visibility.Visible;
            sendCommandWindow.successGrid.Visibility = Visibility.Hidden;
            sendCommandWindow.failGrid.Visibility = Visibility.Visible;
            sendCommandWindow.SelectGridVisible(false);
        }

        /// <summary>
        /// 导出聊天记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExportMessageLogButton_Click(object sender, RoutedEventArgs e)
        {
            // The same handler serves both export buttons, telling them apart by the button name;
            // an empty list exports nothing.
            Button btn = sender as Button;
            if (btn.Name == "ExportMessageLogButton")
            {
                if (_messageList.Count == 0)
                {
                    return;
                }
                isExportMsg = true;
            }
            else
            {
                if (_callLogInfoList.Count == 0)
                {
                    return;
                }
                isExportMsg = false;
            }

            // A new transparent success dialog is shown while the export runs and is closed by
            // ExportMessageLog when it finishes.
            sendCommandWindow = new StatusWindow();
            sendCommandWindow.GridStatusQuery.Visibility = Visibility.Hidden;
            sendCommandWindow.GridResult.Visibility = Visibility.Visible;
            sendCommandWindow.successGrid.Visibility = Visibility.Visible;
            sendCommandWindow.failGrid.Visibility = Visibility.Hidden;
            sendCommandWindow.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0, 0, 0, 0));

            // The thread only hands the work back to the UI thread with Dispatcher.Invoke;
            // ShowDialog below runs the message loop that carries out that work.
            Thread thread = new Thread(ExportMessageLog);
            thread.Start();

            sendCommandWindow.Owner = this;
            sendCommandWindow.ShowInTaskbar = false;
            sendCommandWindow.ShowDialog();



        }

        private void ExportMessageLog()
        {

            // Runs the whole export on the UI thread: every conversation for messages, or only
            // call log rows from exportCallLog onward, then waits 2 seconds and closes the dialog.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (isExportMsg)
                {
                    for (int i = 0; i < _messageList.Count; i++)
                    {
                        SaveHistoryData(_messageList[i], null);
                    }
                }
                else
                {
                    // exportCallLog grows with each row written, so a second export adds only rows
                    // that arrived since the first.
                    for (int i = exportCallLog; i < _callLogInfoList.Count; i++)
                    {
                        SaveHistoryData(null, _callLogInfoList[i]);
                        exportCallLog++;
                    }
                }
                System.Threading.Thread.Sleep(2000);

                // Closing and clearing the field makes the next status dialog a fresh one.
                sendCommandWindow.Close();
                sendCommandWindow = null;
            }));
        }

        /// <summary>
        /// 保存消息到文本
        /// </summary>
        private void SaveHistoryData(MessageLogInfo messageLogInfo, CallLogInfo callLogInfo)
        {
            try
            {
                // Appends one conversation (all its items) or one call log row to the dated export
                // file, creating the folder and an empty file when missing and writing the CSV
                // header the first time in this window's life.
                string filename = CheckFileName();
                if (!File.Exists(filename))
                {
                    if (!Directory.Exists(LogFolderPath))
                    {
                        Directory.CreateDirectory(LogFolderPath);
                    }

                    // Creates an empty file so the append writers below have a target.
                    using (FileStream fs = new FileStream(filename, FileMode.Create))
                    {

                        fs.Close();
                    };
                }
                if (messageLogInfo != null)
                {
                    // Flag is set before writing so a write failure does not repeat the header.
                    if (!_isWriteMsgLogHeader)
                    {
                        _isWriteMsgLogHeader = true;
                        using (StreamWriter sw = new StreamWriter(filename, true, Encoding.Default))
                        {
                            sw.WriteLine("Date Time,Message Type,Contact,Content,Slot Id");
                            sw.Close();
                        }
                    }

                    using (StreamWriter sw = new StreamWriter(filename, true, Encoding.Default))
                    {
                        foreach (MessageLogItemInfo messageLogItemInfo in messageLogInfo.MessageLogItemInfoList)
                        {
                            // One row per item: time, send or receive, the conversation's contact
                            // string, text and slot, joined with commas.
                            sw.WriteLine(messageLogItemInfo.DateTimeStr + ","
                                + ReturnSendOrReceive(messageLogItemInfo.ReceiverOrSender) + ","
                                + messageLogInfo.MessageContact + ","
                                + messageLogItemInfo.MessageContent + ","
                            + messageLogItemInfo.SlotId);
                        }
                        sw.Close();
                    }
                }
                else //保存通话记录
                {
                    if (!_isWriteCallLogHeader)
                    {
                        _isWriteCallLogHeader = true;
                        using (StreamWriter sw = new StreamWriter(filename, true, Encoding.Default))
                        {
                            sw.WriteLine("Date Time,Call Type,Contact,Talk time,Slot Id");
                            sw.Close();
                        }
                    }

                    using (StreamWriter sw = new StreamWriter(filename, true, Encoding.Default))
                    {
                        // One row per call: time, incoming or outgoing, displayed alias, talk time
                        // and slot.
                        sw.WriteLine(callLogInfo.DateTimeStr + ","
                            + ReturnIncomeCallOrOutputCall(callLogInfo.IsIncomeCall) + ","
                            + callLogInfo.ShowCallAlias + ","
                            + callLogInfo.TalkTime + ""
                            + "," + callLogInfo.SlotId);
                        sw.Close();
                    }
                }

            }
            catch (Exception ex)
            {
                UtilTools.WriteErrorLog("SaveHistoryData(RadioControlLog radioControl)    " + ex);
            }

        }

        /// <summary>
        /// send or receive的返回值
        /// </summary>
        /// <param name="isReceiverOrSender"></param>
        /// <returns></returns>
        private string ReturnSendOrReceive(IsReceiverOrSender isReceiverOrSender)
        {

            // Any value other than Sender is written as "receive".
            if (isReceiverOrSender == IsReceiverOrSender.Sender)
            {
                return "send";
            }
            else
            {
                return "receive";
            }

        }

        /// <summary>
        /// IncomeCall Or OutputCall 的返回值
        /// </summary>
        /// <param name="isIncomeCall"></param>
        /// <returns></returns>
        private string ReturnIncomeCallOrOutputCall(bool isIncomeCall)
        {
            if (isIncomeCall)
            {
                return "Incoming call";
            }
            return "Outgoing call";
        }

        private string CheckFileName()
        {
            // Folder is everything before the last backslash, and the log kind and date go before
            // the last dot. "D:\\logs\\record.csv" gives folder "D:\\logs" and file
            // "D:\\logs\\record CallLog Y-M-D.csv", with month and day not zero-padded.
            LogFolderPath = LogSavePath.Remove(LogSavePath.LastIndexOf('\\'));
            if (isExportMsg)
            {
                return LogSavePath.Insert(LogSavePath.LastIndexOf('.'), " MessageLog " + DateTime.Now.Year +
                    "-" + DateTime.Now.Month + "-" + DateTime.Now.Day);
            }
            else
            {
                return LogSavePath.Insert(LogSavePath.LastIndexOf('.'), " CallLog " + DateTime.Now.Year +
                    "-" + DateTime.Now.Month + "-" + DateTime.Now.Day);
            }

        }

        #endregion
        /// <summary>
        /// 重新发送消息，发送失败提示窗口调用
        /// </summary>
        public void ResendMessage()
        {
            // Called from the failure dialog: finds the item whose message list holds the last
            // message sent, resets it to its first remaining message and queues it again for the
            // timer.
            try
            {
                for (int i = 0; i < _messageList.Count; i++)
                {
                    for (int j = 0; j < _messageList[i].MessageLogItemInfoList.Count; j++)
                    {
                        MessageLogItemInfo messageLogItemInfo = _messageList[i].MessageLogItemInfoList[j];
                        if (messageLogItemInfo.MessageList != null && messageLogItemInfo.MessageList.Contains(currentMessage))
                        {
                            messageLogItemInfo.IsSendNow = true;
                            messageLogItemInfo.SendMessageIndex = 0;
                            _timerMessageList.Add(messageLogItemInfo);
                            return;
                        }

                    }
                }
            }
            catch (Exception)
            {


            }

        }

        /// <summary>
        /// 发送失败消息再置响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ResendMsgImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Click on a message item's status image. A failed item is queued again from its first
            // remaining message and the sending dialog opens; a timed item still waiting is
            // cancelled and removed from the open conversation.
            Image image = sender as Image;
            MessageLogItemInfo messageLogItemInfo = image.DataContext as MessageLogItemInfo;
            if (messageLogItemInfo.MessageStatus == MessageSendStatusEnum.Fail)
            {
                // Already queued: only the sending dialog is shown, so the item is not queued
                // twice.
                if (_timerMessageList.Contains(messageLogItemInfo))
                {
                    OpenSendingMsgWindow(true);

                    return;
                }
                messageLogItemInfo.IsSendNow = true;
                messageLogItemInfo.SendMessageIndex = 0;
                _timerMessageList.Add(messageLogItemInfo);

                OpenSendingMsgWindow(true);
            }
            // Cancelling a timed send removes it from the queue and, when it belongs to the
            // selected conversation, from that conversation too.
            if (messageLogItemInfo.MessageStatus == MessageSendStatusEnum.TimerSend)
            {

                if (_timerMessageList.Contains(messageLogItemInfo))
                {
                    _timerMessageList.Remove(messageLogItemInfo);
                }
                if (ListBoxMessageLog.SelectedItem == null)
                {
                    return;
                }
                MessageLogInfo messageLogInfo = ListBoxMessageLog.SelectedItem as MessageLogInfo;
                if (messageLogInfo.MessageLogItemInfoList.Contains(messageLogItemInfo))
                {
                    messageLogInfo.MessageLogItemInfoList.Remove(messageLogItemInfo);
                }


            }
        }

        /// <summary>
        /// 窗口关闭时关闭所有进程
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Closing the window ends the application process.
            ExitAllProcess();
            
        }

        /// <summary>
        /// 消息窗口图片鼠标移动——显示cancel图标
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Image_MouseMove(object sender, MouseEventArgs e)
        {
            // Shows a Cancel tooltip on timed items, matching the cancel action in
            // ResendMsgImage_MouseLeftButtonDown.
            Image image = sender as Image;
            MessageLogItemInfo messageLogItemInfo = image.DataContext as MessageLogItemInfo;
            if (messageLogItemInfo.MessageStatus == MessageSendStatusEnum.TimerSend)
            {
                image.ToolTip = "Cancel";
            }

        }

        /// <summary>
        /// 窗口关闭时退出所有进程
        /// </summary>
        private void ExitAllProcess()
        {
            // Kills the first process named "IP Dispatch" found in the process list.
            Process[] objProcesslist = Process.GetProcesses();//获取进程列表 防止视窗关闭的时候后台进程有残留
            for (int i = 0; i < objProcesslist.Length; i++)
            {
                if (objProcesslist[i].ProcessName == "IP Dispatch")
                {
                    objProcesslist[i].Kill();
                    break;
                }
            }
        }

        /// <summary>
        /// scollviewwer鼠标滚轮事件重写
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Scrolls one line per wheel notch in the direction of the wheel.
            ScrollViewer scrollViewer = sender as ScrollViewer;
            if (e.Delta > 0)
            {
                scrollViewer.LineUp();
            }
            else
            {
                scrollViewer.LineDown();
            }
        }

        /// <summary>
        /// 时隙1（中继模式下的消息时隙）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radioButton1_Click(object sender, RoutedEventArgs e)
        {

            // Chooses the slot for the next outgoing message; selecting a conversation later sets
            // it to that conversation's slot.
            _messageSlotId = 1;
        }

        /// <summary>
        /// 时隙2（中继模式下的消息时隙）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radioButton2_Click(object sender, RoutedEventArgs e)
        {
            _messageSlotId = 2;
        }

        #region 快捷键触发
        /// <summary>
        /// Keyboard PTT for slot one; with no channels ReturnChannelFromSlotId shows the
        /// disconnected message and returns null, which PTTClickHandle ignores.
        /// </summary>
        private void CommandBinding_ExecutedPTTOneClick(object sender, ExecutedRoutedEventArgs e)
        {
            PTTClickHandle(ReturnChannelFromSlotId(1));
        }

        private void CommandBinding_ExecutedPTTTwoClick(object sender, ExecutedRoutedEventArgs e)
        {
            PTTClickHandle(ReturnChannelFromSlotId(2));
        }

        #endregion

        /// <summary>
        /// Receive audio starts unmuted; each click toggles it and swaps the button style.
        /// </summary>
        bool slot1VoiceOpen = true;

        /// <summary>
        /// 通话监听1
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Slot1VoiceButton_Click(object sender, RoutedEventArgs e)
        {
            // Without channels the lookup shows the disconnected message and nothing changes.
            if (ReturnChannelFromSlotId(1) == null)
            {
                return;
            }
            // true pauses repeater receive audio on slot one, false resumes it; on a single-slot
            // link the lookup falls back to the first channel.
            slot1VoiceOpen = !slot1VoiceOpen;
            if (slot1VoiceOpen)
            {
                _adk.PausedRepeaterChannelRXVoice(ReturnChannelFromSlotId(1).channelId,false);
                Slot1VoiceButton.Style = this.FindResource("VoiceButtonStyle") as Style;
            }
            else
            {
                _adk.PausedRepeaterChannelRXVoice(ReturnChannelFromSlotId(1).channelId, true);
                Slot1VoiceButton.Style = this.FindResource("CancelVoiceButtonStyle") as Style;
            }

        }
        bool slot2VoiceOpen = true;
        /// <summary>
        /// Slot two version of the receive audio toggle; with no second channel it acts on the
        /// first channel.
        /// </summary>
        private void Slot2VoiceButton_Click(object sender, RoutedEventArgs e)
        {
            if (ReturnChannelFromSlotId(2) == null)
            {
                return;
            }
            slot2VoiceOpen = !slot2VoiceOpen;
            if (slot2VoiceOpen)
            {
                _adk.PausedRepeaterChannelRXVoice(ReturnChannelFromSlotId(2).channelId, false);
                Slot2VoiceButton.Style = this.FindResource("VoiceButtonStyle") as Style;
            }
            else
            {
                _adk.PausedRepeaterChannelRXVoice(ReturnChannelFromSlotId(2).channelId, true);
                Slot2VoiceButton.Style = this.FindResource("CancelVoiceButtonStyle") as Style;
            }
        }
    }
}
