/*
 * Runs each XmlControl write against a real ContactInfo.xml in a temporary folder and reads the
 * result back with LINQ to XML. Contacts are ContactInfo elements under a Config root, with
 * RadioId, RadioAlias, CallType and IsStored attributes. The tests fix which stored contacts each
 * call matches: by RadioId, by id and alias, or by id and call type. They also check that the
 * other contacts keep their values and file order.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ADKCoreEngine_CLR;
using IP_Dispatch.src;
using Xunit;

namespace IP_Dispatch.Tests
{
    /// <summary>
    /// The contact store, ContactInfo.xml, as the contact windows and the star call XmlControl.
    /// </summary>
    public class XmlControlTests : IDisposable
    {
        /// <summary>
        /// The folder has a GUID name. xUnit builds a new instance for each test, so every test
        /// gets its own empty store, and Dispose deletes the folder with its contents.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly string _xmlPath;

        public XmlControlTests()
        {
            Directory.CreateDirectory(_folder);
            _xmlPath = Path.Combine(_folder, "ContactInfo.xml");
            // Writes the empty store before any contact is added. On a missing file the add call
            // only logs an error, as UtilToolsTests shows.
            XmlControl.CreateXMLConfiguration(_xmlPath);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// IsStored, the star flag, defaults to false, so only the tests about the star set it.
        /// </summary>
        private static ContactInfo Contact(string radioId, string radioAlias, CallType callType, bool isStored = false)
        {
            return new ContactInfo { RadioId = radioId, RadioAlias = radioAlias, Call_Type = callType, IsStored = isStored };
        }

        /// <summary>
        /// Loads the file from disk on each call, so asserts see what was saved, in document order.
        /// </summary>
        private XElement[] StoredContacts()
        {
            return XDocument.Load(_xmlPath).Element("Config").Elements("ContactInfo").ToArray();
        }

        [Fact]
        public void AddContactInfo_StoresIdAliasCallTypeAndStar()
        {
            XmlControl.AddContactInfo(_xmlPath, Contact("1001", "Truck 1", CallType.CallType_Group, true));

            XElement stored = Assert.Single(StoredContacts());
            Assert.Equal("1001", stored.Attribute("RadioId").Value);
            Assert.Equal("Truck 1", stored.Attribute("RadioAlias").Value);
            // CallType is saved as the enum's integer value in text, not its name, and the bool is
            // saved as "True".
            Assert.Equal(((int)CallType.CallType_Group).ToString(), stored.Attribute("CallType").Value);
            Assert.Equal("True", stored.Attribute("IsStored").Value);
        }

        [Fact]
        public void ModifyRadioInfo_RewritesTheContactWithThatRadioId()
        {
            XmlControl.AddContactInfo(_xmlPath, Contact("1001", "Truck 1", CallType.CallType_Group));
            XmlControl.AddContactInfo(_xmlPath, Contact("1002", "Truck 2", CallType.CallType_Group));

            // The id passed picks the contact to change. The new contact replaces its id too, and
            // the entry keeps its first place in the file.
            XmlControl.ModifyRadioInfo(_xmlPath, "1001", Contact("2001", "Base", CallType.CallType_Private));

            XElement[] stored = StoredContacts();
            Assert.Equal(new[] { "2001", "1002" }, stored.Select(x => x.Attribute("RadioId").Value));
            Assert.Equal("Base", stored[0].Attribute("RadioAlias").Value);
            Assert.Equal(((int)CallType.CallType_Private).ToString(), stored[0].Attribute("CallType").Value);
            Assert.Equal("Truck 2", stored[1].Attribute("RadioAlias").Value);
        }

        [Fact]
        public void DeleteContactInfo_RemovesOnlyTheContactWhoseIdAndAliasBothMatch()
        {
            XmlControl.AddContactInfo(_xmlPath, Contact("1001", "Truck 1", CallType.CallType_Group));
            XmlControl.AddContactInfo(_xmlPath, Contact("1001", "Other", CallType.CallType_Private));
            XmlControl.AddContactInfo(_xmlPath, Contact("1002", "Truck 1", CallType.CallType_Private));

            // Each of the two other contacts shares only one of id and alias with the target, so
            // both must remain.
            XmlControl.DeleteContactInfo(_xmlPath, Contact("1001", "Truck 1", CallType.CallType_Group));

            XElement[] stored = StoredContacts();
            Assert.Equal(new[] { "1001/Other", "1002/Truck 1" },
                stored.Select(x => x.Attribute("RadioId").Value + "/" + x.Attribute("RadioAlias").Value));
        }

        [Fact]
        public void ModifyRadioInfoIsStored_SetsTheStarOfTheMatchingContact()
        {
            XmlControl.AddContactInfo(_xmlPath, Contact("1001", "Other", CallType.CallType_Private));
            XmlControl.AddContactInfo(_xmlPath, Contact("1001", "Truck 1", CallType.CallType_Group));

            // Both contacts have id 1001, so the match must also use the passed contact's alias or
            // call type. Only the second contact gets the star.
            XmlControl.ModifyRadioInfoIsStored(_xmlPath, "1001", Contact("1001", "Truck 1", CallType.CallType_Group, true));

            XElement[] stored = StoredContacts();
            Assert.Equal(new[] { "False", "True" }, stored.Select(x => x.Attribute("IsStored").Value));
        }

        [Fact]
        public void ModifyRadioInfoByRadioId_CallType_ChangesOnlyTheContactOfThatCallType()
        {
            XmlControl.AddContactInfo(_xmlPath, Contact("1001", "Group 1", CallType.CallType_Group));
            XmlControl.AddContactInfo(_xmlPath, Contact("1001", "Radio 1", CallType.CallType_Private));

            // Two contacts share the same id with different call types. Only the private one takes
            // the new alias and the star.
            XmlControl.ModifyRadioInfoByRadioId_CallType(_xmlPath, Contact("1001", "Radio One", CallType.CallType_Private, true));

            XElement[] stored = StoredContacts();
            Assert.Equal(new[] { "Group 1", "Radio One" }, stored.Select(x => x.Attribute("RadioAlias").Value));
            Assert.Equal(new[] { "False", "True" }, stored.Select(x => x.Attribute("IsStored").Value));
        }
    }
}
