/*
 * Shared helpers for the dispatch UI: status strings, file paths under the application folder,
 * input limiters called with a TextBox and its change, and an error log. The limiters correct
 * TextBox.Text in place. They catch their own failures and append them to the error log file
 * rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Media;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace IP_Dispatch.src
{
    public class UtilTools
    {
        public const string WAIT_FOR_CONNECTION = "Waiting for device to connect...";
        public const string DISCONNECTION = "Please connect to Dispatch Station!";

        /// <summary>
        /// ConditionalWeakTable keys on the TextBox without keeping it alive, so a remembered last
        /// valid text disappears with its control.
        /// </summary>
        private static ConditionalWeakTable<object, string> tempInput = new ConditionalWeakTable<object, string>();//每个输入框各自最后一次合法的输入
        
        /// <summary>
        /// Application path
        /// </summary>
        public static string SetupPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;

        // 联系人信息存储文件的路径全称
        public static string ContactInfoXmlPath = SetupPath + "ContactInfo.xml";

        // 错误日志文件的路径全称
        public static string ErrorLogPath = SetupPath + "IP_Dispatch_ErrorLog.txt";

        public static string DisconnectionImage = "ImageSource\\top\\bg_dis.png";
        public static string ConnectionImage = "ImageSource\\top\\bg_con.png";


        /// <summary>
        /// 界面输入字符串的控制中英文最大长度
        /// </summary>
        /// <param name="textbox">输入框</param>
        /// <param name="maxLength">英文最大输入长度</param>
        public static void LimitTextInputLength(TextBox textbox, int maxLength)
        {
            try
            {
                int len = 0;
                int fitLength = 0;//不超过最大长度的前缀字符数
                for (int i = 0; i < textbox.Text.Length; i++)
                {
                    // A character whose Encoding.Default bytes number more than one counts as
                    // width 2, otherwise 1. With maxLength 5, "ab" followed by two wide characters
                    // gives running widths 1, 2, 4, 6, so len ends at 6 and fitLength at 3.
                    byte[] byte_num = System.Text.Encoding.Default.GetBytes(textbox.Text.Substring(i, 1));

                    if (byte_num.Length > 1)
                    {
                        len += 2;
                    }
                    else
                    {
                        len += 1;
                    }
                    // fitLength holds the longest prefix that still fits and stops growing once
                    // len passes the limit.
                    if (len <= maxLength)
                    {
                        fitLength = i + 1;
                    }
                }

                if (len <= maxLength)
                {
                    // Remove comes first because ConditionalWeakTable.Add throws if the key
                    // already exists.
                    tempInput.Remove(textbox);
                    tempInput.Add(textbox, textbox.Text);
                }

                if (len > maxLength)
                {
                    string lastInput;
                    // Over the limit, the box gets back its last remembered valid text. If none
                    // was stored yet, it is cut to the fitting prefix, for example the first 3
                    // characters above.
                    textbox.Text = tempInput.TryGetValue(textbox, out lastInput) ? lastInput : textbox.Text.Substring(0, fitLength);
                }
            }
            catch (Exception ex)
            {
                UtilTools.WriteErrorLog("LimitTextInputLength()    " + ex);
            }
        }


        /// <summary>
        /// 限制textbox输入只能为数字，并且在min-max范围内
        /// </summary>
        /// <param name="textBox">输入框控件</param>
        /// <param name="e">类型变化控件</param>
        /// <param name="min">最小值</param>
        /// <param name="max">最大值</param>
        public static void LimitTextBoxInput(TextBox textBox, TextChangedEventArgs e, int min, int max)
        {
            try
            {
                // Spaces are stripped and the caret is moved to the end before any check.
                textBox.Text = textBox.Text.Replace(" ", "");
                textBox.SelectionStart = textBox.Text.Length;
                // Empty text passes so the user can clear the box. A lone "-" passes only when the
                // range allows negatives.
                if (textBox.Text == "") return;
                if (textBox.Text == "-" && min < 0) return;//负数范围允许先输入负号
                TextChange[] changes = new TextChange[e.Changes.Count];
                e.Changes.CopyTo(changes, 0);
                // Only the first change is examined. Its offset and added length locate the
                // just-typed characters to remove.
                int Offset = changes[0].Offset;
                if (changes[0].AddedLength > 0)
                {
                    int Num = 0;
                    // Text that does not parse as int, such as letters, a second "-", or a value
                    // beyond int range, has the typed characters removed, and the caret is left
                    // where they were.
                    if (!int.TryParse(textBox.Text, out Num))
                    {
                        textBox.Text = textBox.Text.Remove(Offset, changes[0].AddedLength);
                        textBox.Select(Offset, 0);
                    }
                    else
                    {
                        // Keeps an out-of-range value while more digits could still bring it into
                        // range. With min 10 and max 99, typing "5" gives 5 < 10 but 50 <= 99, so
                        // it stays. With min 1 and max 9, "12" is above 9 and not negative, so it
                        // is removed. The 10L multiplication avoids int overflow.
                        if ((Num < min && (Num <= 0 || Num * 10L > max)) || (Num > max && (Num >= 0 || Num * 10L < min)))//再输入数字也无法回到范围内时才删除
                        {
                            textBox.Text = textBox.Text.Remove(Offset, changes[0].AddedLength);
                            textBox.Select(Offset, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UtilTools.WriteErrorLog("LimitTextBoxInput()    " + ex);
            }

        }

        /// <summary>
        /// Same rules as LimitTextBoxInput but parsed as double, so text such as "3.5" is accepted
        /// and the ten-times test uses floating point.
        /// </summary>
        public static void LimitTextBoxInputDouble(TextBox textBox, TextChangedEventArgs e, int min, int max)
        {
            try
            {
                textBox.Text = textBox.Text.Replace(" ", "");
                textBox.SelectionStart = textBox.Text.Length;
                if (textBox.Text == "") return;
                if (textBox.Text == "-" && min < 0) return;//负数范围允许先输入负号
                TextChange[] changes = new TextChange[e.Changes.Count];
                e.Changes.CopyTo(changes, 0);
                int Offset = changes[0].Offset;
                if (changes[0].AddedLength > 0)
                {
                    double Num = 0;
                    if (!double.TryParse(textBox.Text, out Num))
                    {
                        textBox.Text = textBox.Text.Remove(Offset, changes[0].AddedLength);
                        textBox.Select(Offset, 0);
                    }
                    else
                    {
                        if ((Num < min && (Num <= 0 || Num * 10 > max)) || (Num > max && (Num >= 0 || Num * 10 < min)))//再输入数字也无法回到范围内时才删除
                        {
                            textBox.Text = textBox.Text.Remove(Offset, changes[0].AddedLength);
                            textBox.Select(Offset, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UtilTools.WriteErrorLog("LimitTextBoxInputDouble()    " + ex);
            }

        }

        /// <summary>
        /// 将出错的函数及异常追加到错误日志
        /// </summary>
        /// <param name="errorFunction">出错的函数及异常</param>
        public static void WriteErrorLog(string errorFunction)
        {
            try
            {
                // Each entry is one line: local timestamp, four spaces, then the message. Any
                // write failure is swallowed, so logging never throws to the caller.
                File.AppendAllText(ErrorLogPath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "    " + errorFunction + Environment.NewLine);
            }
            catch (Exception)
            {
            }
        }
    }
}
