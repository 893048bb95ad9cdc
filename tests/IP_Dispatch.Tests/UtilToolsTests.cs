/*
 * Checks that a failed contact-store call writes a line to the error log holding the call's
 * signature text and the file path.
 */
using System;
using System.IO;
using IP_Dispatch.src;
using Xunit;

namespace IP_Dispatch.Tests
{
    public class UtilToolsTests
    {
        [Fact]
        public void WriteErrorLog_RecordsTheFailingCall()
        {
            // A fresh GUID name makes sure the path points at no existing file.
            string missingFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");

            XmlControl.AddContactInfo(missingFile, new ContactInfo { RadioId = "1001", RadioAlias = "Truck 1" });

            Assert.Contains(File.ReadAllLines(UtilTools.ErrorLogPath),
                line => line.Contains("AddRadioInfo(string xmlPath, ContactInfo contact)") && line.Contains(missingFile));
        }
    }
}
