/*
 * Edits and saves the connection settings kept in ADKCore.ini under the setup path: port numbers
 * for three connection kinds (two port sets for the repeater kind), the selected kind, the log
 * file path and the two PTT shortcut keys. Static fields hold the committed values for the whole
 * process. The file is parsed into them only until one load succeeds; after that each window
 * deep-clones them into instance copies that the port grids bind to. OK validates the input,
 * rewrites the ini line by line from the copies, re-saves the contact info, then makes the copies
 * the committed values and rebinds the PTT key gestures. Cancel and the close image simply drop
 * the copies, while the three selector buttons switch which copy the grids show and which images
 * are highlighted.
 */
namespace IP_Dispatch
{
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using System.Linq;
    using IP_Dispatch.src;
    using Microsoft.Win32;

    /// <summary>
    /// Interaction logic for ConfigWindow.xaml
    /// </summary>
    public partial class ConfigWindow : Window
    {
        /// <summary>
        /// Working copies for this window, deep-cloned from the static configs in
        /// LoadPortConfiguration and bound to GridPort1/GridPort2. User edits land here and reach
        /// the statics only when btnOK_Click gets through validation and the file write.
        /// </summary>
        private PortConfiguration _copyUartIPConfig = new PortConfiguration();

        private PortConfiguration _copyRadioConfig = new PortConfiguration();

        private PortConfiguration _copyRepeaterPort1Config = new PortConfiguration();

        private PortConfiguration _copyRepeaterPort2Config = new PortConfiguration();

        /// <summary>
        /// Committed configs shared by every ConfigWindow instance. They are filled from
        /// ADKCore.ini on the first successful load and replaced by reference with a window's
        /// working copies on OK.
        /// </summary>
        private static PortConfiguration _uartIPConfig = new PortConfiguration();

        private static PortConfiguration _radioConfig = new PortConfiguration();

        private static PortConfiguration _repeaterPort1Config = new PortConfiguration();

        private static PortConfiguration _repeaterPort2Config = new PortConfiguration();

        /// <summary>
        /// Committed connection type, read from the "Type" key before the UartIP marker line. It
        /// seeds selectedConnectionType each time a window loads.
        /// </summary>
        private static SelectedConnectionType savedConnectionType;

        /// <summary>
        /// Connection type chosen in this window. The selector buttons change it, FillADKCoreIni
        /// writes it out as an integer, and the hover handlers use it to decide which image keeps
        /// its highlight.
        /// </summary>
        private SelectedConnectionType selectedConnectionType;

        /// <summary>
        /// PTT key names for the two slots. They stay F1 and F2 until the ini supplies "Slot1
        /// PTT"/"Slot2 PTT", and SetShortcutKey turns them into key gestures.
        /// </summary>
        private static string slot1Ptt = "F1";

        private static string slot2Ptt = "F2";

        /// <summary>
        /// Set once ADKCore.ini has been parsed and cloned without an exception. Later windows then
        /// skip the file and clone whatever the statics hold, including values committed by earlier
        /// OK clicks.
        /// </summary>
        private static bool isLoadCommonPortConfig = false;

        public ConfigWindow()
        {
            try
            {
                this.InitializeComponent();

                // Takes the size and position from MainWindow's stored bounds, so the dialog
                // covers the same area as the main window.
                this.Width = MainWindow.MainWindowWidth;
                this.Height = MainWindow.MainWindowHeight;
                this.Top = MainWindow.MainWindowTop;
                this.Left = MainWindow.MainWindowLeft;

                // Must run before the controls below are filled, since it may set
                // MainWindow.LogSavePath, slot1Ptt, slot2Ptt and selectedConnectionType.
                this.LoadPortConfiguration();

                // Falls back to IP_Dispatch_Log.csv in the setup folder when neither the ini nor
                // an earlier session gave a path.
                if (MainWindow.LogSavePath == "" || MainWindow.LogSavePath == null)
                {
                    MainWindow.LogSavePath = UtilTools.SetupPath + "IP_Dispatch_Log.csv";
                }

                this.textBoxLogSavePath.Text = MainWindow.LogSavePath;
                this.comboBoxSlot1PTT.SelectedItem = slot1Ptt;
                this.comboBoxSlot2PTT.SelectedItem = slot2Ptt;

                // Calls the matching selector handler to bind the grids and highlight the image.
                // Because selectedConnectionType already equals the case here, the handler's
                // branch that resets the other two images is skipped. A value matching none of the
                // three cases leaves the grids without a DataContext from this code.
                switch (selectedConnectionType)
                {
                    case SelectedConnectionType.USB:
                        this.BtnRadio_Click(null, null);
                        break;
                    case SelectedConnectionType.UartIP: 
                        this.BtnUartIP_Click(null, null);
                        break;
                    case SelectedConnectionType.IP:
                        this.BtnRepeaterRadio_Click(null, null);
                        break;
                }

                // Registers the loaded key names as PTT gestures, even if the window is later
                // cancelled.
                this.SetShortcutKey();
            }
            catch (Exception ex)
            {
                // Errors are logged rather than rethrown, so construction finishes with whatever
                // state was set before the failure.
                UtilTools.WriteErrorLog(this.Name + ".ConfigWindow()    " + ex);
            }
        }

