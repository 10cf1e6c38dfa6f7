/*
 * Turns a contact, calendar item or mail message into one MD5 hex fingerprint and looks up a
 * string in hashList. Each getStringFromMessage overload joins the item's non-empty trimmed fields
 * into one string and passes it to GetMD5Hash. An unreadable field is skipped, and a failure
 * anywhere else gives an empty string. For mail messages, the bEDup* fields of the class choose
 * which parts go in, and a ref flag reports when a chosen part was empty. FindStrInHashList then
 * checks a value such as one of these fingerprints against hashList, which is shared class state
 * and is not filled here.
 */
using System;

using AppKit;
using Foundation;
using Aspose.Email.Mapi;
using System.Linq;
using System.Text;
using Aspose.Email;
using System.Security.Cryptography;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        #region Get String From Message

        private string getStringFromMessage(MapiContact mess)
        {
            // The outer catch only covers the builder and the final hash call, because every field
            // read below has its own try.
            try
            {
                // An empty field adds nothing, not even a separator, so a value's position in the
                // text does not record which field it came from.
                StringBuilder temp = new StringBuilder();
                // Each field has its own try so that a null sub-object or null string along the
                // chain makes Trim or the property access throw and skips only that field. Without
                // it, one missing field would end the whole method with "".
                try
                {
                    // The trimmed value is tested and appended, so values that differ only in
                    // leading or trailing spaces give the same fingerprint.
                    if (mess.ElectronicAddresses.DefaultEmailAddress.EmailAddress.Trim() != String.Empty)
                    {
                        temp.Append(mess.ElectronicAddresses.DefaultEmailAddress.EmailAddress.Trim());
                        temp.Append("^");
                    }
                }
                catch { }
                try
                {
                    if (mess.ElectronicAddresses.DefaultEmailAddress.DisplayName.Trim() != String.Empty)
                    {
                        temp.Append(mess.ElectronicAddresses.DefaultEmailAddress.DisplayName.Trim());
                        temp.Append("^");
                    }
                }
                catch { }
                try
                {
                    // Phone numbers are compared as text after trimming only, so "555 1234" and
                    // "5551234" give different fingerprints.
                    if (mess.Telephones.DefaultTelephoneNumber.Trim() != string.Empty)
                    {
                        temp.Append(mess.Telephones.DefaultTelephoneNumber.Trim());
                        temp.Append("^");
                    }
                }
                catch { }
                try
                {
                    if (mess.Telephones.MobileTelephoneNumber.Trim() != string.Empty)
                    {
                        temp.Append(mess.Telephones.MobileTelephoneNumber.Trim());
                        temp.Append("^");
                    }
                }
                catch { }
                try
                {
                    // The name fields go in as display name, given, middle, nickname and surname,
                    // and this order is part of the fingerprint.
                    if (mess.NameInfo.DisplayName.Trim() != string.Empty)
                    {
                        temp.Append(mess.NameInfo.DisplayName.Trim());
                        temp.Append("^");
                    }
                }
                catch { }
                try
                {
                    if (mess.NameInfo.GivenName.Trim() != string.Empty)
                    {
                        temp.Append(mess.NameInfo.GivenName.Trim());
                        temp.Append("^");
                    }
                }
                catch { }
                try
                {
                    if (mess.NameInfo.MiddleName.Trim() != string.Empty)
                    {
                        temp.Append(mess.NameInfo.MiddleName.Trim());
                        temp.Append("^");
                    }
                }
                catch { }
                try
                {
                    if (mess.NameInfo.Nickname.Trim() != string.Empty)
                    {
                        temp.Append(mess.NameInfo.Nickname.Trim());
                        temp.Append("^");
                    }
                }
                catch { }
                try
                {
                    if (mess.NameInfo.Surname.Trim() != string.Empty)
                    {
                        temp.Append(mess.NameInfo.Surname.Trim());
                        temp.Append("^");
                    }
                }
                catch { }
                try
                {
                    // Gender is turned into text with ToString before the empty check, so the
                    // value's textual form is what gets hashed.
                    if (mess.PersonalInfo.Gender.ToString().Trim() != string.Empty)
                    {
                        temp.Append(mess.PersonalInfo.Gender.ToString().Trim());
                        temp.Append("^");
                    }
                }
                catch { }
                try
                {
                    // The home address is added first, as the full address and then city, country,
                    // country code, postal code, state and street. The work and other addresses
                    // below repeat the same six-field order.
                    if (mess.PhysicalAddresses.HomeAddress.Address.Trim() != string.Empty)
                    {
                        temp.Append(mess.PhysicalAddresses.HomeAddress.Address.Trim());
                        temp.Append("^");
                    }
                }
                catch { }
                try
                {
                    if (mess.PhysicalAddresses.HomeAddress.City.Trim() != string.Empty)
                    {
                        temp.Append(mess.PhysicalAddresses.HomeAddress.City.Trim());
                        temp.Append("^");
                    }
                }
                catch { }
                try
                {
                    if (mess.PhysicalAddresses.HomeAddress.Country.Trim() != string.Empty)
                    {
                        temp.Append(mess.PhysicalAddresses.HomeAddress.Country.Trim());
                        temp.Append("^");
                    }
                }
                catch { }
                try
                {
                    if (mess.PhysicalAddresses.HomeAddress.CountryCode.Trim() != string.Empty)
                    {
                        temp.Append(mess.PhysicalAddresses.HomeAddress.CountryCode.Trim());
                        temp.Append("^");
                    }
                }
                catch { }
                try
                {
                    if (mess.PhysicalAddresses.HomeAddress.PostalCode.Trim() != string.Empty)
                    {
                        temp.Append(mess.PhysicalAddresses.HomeAddress.PostalCode.Trim());
                        temp.Append("^");
                    }
                }
                catch { }
                try
                {
                    if (mess.PhysicalAddresses.HomeAddress.StateOrProvince.Trim() != string.Empty)
                    {
                        temp.Append(mess.PhysicalAddresses.HomeAddress.StateOrProvince.Trim());
                        temp.Append("^");
                    }
                }
                catch { }
                try
                {
                    if (mess.PhysicalAddresses.HomeAddress.Street.Trim() != string.Empty)
                    {
                        temp.Append(mess.PhysicalAddresses.HomeAddress.Street.Trim());
                        temp.Append("^");
                    }
                }
                catch { }

                // Work address fields follow the home ones. A value found in both blocks is
                // therefore hashed twice, once in each position.
                try
                {
                    if (mess.PhysicalAddresses.WorkAddress.Address.Trim() != string.Empty)
                    {
                        temp.Append(mess.PhysicalAddresses.WorkAddress.Address.Trim());
                        temp.Append("^");
                    }
                }
                catch { }
                try
                {
                    if (mess.PhysicalAddresses.WorkAddress.City.Trim() != string.Empty)
                    {
                        temp.Append(mess.PhysicalAddresses.WorkAddress.City.Trim());
                        temp.Append("^");
                    }
                }
                catch { }
                try
                {
                    if (mess.PhysicalAddresses.WorkAddress.Country.Trim() != string.Empty)
                    {
                        temp.Append(mess.PhysicalAddresses.WorkAddress.Country.Trim());
                        temp.Append("^");
                    }
                }
                catch { }
                try
                {
                    if (mess.PhysicalAddresses.WorkAddress.CountryCode.Trim() != string.Empty)
                    {
                        temp.Append(mess.PhysicalAddresses.WorkAddress.CountryCode.Trim());
                        temp.Append("^");
                    }
                }
                catch { }
                try
                {
                    if (mess.PhysicalAddresses.WorkAddress.PostalCode.Trim() != string.Empty)
                    {
                        temp.Append(mess.PhysicalAddresses.WorkAddress.PostalCode.Trim());
                        temp.Append("^");
                    }
                }
                catch { }
                try
                {
                    if (mess.PhysicalAddresses.WorkAddress.StateOrProvince.Trim() != string.Empty)
                    {
                        temp.Append(mess.PhysicalAddresses.WorkAddress.StateOrProvince.Trim());
                        temp.Append("^");
                    }
                }
                catch { }
                try
                {
                    if (mess.PhysicalAddresses.WorkAddress.Street.Trim() != string.Empty)
                    {
                        temp.Append(mess.PhysicalAddresses.WorkAddress.Street.Trim());
                        temp.Append("^");
                    }
                }
                catch { }
                // The other-address block is last, so its values end the fingerprint text.
                try
                {
                    if (mess.PhysicalAddresses.OtherAddress.Address.Trim() != string.Empty)
                    {
                        temp.Append(mess.PhysicalAddresses.OtherAddress.Address.Trim());
                        temp.Append("^");
                    }
                }
                catch { }
                try
                {
                    if (mess.PhysicalAddresses.OtherAddress.City.Trim() != string.Empty)
                    {
                        temp.Append(mess.PhysicalAddresses.OtherAddress.City.Trim());
                        temp.Append("^");
                    }
                }
                catch { }
                try
                {
                    if (mess.PhysicalAddresses.OtherAddress.Country.Trim() != string.Empty)
                    {
                        temp.Append(mess.PhysicalAddresses.OtherAddress.Country.Trim());
                        temp.Append("^");
                    }
                }
                catch { }
                try
                {
                    if (mess.PhysicalAddresses.OtherAddress.CountryCode.Trim() != string.Empty)
                    {
                        temp.Append(mess.PhysicalAddresses.OtherAddress.CountryCode.Trim());
                        temp.Append("^");
                    }
                }
                catch { }
                try
                {
                    if (mess.PhysicalAddresses.OtherAddress.PostalCode.Trim() != string.Empty)
                    {
                        temp.Append(mess.PhysicalAddresses.OtherAddress.PostalCode.Trim());
                        temp.Append("^");
                    }
                }
                catch { }
                try
                {
                    if (mess.PhysicalAddresses.OtherAddress.StateOrProvince.Trim() != string.Empty)
                    {
                        temp.Append(mess.PhysicalAddresses.OtherAddress.StateOrProvince.Trim());
                        temp.Append("^");
                    }
                }
                catch { }
                try
                {
                    if (mess.PhysicalAddresses.OtherAddress.Street.Trim() != string.Empty)
                    {
                        temp.Append(mess.PhysicalAddresses.OtherAddress.Street.Trim());
                        temp.Append("^");
                    }
                }
                catch { }
                // The joined text is hashed rather than returned, so callers get a fixed
                // 32-character hex string (or "" on error) whatever the contact's size.
                return GetMD5Hash(temp.ToString());
            }
            catch
            {
                // An error outside the per-field tries yields "", which callers see as a
                // fingerprint in the same way as a real hash.
                return "";
            }
        }

        /// <summary>
        /// Builds a calendar item fingerprint from body, HTML body, subject, start date, end date
        /// and location, in that order, then hashes the text with GetMD5Hash.
        /// </summary>
        private string getStringFromMessage(MapiCalendar mess)
        {
            try
            {
                StringBuilder temp = new StringBuilder();
                try
                {
                    // Body and HTML body are trimmed and end with "^". A null body throws inside
                    // this try and is skipped.
                    if (mess.Body.Trim() != string.Empty)
                    {
                        temp.Append(mess.Body.Trim() + "^");
                    }
                }
                catch { }
                try
                {
                    if (mess.BodyHtml.Trim() != string.Empty)
                    {
                        temp.Append(mess.BodyHtml.Trim() + "^");
                    }
                }
                catch { }
                try
                {
                    if (mess.Subject.Trim() != string.Empty)
                    {
                        // Subject is checked trimmed but appended as is, so spaces around it stay
                        // in the hashed text.
                        temp.Append(mess.Subject + "^");
                    }
                }
                catch { }
                try
                {
                    // Start and end times are written with DateTime.ToString, which uses the
                    // current culture's format, so the same time can give different text under
                    // another culture setting.
                    if (mess.StartDate.ToString().Trim() != string.Empty)
                    {
                        temp.Append(mess.StartDate.ToString() + "^");
                    }
                }
                catch { }
                try
                {
                    // End date and location are appended without a trailing "^", so they run
                    // straight into the text that follows them.
                    if (mess.EndDate.ToString().Trim() != string.Empty)
                    {
                        temp.Append(mess.EndDate.ToString().Trim());
                    }
                }
                catch { }
                try
                {
                    if (mess.Location.Trim() != string.Empty)
                    {
                        temp.Append(mess.Location);
                    }
                }
                catch { }
                // With every field empty or unreadable, the text is empty and the result is the
                // MD5 of an empty string, not "".
                return GetMD5Hash(temp.ToString());
            }
            catch
            {
                // Any failure outside the per-field tries returns "" instead of a hash.
                return "";
            }
        }

        private string getStringFromMessage(MapiMessage mess, ref bool flag)
        {
            try
            {
                // The order in which the parts are read below differs from the order in which they
                // are joined further down, so only the join order decides the hashed text.
                StringBuilder sb = new StringBuilder();
                StringBuilder sbAtt = new StringBuilder();
                StringBuilder sbTo = new StringBuilder();
                StringBuilder sbCC = new StringBuilder();
                StringBuilder sbBody = new StringBuilder();
                StringBuilder sbSubject = new StringBuilder();
                StringBuilder sbFrom = new StringBuilder();
                StringBuilder sbTime = new StringBuilder();
                // Attachments are read only when bEDupAtt is set. Their content is included in
                // full, so large attachments make a large string before hashing.
                if (bEDupAtt)
                {
                    // For each attachment, its file name and then its content as Base64 text
                    // are added, in attachment order.
                    foreach (MapiAttachment att in mess.Attachments)
                    {
                        try
                        {
                            string tempStr = att.FileName.Trim();
                            if (tempStr != String.Empty)
                            {
                                sbAtt.Append(tempStr.Trim());
                            }
                        }
                        catch { }
                        try
                        {
                            // Convert.ToBase64String throws on null content, and this try then
                            // skips that attachment's content while its file name stays.
                            string tempStr = Convert.ToBase64String(att.Content);
                            if (tempStr != String.Empty)
                            {
                                sbAtt.Append(tempStr.Trim());
                            }
                        }
                        catch { }
                    }
                }
                // Each recipient gives its trimmed address, or its display name when the address
                // is null or empty. The values are joined without a separator.
                if (bEDupTo)
                {
                    try
                    {
                        // The nested tries let a failure in building or walking the recipient
                        // collection leave sbTo empty instead of ending the method. The empty part
                        // then counts toward flag.
                        MailAddressCollection maTo = mess.DisplayTo;
                        try
                        {
                            foreach (MailAddress mailAdd in maTo)
                            {
                                try
                                {
                                    string tempMailAdd = "";
                                    // The display name fallback is not trimmed, unlike the
                                    // address.
                                    if ((mailAdd.Address == null) || (mailAdd.Address.Length < 1))
                                    {
                                        tempMailAdd = mailAdd.DisplayName;
                                    }
                                    else
                                    {
                                        tempMailAdd = mailAdd.Address.Trim();
                                    }
                                    sbTo.Append(tempMailAdd);
                                }
                                catch { }
                            }
                        }
                        catch { }
                    }
                    catch { }
                }
                // Cc recipients follow the same address-or-display-name rule as To.
                if (bEDupCc)
                {
                    try
                    {
                        MailAddressCollection maCC = mess.DisplayCc;
                        try
                        {
                            foreach (MailAddress mailAdd in maCC)
                            {
                                try
                                {
                                    string tempMailAdd = "";
                                    if ((mailAdd.Address == null) || (mailAdd.Address.Length < 1))
                                    {
                                        tempMailAdd = mailAdd.DisplayName;
                                    }
                                    else
                                    {
                                        tempMailAdd = mailAdd.Address.Trim();
                                    }
                                    sbCC.Append(tempMailAdd);
                                }
                                catch { }
                            }
                        }
                        catch { }
                    }
                    catch { }
                }
                // The body is used trimmed. A null body leaves sbBody empty, which later sets flag
                // if bEDupBody is on.
                if (bEDupBody)
                {
                    try
                    {
                        if (mess.Body.Trim() != string.Empty)
                        {
                            sbBody.Append(mess.Body.Trim());
                        }
                    }
                    catch { }
                }
                if (bEDupSub)
                {
                    try
                    {
                        if (mess.Subject.Trim() != String.Empty)
                        {
                            sbSubject.Append(mess.Subject.Trim());
                        }
                    }
                    catch { }
                }
                // The sender name is preferred. The sender e-mail address is used only when the
                // name is null or blank, so one message gives a single From value, not both.
                if (bEDupFrom)
                {
                    try
                    {
                        // The explicit null check lets a null sender name fall through to the
                        // e-mail address instead of throwing and skipping both.
                        if (mess.SenderName != null && mess.SenderName.Trim() != string.Empty)
                        {
                            sbFrom.Append(mess.SenderName.Trim());

                        }
                        else if (mess.SenderEmailAddress.Trim() != string.Empty)
                        {
                            sbFrom.Append(mess.SenderEmailAddress.Trim());
                        }
                    }
                    catch { }
                }
                // The delivery time is added whenever bEDupTime is set, in DateTime.ToString's
                // culture-dependent format.
                if (bEDupTime)
                {
                    try
                    {
                        sbTime.Append(mess.DeliveryTime.ToString().Trim());
                    }
                    catch { }
                }
                // tempb gathers the empty-part outcome and is copied to flag only after all parts
                // are joined. An error before that point leaves the caller's flag unchanged.
                bool tempb = false;
                try
                {
                    // The join order is From, To, Cc, Subject, Body, Attachments, Time. Changing
                    // it changes every fingerprint, so stored values would no longer match.
                    if (bEDupFrom)
                    {
                        if (sbFrom.Length > 0)
                        {
                            sb.Append(sbFrom.ToString().Trim());
                        }
                        else
                        {
                            tempb = true;
                        }
                    }
                }
                catch { }           
                // With no separators between parts, the parts' boundaries are not kept in the
                // text, so different splits of the same characters hash the same.
                try
                {
                    if (bEDupTo)
                    {
                        if (sbTo.Length > 0)
                        {
                            sb.Append(sbTo.ToString().Trim());
                        }
                        else
                        {
                            tempb = true;
                        }
                    }
                }
                catch { }
                try
                {
                    if (bEDupCc)
                    {
                        if (sbCC.Length > 0)
                        {
                            sb.Append(sbCC.ToString().Trim());
                        }
                        else
                        {
                            tempb = true;
                        }
                    }
                }
                catch { }
                // Each switched-on part that came out empty sets tempb. A switched-off part never
                // affects it.
                try
                {
                    if (bEDupSub)
                    {
                        if (sbSubject.Length > 0)
                        {
                            sb.Append(sbSubject.ToString().Trim());
                        }
                        else
                        {
                            tempb = true;
                        }
                    }
                }
                catch { }
                try
                {
                    if (bEDupBody)
                    {
                        if (sbBody.Length > 0)
                        {
                            sb.Append(sbBody.ToString().Trim());
                        }
                        else
                        {
                            tempb = true;
                        }
                    }
                }
                catch { }
                // The attachment text is trimmed again as a whole before joining, and it only
                // drops whitespace at the two ends.
                try
                {
                    if (bEDupAtt)
                    {
                        if (sbAtt.Length > 0)
                        {
                            sb.Append(sbAtt.ToString().Trim());
                        }
                        else
                        {
                            tempb = true;
                        }
                    }
                }
                catch { }
                // Time is the last part, so it always ends the joined text when switched on.
                try
                {
                    if (bEDupTime)
                    {
                        if (sbTime.Length > 0)
                        {
                            sb.Append(sbTime.ToString().Trim());
                        }
                        else
                        {
                            tempb = true;
                        }
                    }
                }
                catch { }
                // flag tells the caller that at least one chosen part was missing, even though a
                // hash of the remaining parts is still returned.
                flag = tempb;
                // With every switch off, sb stays empty and the result is the MD5 of an empty
                // string, with flag false.
                return GetMD5Hash(sb.ToString());
            }
            catch
            {
                // On an outer failure the fingerprint is "", and flag keeps whatever value the
                // caller passed in.
                return "";
            }
        }
        
        
        #endregion
        #region Methods

        /// <summary>
        /// Returns the MD5 of the input as 32 uppercase hex characters, two per byte. A null input
        /// makes GetBytes throw, and the catch then logs it and returns "".
        /// </summary>
        public string GetMD5Hash(string strInput)
        {
            try
            {
                // The UTF-8 bytes are hashed, so texts that differ only in non-ASCII characters
                // give different hashes.
                byte[] b = Encoding.UTF8.GetBytes(strInput);
                byte[] bs = MD5.HashData(b);
                StringBuilder s = new StringBuilder();
                foreach (byte by in bs)
                {
                    // "X2" pads each byte to two uppercase digits. For example, byte 10 becomes
                    // "0A", so every hash has the same length and case.
                    s.Append(by.ToString("X2"));
                }
                // The uppercase form matters to FindStrInHashList, whose comparison is
                // case-sensitive.
                return s.ToString();
            }
            catch (Exception exMD5H)
            {
                // Errors are written to the log with the tag VC.MD5H001 and reported to the caller
                // only as "".
                String strLogText = string.Format("{0} exception caught", exMD5H);
                Log.WriteErrorLog(" " + strLogText + " in VC.MD5H001");
                return "";
            }
        }

        /// <summary>
        /// Returns true when hashList holds an entry exactly equal to fileName. The string == used
        /// here is an ordinal, case-sensitive comparison. Failures, such as a null hashList, are
        /// logged and give false.
        /// </summary>
        public bool FindStrInHashList(String fileName)
        {
            try
            {
                Boolean ret = false;
                // This check only sets the default again. An empty list gives false because
                // ForEach then runs zero times.
                if (hashList.Count == 0)
                {
                    ret = false;
                }
                // The scan walks the whole list even after a match and takes time proportional to
                // its length. A duplicate entry just sets ret to true again.
                hashList.ForEach(item =>
                {
                    // A null fileName matches only a null entry in the list.
                    if (fileName == item)
                    {
                        ret = true;
                    }
                });
                // ret is captured by the lambda, so any match found during ForEach is seen here.
                return ret;
            }
            catch (Exception exFindStrInHL)
            {
                // Exceptions are logged with the tag VC.FSIHL001 and reported as "not found".
                String strLogText = string.Format("{0} exception caught", exFindStrInHL);
                Log.WriteErrorLog(" " + strLogText + " in VC.FSIHL001");
                return false;
            }

        }

        #endregion
    }
}
