/*
 * Eight port numbers for binding, each raising PropertyChanged on set, plus a combined range
 * check. PortConfigHasError raises no notification of its own, so callers must read it again after
 * any port changes. DeepClone gives a copy detached from listeners. SelectedConnectionType holds
 * the connection kinds with fixed numbers.
 */
using System.ComponentModel;

namespace IP_Dispatch.src
{
    /// <summary>
    /// 端口配置
    /// </summary>
    public class PortConfiguration : INotifyPropertyChanged
    {
        /// <summary>
        /// All ports start at 0, so a new instance reports an error until every one of the eight is
        /// set within range.
        /// </summary>
        private int _rrsPort;
        private int _lpPort;
        private int _tmpPort;
        private int _rcpPort;
        private int _tpPort;
        private int _dtpPort;
        private int _selfDefineDataPort;
        private int _rtpPort;

        public event PropertyChangedEventHandler PropertyChanged;

        public int RRSPort
        {
            get { return _rrsPort; }
            set { _rrsPort = value; OnPropertyChanged("RRSPort"); }
        }

        public int LPPort
        {
            get { return _lpPort; }
            set { _lpPort = value; OnPropertyChanged("LPPort"); }
        }

        public int TMPPort
        {
            get { return _tmpPort; }
            set { _tmpPort = value; OnPropertyChanged("TMPPort"); }
        }

        public int RCPPort
        {
            get { return _rcpPort; }
            set { _rcpPort = value; OnPropertyChanged("RCPPort"); }
        }

        public int TPPort
        {
            get { return _tpPort; }
            set { _tpPort = value; OnPropertyChanged("TPPort"); }
        }

        public int DTPPort
        {
            get { return _dtpPort; }
            set { _dtpPort = value; OnPropertyChanged("DTPPort"); }
        }

        public int SelfDefineDataPort
        {
            get { return _selfDefineDataPort; }
            set { _selfDefineDataPort = value; OnPropertyChanged("SelfDefineDataPort"); }
        }

        public int RTPPort
        {
            get { return _rtpPort; }
            set { _rtpPort = value; OnPropertyChanged("RTPPort"); }
        }

        /// <summary>
        /// 任一端口不在1-65535之间
        /// </summary>
        public bool PortConfigHasError
        {
            get
            {
                // The loop checks the properties in this order and stops at the first bad value.
                // Both ends are inclusive: 1 and 65535 pass, 0 and 65536 fail. With RTPPort at
                // 70000 and the rest at 5000, the result is true.
                int[] ports = { RRSPort, LPPort, TMPPort, RCPPort, TPPort, DTPPort, SelfDefineDataPort, RTPPort };
                foreach (int port in ports)
                {
                    if (port < 1 || port > 65535)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public PortConfiguration DeepClone()
        {
            // Every field is an int, so the copy's ports are fully independent of the original's.
            PortConfiguration portConfiguration = (PortConfiguration)MemberwiseClone();
            // The copy would otherwise notify the original's listeners.
            portConfiguration.PropertyChanged = null;
            return portConfiguration;
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// 连接类型，与ADKCore.ini中的Type一致
    /// </summary>
    public enum SelectedConnectionType
    {
        /// <summary>
        /// The numbers are explicit, so casts to and from int stay 0, 1 and 2 even if members are
        /// reordered.
        /// </summary>
        USB = 0,
        UartIP = 1,
        IP = 2
    }
}