        private void LoadPortConfiguration()
        {
            try
            {
                // Reads the ini only until one load succeeds. The file is line-based name=value,
                // and a line containing "UartIP" marks where the UartIP block begins.
                if (!isLoadCommonPortConfig)
                {
                    using (StreamReader reader = new StreamReader(UtilTools.SetupPath + "ADKCore.ini"))
                    {
                        string parentName = "";
                        while (true)
                        {
                            string line = reader.ReadLine();
                            if (line == null) break;

                            // Splitting on '=' puts the key in words[0] and the value in words[1].
                            // A line without '=' yields a single element, which the Length checks
                            // below skip.
                            string[] words = line.Split('=');

                            if (words != null)
                            {
                                // Log path and PTT keys are tested first, so they are recognised
                                // anywhere in the file, both before and after the UartIP marker.
                                if (words[0] == "IP Dispatch Log Path")
                                {
                                    MainWindow.LogSavePath = words[1];
                                }
                                else if (words[0] == "Slot1 PTT")
                                {
                                    slot1Ptt = words[1];
                                }
                                else if (words[0] == "Slot2 PTT")
                                {
                                    slot2Ptt = words[1];
                                }
                                else if (line.Contains("UartIP"))
                                {
                                    parentName = "UartIP";
                                }
                                else if (parentName == "UartIP")
                                {
                                    if (words.Length != 1)
                                    {
                                        // Lines containing "Com1" are not read as ports.
                                        // Int32.Parse throws on a non-numeric value, which ends
                                        // the whole load in the catch below before the clones and
                                        // the loaded flag are set, so the grids keep the blank
                                        // field-initialiser copies.
                                        if (!line.Contains("Com1"))
                                        {
                                            this.FillUartIPPortConfiguration(words[0], Int32.Parse(words[1]));
                                        }
                                    }
                                }
                                else
                                {
                                    // Lines before the UartIP marker feed the radio, repeater and
                                    // Type settings. Values that fail TryParse are skipped
                                    // silently; for example "RRS Port=abc" leaves RRSPort
                                    // unchanged.
                                    if (words.Length != 1)
                                    {
                                        int val = 0;
                                        if (Int32.TryParse(words[1], out val))
                                        {
                                            words[0].ToString().TrimStart().TrimEnd();
                                            this.FillPortConfiguration(words[0], val);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Clones so that edits bound to the copies leave the statics untouched until OK.
                // This runs on every load, not just the first, so each window starts from the
                // committed values.
                _copyRadioConfig = _radioConfig.DeepClone();
                _copyUartIPConfig = _uartIPConfig.DeepClone();
                _copyRepeaterPort1Config = _repeaterPort1Config.DeepClone();
                _copyRepeaterPort2Config = _repeaterPort2Config.DeepClone();
                selectedConnectionType = savedConnectionType;

                isLoadCommonPortConfig = true;
            }
            catch (Exception ex)
            {
                UtilTools.WriteErrorLog(this.Name + ".LoadPortConfiguration()    " + ex);
            }
        }

        /// <summary>
        /// Maps an exact key from the part of the file before the UartIP marker to a field.
        /// Unsuffixed keys go to the radio config, suffixes 1 and 2 go to the two repeater configs,
        /// and "Type" becomes the saved connection type by casting the integer. Unknown keys, or
        /// keys with surrounding spaces, are ignored. The radio config has no RTP Port entry here.
        /// </summary>
        private void FillPortConfiguration(string name, int value)
        {
            switch (name)
            {
                case "Type":
                    savedConnectionType = (SelectedConnectionType)value;
                    break;
                case "RRS Port":
                    _radioConfig.RRSPort = value;
                    break;
                case "LP Port":
                    _radioConfig.LPPort = value;
                    break;
                case "TMP Port":
                    _radioConfig.TMPPort = value;
                    break;
                case "RCP Port":
                    _radioConfig.RCPPort = value;
                    break;
                case "TP Port":
                    _radioConfig.TPPort = value;
                    break;
                case "DTP Port":
                    _radioConfig.DTPPort = value;
                    break;
                case "Self_Define Data Port":
                    _radioConfig.SelfDefineDataPort = value;
                    break;
                case "RRS Port1":
                    _repeaterPort1Config.RRSPort = value;
                    break;
                case "LP Port1":
                    _repeaterPort1Config.LPPort = value;
                    break;
                case "TMP Port1":
                    _repeaterPort1Config.TMPPort = value;
                    break;
                case "RCP Port1":
                    _repeaterPort1Config.RCPPort = value;
                    break;
                case "TP Port1":
                    _repeaterPort1Config.TPPort = value;
                    break;
                case "DTP Port1":
                    _repeaterPort1Config.DTPPort = value;
                    break;
                case "Self_Define Data Port1":
                    _repeaterPort1Config.SelfDefineDataPort = value;
                    break;
                case "RTP Port1":
                    _repeaterPort1Config.RTPPort = value;
                    break;
                case "RRS Port2":
                    _repeaterPort2Config.RRSPort = value;
                    break;
                case "LP Port2":
                    _repeaterPort2Config.LPPort = value;
                    break;
                case "TMP Port2":
                    _repeaterPort2Config.TMPPort = value;
                    break;
                case "RCP Port2":
                    _repeaterPort2Config.RCPPort = value;
                    break;
                case "TP Port2":
                    _repeaterPort2Config.TPPort = value;
                    break;
                case "DTP Port2":
                    _repeaterPort2Config.DTPPort = value;
                    break;
                case "Self_Define Data Port2":
                    _repeaterPort2Config.SelfDefineDataPort = value;
                    break;
                case "RTP Port2":
                    _repeaterPort2Config.RTPPort = value;
                    break;
            }
        }

        /// <summary>
        /// Same mapping for keys after the UartIP marker, all going to the UartIP config; unlike
        /// the radio mapping it includes RTP Port.
        /// </summary>
        private void FillUartIPPortConfiguration(string name, int value)
        {
            switch (name)
            {
                case "RRS Port":
                    _uartIPConfig.RRSPort = value;
                    break;
                case "LP Port":
                    _uartIPConfig.LPPort = value;
                    break;
                case "TMP Port":
                    _uartIPConfig.TMPPort = value;
                    break;
                case "RCP Port":
                    _uartIPConfig.RCPPort = value;
                    break;
                case "RTP Port":
                    _uartIPConfig.RTPPort = value;
                    break;
                case "TP Port":
                    _uartIPConfig.TPPort = value;
                    break;
                case "DTP Port":
                    _uartIPConfig.DTPPort = value;
                    break;
                case "Self_Define Data Port":
                    _uartIPConfig.SelfDefineDataPort = value;
                    break;
            }
        }

        private void btnSelectSavePath_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // ShowDialog's result is not checked. A cancelled dialog leaves FileName empty, so
                // the text box keeps its old path. The path is only stored on OK, in
                // FillUartIPToADKCoreIni.
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.Title = "Select File Path";
                dlg.DefaultExt = "csv";
                dlg.Filter = "csv file|*.csv";

                dlg.ShowDialog();

                if (dlg.FileName != "")
                {
                    this.textBoxLogSavePath.Text = dlg.FileName;
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Please select file path and try again!", "Warning");
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // SelectedValue.ToString throws if either combo box has no selection; that ends in
                // the catch below and the window stays open.
                if (this.comboBoxSlot1PTT.SelectedValue.ToString() == this.comboBoxSlot2PTT.SelectedValue.ToString())
                {
                    MainWindow.mainWin.ShowMessageBox("Shortcut key cannot be the same.");
                    return;
                }

                // Only the two repeater copies are checked, whatever connection type is selected.
                if (this._copyRepeaterPort1Config.PortConfigHasError)
                {
                    MainWindow.mainWin.ShowMessageBox("Port 1 input is not correct!");
                    return;
                }

                if (this._copyRepeaterPort2Config.PortConfigHasError)
                {
                    MainWindow.mainWin.ShowMessageBox("Port 2 input is not correct!");
                    return;
                }

                // Writing must come before the static updates and SetShortcutKey, because the
                // write is what copies the log path and PTT names into MainWindow.LogSavePath,
                // slot1Ptt and slot2Ptt. On failure the port statics keep their old values and the
                // window stays open.
                if (!this.WritePortConfiguration())
                {
                    MainWindow.mainWin.ShowMessageBox("Configuration could not be saved!");
                    return;
                }

                // Each contact is deleted and re-added in the contact XML, so every entry is
                // rewritten on each OK.
                foreach (var contactInfo in MainWindow.ContactInfoList)
                {
                    XmlControl.DeleteContactInfo(UtilTools.ContactInfoXmlPath, contactInfo);
                    XmlControl.AddContactInfo(UtilTools.ContactInfoXmlPath, contactInfo);
                }

                // Reference assignment: the statics now point at this window's copies. The next
                // window deep-clones them again, so windows never share editable objects.
                _uartIPConfig = _copyUartIPConfig;
                _radioConfig = _copyRadioConfig;
                _repeaterPort1Config = _copyRepeaterPort1Config;
                _repeaterPort2Config = _copyRepeaterPort2Config;
                savedConnectionType = selectedConnectionType;

                this.SetShortcutKey();
                this.Close();
            }
            catch (Exception ex)
            {
                UtilTools.WriteErrorLog(this.Name + ".btnOK_Click()    " + ex);
            }
        }

        /// <summary>
        /// Clears both commands' gestures before adding one each, so repeated calls leave exactly
        /// one key per PTT command.
        /// </summary>
        private void SetShortcutKey()
        {
            PTTClickCommand.PTTOneClickCommand.InputGestures.Clear();
            PTTClickCommand.PTTTwoClickCommand.InputGestures.Clear();

            PTTClickCommand.PTTOneClickCommand.InputGestures.Add(new KeyGesture(this.ConvertStringToKey(slot1Ptt)));
            PTTClickCommand.PTTTwoClickCommand.InputGestures.Add(new KeyGesture(this.ConvertStringToKey(slot2Ptt)));
        }

        /// <summary>
        /// Maps "F1" through "F12" to the WPF Key values. Any other string, including null or
        /// "F13", falls back to F1.
        /// </summary>
        private Key ConvertStringToKey(string name)
        {
            switch (name)
            {
                case "F1":
                    return Key.F1;
                case "F2":
                    return Key.F2;
                case "F3":
                    return Key.F3;
                case "F4":
                    return Key.F4;
                case "F5":
                    return Key.F5;
                case "F6":
                    return Key.F6;
                case "F7":
                    return Key.F7;
                case "F8":
                    return Key.F8;
                case "F9":
                    return Key.F9;
                case "F10":
                    return Key.F10;
                case "F11":
                    return Key.F11;
                case "F12":
                    return Key.F12;
                default:
                    return Key.F1;
            }
        }

        /// <summary>
        /// Rewrites ADKCore.ini in place. Each name=value line keeps its key and position, and only
        /// its value is replaced when the key is recognised; other lines pass through unchanged.
        /// Returns false after logging if reading or writing throws.
        /// </summary>
        private bool WritePortConfiguration()
        {
            try
            {
                string[] lineArray = System.IO.File.ReadAllLines(UtilTools.SetupPath + "ADKCore.ini");
                string parentName = "";

                for (int i=0; i< lineArray.Length; i++)
                {
                    if (lineArray[i] != null)
                    {
                        // Uses the same never-reset marker rule as LoadPortConfiguration, so the
                        // two methods agree on which lines belong to the UartIP block. Log path
                        // and PTT keys are rewritten only when they sit after the marker, because
                        // FillADKCoreIni does not handle them.
                        if (lineArray[i].Contains("UartIP"))
                        {
                            parentName = "UartIP";
                        }
                        else if (parentName == "UartIP")
                        {
                            if (lineArray[i].Contains('='))
                            {
                                // A value containing a further '=' is rebuilt from the first two
                                // parts only; for example "A=b=c" becomes "A=b".
                                string[] input = lineArray[i].Split('=');
                                // Unlike the reader, Com1 lines are passed here too; keys not in
                                // the switch keep their text.
                                this.FillUartIPToADKCoreIni(input[0], ref input[1]);
                                lineArray[i] = input[0] + "=" + input[1];
                            }
                        }
                        else
                        {
                            if (lineArray[i].Contains('='))
                            {
                                string[] input = lineArray[i].Split('=');
                                this.FillADKCoreIni(input[0], ref input[1]);
                                lineArray[i] = input[0] + "=" + input[1];
                            }
                        }
                    }
                }

                // Lines are joined with CRLF and no trailing line break, and the whole file is
                // overwritten.
                var content = string.Join("\r\n", lineArray);
                System.IO.File.WriteAllText(UtilTools.SetupPath + "ADKCore.ini", content);
                return true;
            }
            catch (Exception ex)
            {
                UtilTools.WriteErrorLog(this.Name + ".WritePortConfiguration()    " + ex);
                return false;
            }
        }

        /// <summary>
        /// Sets value only for recognised keys, taking it from this window's copies rather than
        /// from the statics, so the file reflects the edits before they are committed. "Type" is
        /// written as the enum's integer, which FillPortConfiguration casts back on the next load.
        /// </summary>
        private void FillADKCoreIni(string name, ref string value)
        {
            switch (name)
            {
                case "Type":
                    value = ((int)selectedConnectionType).ToString();
                    break;
                case "RRS Port":
                    value = _copyRadioConfig.RRSPort.ToString();
                    break;
                case "LP Port":
                    value = _copyRadioConfig.LPPort.ToString();
                    break;
                case "TMP Port":
                    value = _copyRadioConfig.TMPPort.ToString();
                    break;
                case "RCP Port":
                    value = _copyRadioConfig.RCPPort.ToString();
                    break;
                case "TP Port":
                    value = _copyRadioConfig.TPPort.ToString();
                    break;
                case "DTP Port":
                    value = _copyRadioConfig.DTPPort.ToString();
                    break;
                case "Self_Define Data Port":
                    value = _copyRadioConfig.SelfDefineDataPort.ToString();
                    break;
                case "RRS Port1":
                    value = _copyRepeaterPort1Config.RRSPort.ToString();
                    break;
                case "LP Port1":
                    value = _copyRepeaterPort1Config.LPPort.ToString();
                    break;
                case "TMP Port1":
                    value = _copyRepeaterPort1Config.TMPPort.ToString();
                    break;
                case "RCP Port1":
                    value = _copyRepeaterPort1Config.RCPPort.ToString();
                    break;
                case "TP Port1":
                    value = _copyRepeaterPort1Config.TPPort.ToString();
                    break;
                case "DTP Port1":
                    value = _copyRepeaterPort1Config.DTPPort.ToString();
                    break;
                case "Self_Define Data Port1":
                    value = _copyRepeaterPort1Config.SelfDefineDataPort.ToString();
                    break;
                case "RTP Port1":
                    value = _copyRepeaterPort1Config.RTPPort.ToString();
                    break;
                case "RRS Port2":
                    value = _copyRepeaterPort2Config.RRSPort.ToString();
                    break;
                case "LP Port2":
                    value = _copyRepeaterPort2Config.LPPort.ToString();
                    break;
                case "TMP Port2":
                    value = _copyRepeaterPort2Config.TMPPort.ToString();
                    break;
                case "RCP Port2":
                    value = _copyRepeaterPort2Config.RCPPort.ToString();
                    break;
                case "TP Port2":
                    value = _copyRepeaterPort2Config.TPPort.ToString();
                    break;
                case "DTP Port2":
                    value = _copyRepeaterPort2Config.DTPPort.ToString();
                    break;
                case "Self_Define Data Port2":
                    value = _copyRepeaterPort2Config.SelfDefineDataPort.ToString();
                    break;
                case "RTP Port2":
                    value = _copyRepeaterPort2Config.RTPPort.ToString();
                    break;
            }
        }

        /// <summary>
        /// Besides the UartIP ports, handles the log path and the two PTT names, reading them from
        /// the controls and also storing them in the static fields. These assignments happen during
        /// the line loop, so they stay in effect even if WriteAllText then fails.
        /// </summary>
        private void FillUartIPToADKCoreIni(string name, ref string value)
        {
            switch (name)
            {
                case "RRS Port":
                    value = _copyUartIPConfig.RRSPort.ToString();
                    break;
                case "LP Port":
                    value = _copyUartIPConfig.LPPort.ToString();
                    break;
                case "TMP Port":
                    value = _copyUartIPConfig.TMPPort.ToString();
                    break;
                case "RCP Port":
                    value = _copyUartIPConfig.RCPPort.ToString();
                    break;
                case "RTP Port":
                    value = _copyUartIPConfig.RTPPort.ToString();
                    break;
                case "TP Port":
                    value = _copyUartIPConfig.TPPort.ToString();
                    break;
                case "DTP Port":
                    value = _copyUartIPConfig.DTPPort.ToString();
                    break;
                case "Self_Define Data Port":
                    value = _copyUartIPConfig.SelfDefineDataPort.ToString();
                    break;
                case "IP Dispatch Log Path":
                    value = this.textBoxLogSavePath.Text;
                    MainWindow.LogSavePath = value;
                    break;
                case "Slot1 PTT":
                    value = this.comboBoxSlot1PTT.SelectedValue.ToString();
                    slot1Ptt = value;
                    break;
                case "Slot2 PTT":
                    value = this.comboBoxSlot2PTT.SelectedValue.ToString();
                    slot2Ptt = value;
                    break;
            }
        }

        /// <summary>
        /// Closes without copying anything to the statics. The working copies are dropped, and the
        /// next window re-clones the committed values.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Same as Cancel: nothing is committed.
        /// </summary>
        private void ImageCloseWindow_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Always shows the radio highlight image; the other two are reset only when the type
        /// actually changes. This layout hides the RTP field and the second port grid, and binds
        /// the first grid to the radio copy.
        /// </summary>
        private void BtnRadio_Click(object sender, RoutedEventArgs e)
        {
            this.imageRadio.Source = new BitmapImage(new Uri("ImageSource\\popupbox\\mobileradio_s.png", UriKind.RelativeOrAbsolute));

            if (selectedConnectionType != SelectedConnectionType.USB)
            {
                selectedConnectionType = SelectedConnectionType.USB;
                this.imgUartIP.Source = new BitmapImage(new Uri("ImageSource\\popupbox\\uartIp_nor.png", UriKind.RelativeOrAbsolute));
                this.imageRepeaterRadio.Source = new BitmapImage(new Uri("ImageSource\\popupbox\\repeater_nor.png", UriKind.RelativeOrAbsolute));
            }

            this.labelRTPPort1.Visibility = Visibility.Hidden;
            this.textBoxRTPPort1.Visibility = Visibility.Hidden;
            this.GridPort2.Visibility = Visibility.Hidden;
            this.GridPort1.DataContext = _copyRadioConfig;
        }

        /// <summary>
        /// UartIP layout: shows the RTP field for the single port grid, which is bound to the
        /// UartIP copy.
        /// </summary>
        private void BtnUartIP_Click(object sender, RoutedEventArgs e)
        {
            this.imgUartIP.Source = new BitmapImage(new Uri("ImageSource\\popupbox\\uartIp_s.png", UriKind.RelativeOrAbsolute));

            if (selectedConnectionType != SelectedConnectionType.UartIP)
            {
                selectedConnectionType = SelectedConnectionType.UartIP;
                this.imageRadio.Source = new BitmapImage(new Uri("ImageSource\\popupbox\\mobileradio_nor.png", UriKind.RelativeOrAbsolute));
                this.imageRepeaterRadio.Source = new BitmapImage(new Uri("ImageSource\\popupbox\\repeater_nor.png", UriKind.RelativeOrAbsolute));
            }

            this.labelRTPPort1.Visibility = Visibility.Visible;
            this.textBoxRTPPort1.Visibility = Visibility.Visible;
            this.GridPort2.Visibility = Visibility.Hidden;
            this.GridPort1.DataContext = _copyUartIPConfig;
        }

        /// <summary>
        /// Repeater layout: shows both grids, each bound to its own repeater copy, with the RTP
        /// field visible.
        /// </summary>
        private void BtnRepeaterRadio_Click(object sender, RoutedEventArgs e)
        {
            this.imageRepeaterRadio.Source = new BitmapImage(new Uri("ImageSource\\popupbox\\repeater_s.png", UriKind.RelativeOrAbsolute));

            if (selectedConnectionType != SelectedConnectionType.IP)
            {
                selectedConnectionType = SelectedConnectionType.IP;
                this.imgUartIP.Source = new BitmapImage(new Uri("ImageSource\\popupbox\\uartIp_nor.png", UriKind.RelativeOrAbsolute));
                this.imageRadio.Source = new BitmapImage(new Uri("ImageSource\\popupbox\\mobileradio_nor.png", UriKind.RelativeOrAbsolute));
            }

            this.labelRTPPort1.Visibility = Visibility.Visible;
            this.textBoxRTPPort1.Visibility = Visibility.Visible;
            this.GridPort2.Visibility = Visibility.Visible;
            this.GridPort1.DataContext = _copyRepeaterPort1Config;
            this.GridPort2.DataContext = _copyRepeaterPort2Config;
        }

        /// <summary>
        /// Enter handlers switch an option to its highlight image only if it is not the selected
        /// one. For example, with UartIP selected, entering the radio image highlights it, while
        /// entering the UartIP image changes nothing.
        /// </summary>
        private void imageRadio_MouseEnter(object sender, MouseEventArgs e)
        {
            if (selectedConnectionType != SelectedConnectionType.USB)
            {
                this.imageRadio.Source = new BitmapImage(new Uri("ImageSource\\popupbox\\mobileradio_s.png", UriKind.RelativeOrAbsolute));
            }
        }

        private void imageUartIP_MouseEnter(object sender, MouseEventArgs e)
        {
            if (selectedConnectionType != SelectedConnectionType.UartIP)
            {
                this.imgUartIP.Source = new BitmapImage(new Uri("ImageSource\\popupbox\\uartIp_s.png", UriKind.RelativeOrAbsolute));
            }
        }

        private void imageRepeaterRadio_MouseEnter(object sender, MouseEventArgs e)
        {
            if (selectedConnectionType != SelectedConnectionType.IP)
            {
                this.imageRepeaterRadio.Source = new BitmapImage(new Uri("ImageSource\\popupbox\\repeater_s.png", UriKind.RelativeOrAbsolute));
            }
        }

        /// <summary>
        /// Leave handlers restore the normal image only for options that are not selected. The
        /// selected option keeps the highlight its click handler set.
        /// </summary>
        private void imageRadio_MouseLeave(object sender, MouseEventArgs e)
        {
            if (selectedConnectionType != SelectedConnectionType.USB)
            {
                this.imageRadio.Source = new BitmapImage(new Uri("ImageSource\\popupbox\\mobileradio_nor.png", UriKind.RelativeOrAbsolute));
            }
        }

        private void imageUartIP_MouseLeave(object sender, MouseEventArgs e)
        {
            if (selectedConnectionType != SelectedConnectionType.UartIP)
            {
                this.imgUartIP.Source = new BitmapImage(new Uri("ImageSource\\popupbox\\uartIp_nor.png", UriKind.RelativeOrAbsolute));
            }
        }

        private void imageRepeaterRadio_MouseLeave(object sender, MouseEventArgs e)
        {
            if (selectedConnectionType != SelectedConnectionType.IP)
            {
                this.imageRepeaterRadio.Source = new BitmapImage(new Uri("ImageSource\\popupbox\\repeater_nor.png", UriKind.RelativeOrAbsolute));
            }
        }
    }
}
