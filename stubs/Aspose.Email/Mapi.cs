// Stand-in for Aspose.Email's MAPI items (a paid library that no registry here serves): plain
// settable data with just the members that getStringFromMessage reads.
using System;
using System.Collections.Generic;

namespace Aspose.Email
{
    public class MailAddress
    {
        public string Address { get; set; }
        public string DisplayName { get; set; }
    }

    public class MailAddressCollection : List<MailAddress>
    {
    }
}

namespace Aspose.Email.Mapi
{
    public class MapiAttachment
    {
        public string FileName { get; set; }
        public byte[] Content { get; set; }
    }

    /// <summary>
    /// This stub has no way to read a message: every value is only what a caller sets.
    /// Aspose.Email's MapiMessage is read from a file or stream through its static Load methods.
    /// </summary>
    public class MapiMessage
    {
        public List<MapiAttachment> Attachments { get; set; }
        public MailAddressCollection DisplayTo { get; set; }
        public MailAddressCollection DisplayCc { get; set; }
        public string Body { get; set; }
        public string Subject { get; set; }
        public string SenderName { get; set; }
        public string SenderEmailAddress { get; set; }
        public DateTime DeliveryTime { get; set; }
    }

    public class MapiCalendar
    {
        public string Body { get; set; }
        public string BodyHtml { get; set; }
        public string Subject { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string Location { get; set; }
    }

    public class MapiContact
    {
        public MapiContactElectronicAddresses ElectronicAddresses { get; set; }
        public MapiContactTelephones Telephones { get; set; }
        public MapiContactNameInfo NameInfo { get; set; }
        public MapiContactPersonalInfo PersonalInfo { get; set; }
        public MapiContactPhysicalAddresses PhysicalAddresses { get; set; }
    }

    public class MapiContactElectronicAddresses
    {
        public MapiContactElectronicAddress DefaultEmailAddress { get; set; }
    }

    public class MapiContactElectronicAddress
    {
        public string EmailAddress { get; set; }
        public string DisplayName { get; set; }
    }

    public class MapiContactTelephones
    {
        public string DefaultTelephoneNumber { get; set; }
        public string MobileTelephoneNumber { get; set; }
    }

    public class MapiContactNameInfo
    {
        public string DisplayName { get; set; }
        public string GivenName { get; set; }
        public string MiddleName { get; set; }
        public string Nickname { get; set; }
        public string Surname { get; set; }
    }

    public class MapiContactPersonalInfo
    {
        public string Gender { get; set; }
    }

    public class MapiContactPhysicalAddresses
    {
        public MapiContactPhysicalAddress HomeAddress { get; set; }
        public MapiContactPhysicalAddress WorkAddress { get; set; }
        public MapiContactPhysicalAddress OtherAddress { get; set; }
    }

    public class MapiContactPhysicalAddress
    {
        public string Address { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string CountryCode { get; set; }
        public string PostalCode { get; set; }
        public string StateOrProvince { get; set; }
        public string Street { get; set; }
    }
}
