/*
 * Lets the user create or edit one contact in a window that takes the main window's size and
 * position. The caller sets the static CurrentContactInfo first: null opens an empty Group
 * contact, and otherwise the window edits a deep clone, so the original stays unchanged until OK.
 * The clone is the only item in a collection that serves as the grid's data context, and the
 * call-type combo box and id text box write into it. On OK the clone is checked against the
 * dispatcher id, against empty fields and against the shared MainWindow.ContactInfoList, and is
 * then placed in that list and written to the contact XML file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IP_Dispatch.src;
using System.Collections.ObjectModel;
using ADKCoreEngine_CLR;

namespace IP_Dispatch
{
    /// <summary>
    /// ConfigRadioInfoWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ConfigRadioInfoWindow : Window
    {
        /// <summary>
        /// Set by the caller before the window is built: null means create, and a value means
        /// modify. In modify mode it stays the reference to the listed entry that btnOK_Click
        /// replaces and compares against.
        /// </summary>
        public static ContactInfo CurrentContactInfo;

        /// <summary>
        /// The fixed id that the All Call type shows and locks, compared as a string with RadioId.
        /// </summary>
        private const string ALL_CALL = "16777215";
        /// <summary>
        /// The edited copy; all validation and saving read from it rather than from the controls.
        /// </summary>
        private ContactInfo copyCurrentContactInfo;
        private ControlType controlType;
        /// <summary>
        /// Holds only the copy, so the bound controls and textBoxTargetID_TextChanged find it at
        /// index 0.
        /// </summary>
        private ObservableCollection<ContactInfo> _contactInfoCollection = new ObservableCollection<ContactInfo>();
        public ConfigRadioInfoWindow()
        {
            InitializeComponent();
            // Taking the main window's size and position makes this window sit exactly over it.
            this.Width = MainWindow.MainWindowWidth;
            this.Height = MainWindow.MainWindowHeight;
            Top = MainWindow.MainWindowTop;
            Left = MainWindow.MainWindowLeft;
            FillRadioInfo();
        }

        private void FillRadioInfo()
        {
            if (CurrentContactInfo == null)
            {
                controlType = ControlType.NewTerminal;
                labelTitle.Content = "New Contact";
                // The copy exists before SelectedIndex changes because
                // comboBoxCallType_SelectionChanged writes into it.
                copyCurrentContactInfo = new ContactInfo();
                copyCurrentContactInfo.Call_Type = CallType.CallType_Group;
                comboBoxCallType.SelectedIndex = 0;
            }
            else
            {
                // A deep clone lets Cancel close the window without touching the listed contact.
                copyCurrentContactInfo = CurrentContactInfo.DeepClone();
                // Index order is 0 Group, 1 Private, 2 All Call, the same order
                // comboBoxCallType_SelectionChanged reads.
                switch (copyCurrentContactInfo.Call_Type)
                {
                    case CallType.CallType_Group:
                        comboBoxCallType.SelectedIndex = 0;
                        break;
                    case CallType.CallType_Private:
                        comboBoxCallType.SelectedIndex = 1;
                        break;
                    case CallType.CallType_AllCall: 
                        comboBoxCallType.SelectedIndex = 2;
                        break;
                }
                controlType = ControlType.ModifyTerminal;
                labelTitle.Content = "Modify Contact";
            }
          
            BindRadioInfo();
        }

        private void BindRadioInfo()
        {
            _contactInfoCollection.Add(copyCurrentContactInfo);
            grid.DataContext = _contactInfoCollection;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {            
                // The dispatcher's own device id cannot be used as a contact id.
                if (copyCurrentContactInfo.RadioId == MainWindow.DispatcherDeviceId.ToString())
                {
                    MainWindow.mainWin.ShowMessageBox("RadioId is existed!");
                    return;
                }
                if (copyCurrentContactInfo.RadioId == "" || copyCurrentContactInfo.RadioId == null)
                {
                    MainWindow.mainWin.ShowMessageBox("RadioId cannot be empty!");
                    return;
                }
                if (copyCurrentContactInfo.RadioAlias == "" || copyCurrentContactInfo.RadioAlias == null)
                {
                    MainWindow.mainWin.ShowMessageBox("RadioAlias cannot be empty!");
                    return;
                }
                // Only one All Call contact may exist when adding; modify mode skips this check.
                if (copyCurrentContactInfo.Call_Type == CallType.CallType_AllCall && controlType == ControlType.NewTerminal)
                {
                    foreach (ContactInfo con in MainWindow.ContactInfoList)
                    {
                        if (con.Call_Type == CallType.CallType_AllCall)
                        {
                            MainWindow.mainWin.ShowMessageBox("All Call contact is existed!");
                            return;
                        }
                    }
                }
                foreach (ContactInfo con in MainWindow.ContactInfoList)
                {
                    // The pair of id and call type must be unique. In modify mode, if neither
                    // changed, every entry is skipped, because the only match would be the contact
                    // itself. For example, changing 100 Group to 100 Private while 100 Private is
                    // already listed fails at the next check.
                    if (controlType == ControlType.ModifyTerminal && copyCurrentContactInfo.RadioId == CurrentContactInfo.RadioId && copyCurrentContactInfo.Call_Type == CurrentContactInfo.Call_Type)
                    {
                        continue;
                    }
                    if (copyCurrentContactInfo.RadioId == con.RadioId && copyCurrentContactInfo.Call_Type == con.Call_Type)
                    {
                        MainWindow.mainWin.ShowMessageBox("RadioId is existed!");
                        return;
                    }
                }
                foreach (ContactInfo con in MainWindow.ContactInfoList)
                {
                    // Aliases must be unique across all contacts; an unchanged alias in modify
                    // mode skips the whole check.
                    if (controlType == ControlType.ModifyTerminal && copyCurrentContactInfo.RadioAlias == CurrentContactInfo.RadioAlias)
                    {
                        continue;
                    }
                    if (copyCurrentContactInfo.RadioAlias == con.RadioAlias)
                    {
                        MainWindow.mainWin.ShowMessageBox("RadioAlias is existed!");
                        return;
                    }
                }

                if (controlType == ControlType.NewTerminal)
                {
                    MainWindow.ContactInfoList.Add(copyCurrentContactInfo);
                    XmlControl.AddContactInfo(UtilTools.ContactInfoXmlPath, copyCurrentContactInfo);
                    MainWindow.mainWin.UpdateListCount();
                    this.Close();
                }
                else
                {
                    // If the original is no longer in the list, nothing is saved, but the window
                    // still closes.
                    if (MainWindow.ContactInfoList.Contains(CurrentContactInfo))
                    {
                        // Inserting at the old index and then removing the old entry makes the
                        // edited contact keep its place in the list.
                        MainWindow.ContactInfoList.Insert(MainWindow.ContactInfoList.IndexOf(CurrentContactInfo), copyCurrentContactInfo);
                        MainWindow.ContactInfoList.Remove(CurrentContactInfo);

                        if (CurrentContactInfo.RadioId == copyCurrentContactInfo.RadioId)
                        {
                            // The count is taken after the swap, so 2 means another contact shares
                            // this id under a different call type, such as 100 Group beside 100
                            // Private. In that case the XML update goes through
                            // ModifyRadioInfoByRadioId_CallType; otherwise ModifyRadioInfo is
                            // given the old id.
                            if (RadioIdCount(copyCurrentContactInfo.RadioId) == 2)
                            {
                                XmlControl.ModifyRadioInfoByRadioId_CallType(UtilTools.ContactInfoXmlPath, copyCurrentContactInfo);
                            }
                            else
                            {
                                XmlControl.ModifyRadioInfo(UtilTools.ContactInfoXmlPath, CurrentContactInfo.RadioId, copyCurrentContactInfo);
                            }
                        }
                        else
                        {
                            // A changed id is saved as a delete of the old entry followed by an
                            // add of the new one.
                            XmlControl.DeleteContactInfo(UtilTools.ContactInfoXmlPath, CurrentContactInfo);
                            XmlControl.AddContactInfo(UtilTools.ContactInfoXmlPath, copyCurrentContactInfo);
                        }
                    }
                    this.Close();
                }  
            }
            catch (Exception ea)
            {
                // Failures are only logged with the window name, and the window stays open.
                UtilTools.WriteErrorLog( this.Name+".btnOK_Click()    " +ea);
            }
        }

        /// <summary>
        /// Counts the entries in MainWindow.ContactInfoList with exactly this id, whatever their
        /// call type.
        /// </summary>
        private int RadioIdCount(string radioId)
        {
            int count = 0;
            foreach (ContactInfo con in MainWindow.ContactInfoList)
            {
                if (con.RadioId == radioId)
                {
                    count++;
                }
            }
            return count;

        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void ImageMiniSize_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void ImageCloseWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        private void textBoxTargetID_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // The text box inherits the grid's data context, so the bound collection and its
                // single contact are reached through it.
                TextBox text = sender as TextBox;
                ObservableCollection<ContactInfo> collection = (ObservableCollection<ContactInfo>)text.DataContext;
                ContactInfo contactInfo = collection[0];
                // Both limits start at 1: All Call allows up to the ALL_CALL value, and the other
                // types stop at a lower bound.
                if (contactInfo.Call_Type == CallType.CallType_AllCall)
                {
                    UtilTools.LimitTextBoxInput(text, e, 1, 16777215);
                }
                else
                {
                    UtilTools.LimitTextBoxInput(text, e, 1, 16776415);
                }
            }
            catch (Exception ec)
            {
                // Errors here, such as a missing or differently typed data context, are only
                // written to the console.
                Console.WriteLine(ec);
            }
        }

        private void comboBoxCallType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (comboBoxCallType.SelectedIndex)
            {
                case 0:
                    copyCurrentContactInfo.Call_Type = CallType.CallType_Group;
                    // When leaving All Call, an id still equal to ALL_CALL goes back to the
                    // original contact's id in modify mode, or to 1 for a new contact.
                    if (controlType == ControlType.ModifyTerminal && copyCurrentContactInfo.RadioId == ALL_CALL)
                    {
                        copyCurrentContactInfo.RadioId = CurrentContactInfo.RadioId;
                    }
                    if (controlType == ControlType.NewTerminal && copyCurrentContactInfo.RadioId == ALL_CALL)
                    {
                        copyCurrentContactInfo.RadioId = "1";
                    }
                    textBoxTargetID.IsEnabled = true;
                    break;
                case 1:
                    copyCurrentContactInfo.Call_Type = CallType.CallType_Private;
                    // Same id restore as for Group, so a Private contact never keeps the All Call
                    // id.
                    if (controlType == ControlType.ModifyTerminal && copyCurrentContactInfo.RadioId == ALL_CALL)
                    {
                        copyCurrentContactInfo.RadioId = CurrentContactInfo.RadioId;
                    }
                    if (controlType == ControlType.NewTerminal && copyCurrentContactInfo.RadioId == ALL_CALL)
                    {
                        copyCurrentContactInfo.RadioId = "1";
                    }
                    textBoxTargetID.IsEnabled = true;
                    break;
                case 2:
                    copyCurrentContactInfo.Call_Type = CallType.CallType_AllCall;
                    // All Call forces the fixed id into the box and disables it, so the user
                    // cannot edit the id.
                    textBoxTargetID.Text = ALL_CALL;
                    textBoxTargetID.IsEnabled = false;
                    break;
            }
        }

        /// <summary>
        /// Chosen once in FillRadioInfo from whether CurrentContactInfo was null, and it decides
        /// which duplicate checks are skipped and whether OK adds or replaces.
        /// </summary>
        private enum ControlType
        {
            NewTerminal,
            ModifyTerminal
        }
    }


}
