/*
 * Persists contacts in an XML file whose Config root holds one element per contact, with RadioId,
 * RadioAlias, CallType (the enum's integer value) and IsStored ("True"/"False") attributes. Each
 * method loads the whole file, changes it and saves it back, so calls share no state beyond the
 * file. Loading appends to MainWindow.ContactInfoList and raises MainWindow.CommonsCount for each
 * stored entry, adding to whatever those already hold. Load, add and delete log exceptions and
 * return; the modify methods let them reach the caller.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Collections.Generic;
using System.IO;

using ADKCoreEngine_CLR;


namespace IP_Dispatch.src
{
    public class XmlControl
    {
        /// <summary>
        /// 创建XML配置文件
        /// </summary>
        /// <param name="xmlFile">XML配置文件名</param>
        public static void CreateXMLConfiguration(String xmlFile)
        {
            // An existing file is left untouched, even if it has no Config root.
            if (File.Exists(xmlFile) == false)
            {
                XDocument xDoc;
                // The stream only creates an empty file and is closed before Save writes the
                // document to the same path; nothing is written through the stream.
                using (FileStream stream = new FileStream(xmlFile, FileMode.Create))
                {
                    XElement xElement = new XElement("Config");
                    xDoc = new XDocument(xElement);
                }

                xDoc.Save(xmlFile);
            }
        }

        /// <summary>
        /// 加载XML配置文件信息
        /// </summary>
        /// <param name="xmlPath">XML配置文件路径</param>
        public static void LoadXmlData(string xmlPath)
        {
            try
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.XmlResolver = null;
                xDoc.Load(xmlPath);

                // SelectSingleNode returns null when the root is not Config, and the exception
                // that follows is caught and logged below.
                XmlNode xRoot = xDoc.SelectSingleNode("Config");
                XmlNodeList childNodes = xRoot.ChildNodes;
                foreach (XmlNode xNode in childNodes)
                {
                    XmlElement xEle = (XmlElement)xNode;

                    string id = xEle.GetAttribute("RadioId");
                    // GetAttribute returns an empty string for a missing attribute, so elements
                    // without RadioId are skipped.
                    if (id == "")
                    {
                        continue;
                    }

                    string name = xEle.GetAttribute("RadioAlias");
                    // int.Parse throws on a missing or non-numeric CallType, which ends the whole
                    // load rather than just this entry.
                    CallType calltype = (CallType)int.Parse(xEle.GetAttribute("CallType"));
                    // The comparison is with the exact text bool.ToString writes, so any other
                    // value, including "true", reads as false.
                    bool isStored = xEle.GetAttribute("IsStored") == "True";

                    ContactInfo radio = new ContactInfo();
                    radio.RadioId = id;
                    radio.RadioAlias = name;
                    radio.IsStored = isStored;
                    radio.Call_Type = calltype;

                    if (isStored)
                    {
                        MainWindow.CommonsCount++;
                    }

                    //将数据添加到列表中
                    MainWindow.ContactInfoList.Add(radio);
                }
            }
            catch (Exception ex)
            {
                UtilTools.WriteErrorLog("LoadXmlData(string xmlPath)    " + ex);
            }
        }

        /// <summary>
        /// 将配置信息添加到XML文件中
        /// </summary>
        /// <param name="xmlPath">XML配置文件路径</param>
        /// <param name="contact">  要添加的节点信息 </param>
        public static void AddContactInfo(string xmlPath, ContactInfo contact)
        {
            try
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.XmlResolver = null;
                xDoc.Load(xmlPath);

                XmlNode xRoot = xDoc.SelectSingleNode("Config");
                // The new element is appended after the existing ones, and no check is made for an
                // entry with the same RadioId.
                XmlElement xEle = xDoc.CreateElement("ContactInfo");
                xEle.SetAttribute("RadioId", contact.RadioId);
                xEle.SetAttribute("RadioAlias", contact.RadioAlias);
                xEle.SetAttribute("CallType", ((int)contact.Call_Type).ToString());
                xEle.SetAttribute("IsStored", contact.IsStored.ToString());

                xRoot.AppendChild(xEle);
                xDoc.Save(xmlPath);
            }
            catch (Exception ex)
            {
                UtilTools.WriteErrorLog("AddRadioInfo(string xmlPath, ContactInfo contact)    " + ex);
            }
        }

        /// <summary>
        /// 将配置信息从XML文件中删除
        /// </summary>
        /// <param name="xmlPath">XML配置文件路径</param>
        /// <param name="contact">  要删除的节点信息 </param>
        public static void DeleteContactInfo(string xmlPath, ContactInfo contact)
        {

            try
            {
                XDocument xDoc = XDocument.Load(xmlPath);

                // The elements are copied to a list first, so removing one does not disturb the
                // loop; every entry whose RadioId and RadioAlias both match is removed, not only
                // the first.
                List<XElement> contactInfoList = xDoc.Element("Config").Elements("ContactInfo").ToList();
                for (int i = 0; i < contactInfoList.Count; i++)
                {
                    // Attribute returns null when the attribute is missing, so an element lacking
                    // either one throws here and nothing is saved.
                    if (contactInfoList[i].Attribute("RadioId").Value == contact.RadioId &&
                        contactInfoList[i].Attribute("RadioAlias").Value == contact.RadioAlias)
                    {
                        contactInfoList[i].Remove();
                    }
                }
                xDoc.Save(xmlPath);
            }
            catch (Exception ex)
            {
                UtilTools.WriteErrorLog("DeleteRadioInfo(string xmlPath, ContactInfo contact)    " + ex);
            }
        }

        /// <summary>
        /// 修改XML配置文件中某个节点配置信息
        /// </summary>
        /// <param name="xmlPath">XML配置文件路径</param>
        /// <param name="radioId">  要修改的Radio I D </param>
        /// <param name="contact">  存储要修改的信息 </param>
        public static void ModifyRadioInfo(string xmlPath, string radioId, ContactInfo contact)
        {
            XmlDocument xDoc = new XmlDocument();
            xDoc.XmlResolver = null;
            xDoc.Load(xmlPath);

            XmlNode xRoot = xDoc.SelectSingleNode("Config");
            XmlNodeList xNodeList = xRoot.ChildNodes;
            foreach (XmlNode xNode in xNodeList)
            {
                XmlElement xEle = (XmlElement)xNode;
                // The first element with the old radioId gets all four attributes overwritten,
                // which lets the id itself change; if none matches, the file is saved unchanged.
                if (xEle.GetAttribute("RadioId") == radioId)
                {
                    xEle.SetAttribute("RadioId", contact.RadioId);
                    xEle.SetAttribute("RadioAlias", contact.RadioAlias);
                    xEle.SetAttribute("CallType", ((int)contact.Call_Type).ToString());     //枚举数据类型转化为int类型
                    xEle.SetAttribute("IsStored", contact.IsStored.ToString());

                    break;
                }
            }

            xDoc.Save(xmlPath);
        }

        /// <summary>
        /// Works like ModifyRadioInfo, but the match key is the RadioId and CallType pair taken
        /// from contact itself, so only the alias and IsStored can actually change.
        /// </summary>
        public static void ModifyRadioInfoByRadioId_CallType(string xmlPath, ContactInfo contact)
        {
            XmlDocument xDoc = new XmlDocument();
            xDoc.XmlResolver = null;
            xDoc.Load(xmlPath);

            XmlNode xRoot = xDoc.SelectSingleNode("Config");
            XmlNodeList xNodeList = xRoot.ChildNodes;
            foreach (XmlNode xNode in xNodeList)
            {
                XmlElement xEle = (XmlElement)xNode;
                if (xEle.GetAttribute("RadioId") == contact.RadioId)
                {
                    // CallType is compared as integer text; for example, an enum value of 2
                    // matches the attribute "2".
                    if (xEle.GetAttribute("CallType") == ((int)contact.Call_Type).ToString())
                    {
                        xEle.SetAttribute("RadioId", contact.RadioId);
                        xEle.SetAttribute("RadioAlias", contact.RadioAlias);
                        xEle.SetAttribute("CallType", ((int)contact.Call_Type).ToString());     //枚举数据类型转化为int类型
                        xEle.SetAttribute("IsStored", contact.IsStored.ToString());

                        break;
                    }
                }
            }

            xDoc.Save(xmlPath);
        }

        /// <summary>
        /// Only IsStored is updated, on the first element matching both radioId and the alias in
        /// contact; contact's own RadioId is not used.
        /// </summary>
        public static void ModifyRadioInfoIsStored(string xmlPath, string radioId, ContactInfo contact)
        {
            XmlDocument xDoc = new XmlDocument();
            xDoc.XmlResolver = null;
            xDoc.Load(xmlPath);

            XmlNode xRoot = xDoc.SelectSingleNode("Config");
            XmlNodeList xNodeList = xRoot.ChildNodes;
            foreach (XmlNode xNode in xNodeList)
            {
                XmlElement xEle = (XmlElement)xNode;
                if (xEle.GetAttribute("RadioId") == radioId && xEle.GetAttribute("RadioAlias") == contact.RadioAlias)
                {
                    xEle.SetAttribute("IsStored", contact.IsStored.ToString());

                    break;
                }
            }

            xDoc.Save(xmlPath);
        }
    }
}
