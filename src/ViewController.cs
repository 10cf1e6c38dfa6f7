/*
 * Runs a macOS wizard that scans PST and OST mail stores into a selectable folder tree and holds
 * the filters that decide which messages get saved. When Next is pressed on the first tab, a
 * BackgroundWorker runs FillDataforTab2. It walks inputList, opens each store with Aspose's
 * PersonalStorage and hangs directory, file and mail-folder Node objects under nodeTree, while
 * three lists grow in step with one entry per accepted store. All UI work from the worker is
 * queued with BeginInvokeOnMainThread, and the Stop button only sets Tab2StopFlag, which the
 * scanning loops poll. Separately, GetTab3Filters copies checkbox and text state into fields that
 * CheckMessageSave later tests per message, and FindThunderbirdPath locates a Thunderbird Local
 * Folders directory.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using AppKit;
using Foundation;
using Aspose.Email.Storage.Pst;

namespace MacMBoxExport
{
	public partial class ViewController : NSViewController
	{
        /// <summary>
        /// Filter switches set by GetTab3Filters: T31C is the master box, and T31C1 to T31C8 are
        /// date range, From, To, Subject, exclude folders, and the three text-less options in the
        /// order that method reads them.
        /// </summary>
        public Boolean T31C = false, T31C1 = false, T31C2 = false, T31C3 = false, T31C4 = false;
        public Boolean T31C5 = false, T31C6 = false, T31C7 = false, T31C8 = false;
        /// <summary>
        /// Start and end of the date filter. Both start at the current time and change only when
        /// GetTab31Date parses the date popups successfully.
        /// </summary>
        public DateTime nsDate1 = DateTime.Now, nsDate2 = DateTime.Now;
        /// <summary>
        /// Text typed into the From, To, Subject and exclude-folders boxes, copied by
        /// GetTab3Filters only when the matching checkbox is on.
        /// </summary>
        public String strFromCtrl = "", strToCtrl = "", strSubCtrl = "", strExFolCtrl = "";
        /// <summary>
        /// Trimmed folder names split from strExFolCtrl at commas, rebuilt from empty on each
        /// FillExcludeFolderList call.
        /// </summary>
        public List<String> excludeFolderList = new List<String>();

        /// <summary>
        /// Scan input: each entry is either a store file path or a directory path with "_D"
        /// appended, which FillDataforTab2 strips off before enumerating the directory.
        /// </summary>
        public List<String> inputList = new List<String>();
        public List<String> inputListFin = new List<String>();
        /// <summary>
        /// One entry per store accepted by the last scan, holding the path prefixed with "1" if it
        /// was found inside an input directory or "2" if it was given directly. Its Count before
        /// appending doubles as the new store's index.
        /// </summary>
        public List<String> inputOSTFilesList = new List<String>();
        /// <summary>
        /// Kept in step with inputOSTFilesList: the input directory a store came from, or the store
        /// path itself when it was given directly.
        /// </summary>
        public List<String> inputListFinRoot = new List<String>();
        public List<String> inputOLMFilesRootList = new List<String>();
        public List<String> hashList = new List<String>();
        /// <summary>
        /// Kept in step with inputOSTFilesList: the mail-folder count of each store, copied from
        /// iTotFoldersCountInOST after that store's tree is filled.
        /// </summary>
        public List<int> TotFolderCountList = new List<int>();
        public List<int> TotXMLFilesInOLMCountList = new List<int>();

        /// <summary>
        /// Root of the Tab 2 outline, created in ViewDidLoad and cleared at the start of each scan;
        /// the outline data source reads this same object.
        /// </summary>
        public Node nodeTree = null;
        /// <summary>
        /// Tab2StopFlag is 1 once Stop is pressed and is reset to 0 when a scan starts.
        /// iTotFoldersCountInOST counts folders of the store being scanned. strTempFolderLen is the
        /// prefix length that getDir1 strips. TBInstallFlag is left at 1 unless FindThunderbirdPath
        /// finds a profile.
        /// </summary>
        public int Tab2StopFlag = 0, iTotFoldersCountInOST = 0, strTempFolderLen = 0, TBInstallFlag = 0;
        /// <summary>
        /// Tab2StatusUpdateStr is written on the worker thread and read later on the main thread,
        /// so the label shows whatever value the field holds when the queued update actually runs.
        /// </summary>
        public String strSuperRoot = "", Tab2StatusUpdateStr = "";
        /// <summary>
        /// Worker that runs the Tab 2 scan. Its DoWork handler is attached once in ViewDidLoad.
        /// </summary>
        public BackgroundWorker bkThreadTab1Next = new BackgroundWorker();

        public Boolean bEDupAtt = false, bEDupTo = false, bEDupCc = false, bEDupBody = false;
        public Boolean bEDupSub = false, bEDupFrom = false, bEDupTime = false;

        // Tab 31 filter selection code

        public Boolean GetTab3Filters()
        {
            // Counts the sub-options switched on under the master box; if it stays 0 while the
            // master box is on, the method refuses.
            int t31c_selected_count = 0;

            // When the master box is off, only T31C is cleared below, and T31C1 to T31C8 keep the
            // values they got in an earlier call.
            if (Tab31Check1.State == NSCellStateValue.On)
            {
                T31C = true;

                // The date range needs no text check; the dates come straight from the popup
                // menus.
                if (Tab31Check1DateRangeCheck.State == NSCellStateValue.On)
                {
                    t31c_selected_count++;
                    T31C1 = true;
                    // If the popups cannot be parsed, GetTab31Date logs the problem and this
                    // method still goes on, so nsDate1 and nsDate2 may keep older values.
                    GetTab31Date(ref nsDate1, ref nsDate2);
                }
                else
                {
                    T31C1 = false;
                }

                if (Tab31Check1FromCheck.State == NSCellStateValue.On)
                {
                    t31c_selected_count++;
                    T31C2 = true;
                    // The field is read only after the box is confirmed on, so stale text in a box
                    // that is unchecked never reaches strFromCtrl.
                    strFromCtrl = Tab31Check1FromText.StringValue;
                    if (strFromCtrl.Length == 0)
                    {
                        NSAlert alert = new NSAlert()
                        {
                            AlertStyle = NSAlertStyle.Warning,
                            Icon = NSImage.ImageNamed(NSImageName.StatusPartiallyAvailable),
                            MessageText = "Data Missing",
                            InformativeText = "You have selected \"From\" filter but you have not entered any \"From\" data."
                        };
                        alert.RunModal();
                        // Returning early here leaves the flags already set in this call
                        // unchanged, and the checkboxes after this one are not read, so callers
                        // should go on only on true.
                        return false;
                    }
                }
                else
                {
                    T31C2 = false;
                }

                if (Tab31Check1ToCheck.State == NSCellStateValue.On)
                {
                    t31c_selected_count++;
                    T31C3 = true;
                    strToCtrl = Tab31Check1ToText.StringValue;
                    if (strToCtrl.Length == 0)
                    {
                        NSAlert alert = new NSAlert()
                        {
                            AlertStyle = NSAlertStyle.Warning,
                            Icon = NSImage.ImageNamed(NSImageName.StatusPartiallyAvailable),
                            MessageText = "Data Missing",
                            InformativeText = "You have selected \"To\" filter but you have not entered any \"To\" data."
                        };
                        alert.RunModal();
                        return false;
                    }
                }
                else
                {
                    T31C3 = false;
                }

                if (Tab31Check1SubCheck.State == NSCellStateValue.On)
                {
                    t31c_selected_count++;
                    T31C4 = true;
                    strSubCtrl = Tab31Check1SubText.StringValue;
                    if (strSubCtrl.Length == 0)
                    {
                        NSAlert alert = new NSAlert()
                        {
                            AlertStyle = NSAlertStyle.Warning,
                            Icon = NSImage.ImageNamed(NSImageName.StatusPartiallyAvailable),
                            MessageText = "Data Missing",
                            InformativeText = "You have selected \"Subject\" filter but you have not entered any \"Subject\" data."
                        };
                        alert.RunModal();
                        return false;
                    }
                }
                else
                {
                    T31C4 = false;
                }

                // Exclude folders is the one option whose text is parsed further:
                // FillExcludeFolderList splits it into excludeFolderList only when the text is
                // non-empty.
                if (Tab31Check1ExFolCheck.State == NSCellStateValue.On)
                {
                    t31c_selected_count++;
                    T31C5 = true;
                    
                    strExFolCtrl = Tab31Check1ExFolText.StringValue;
                    if (strExFolCtrl.Length == 0)
                    {
                        NSAlert alert = new NSAlert()
                        {
                            AlertStyle = NSAlertStyle.Warning,
                            Icon = NSImage.ImageNamed(NSImageName.StatusPartiallyAvailable),
                            MessageText = "Data Missing",
                            InformativeText = "You have selected \"Exclude folders\" filter but you have not entered any \"Exclude folders\" data."
                        };
                        alert.RunModal();
                        return false;
                    }
                    else
                        FillExcludeFolderList();
                    
                }
                else
                {
                    T31C5 = false;
                }
                // This option and the next two have no text field, so turning them on only counts
                // toward the minimum of one and sets their flag.
                if (Tab31Check1ExEmFolCheck.State == NSCellStateValue.On)
                {
                    t31c_selected_count++;
                    T31C6 = true;

                }
                else
                {
                    T31C6 = false;
                }
                if (Tab31Check1ExAttCheck.State == NSCellStateValue.On)
                {
                    t31c_selected_count++;
                    T31C7 = true;

                }
                else
                {
                    T31C7 = false;
                }
                if (Tab31Check1InAttCheck.State == NSCellStateValue.On)
                {
                    t31c_selected_count++;
                    T31C8 = true;

                }
                else
                {
                    T31C8 = false;
                }
            }
            else
            {
                // Returning true with T31C false means filtering is off, not that the input
                // failed.
                T31C = false;
            }

            // The master box is on but nothing under it is ticked, so nothing would narrow the
            // save and the user is told to pick one or switch the master box off.
            if ((t31c_selected_count == 0) && (T31C == true))
            {
                NSAlert alert = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.StatusPartiallyAvailable),
                    MessageText = "Data Missing",
                    InformativeText = "You have not selected any filter. Please select atleast one filter. If you don't want to use filters, please unselect \"Use advance settings for selective saving\""
                };
                alert.RunModal();
                return false;
            }

            // True means every checked option that needs text has it; the flag and string fields
            // now hold the choices.
            return true;
        }

        /// <summary>
        /// Splits strExFolCtrl at commas into excludeFolderList, keeping the trimmed, non-empty
        /// folder names.
        /// </summary>
        public void FillExcludeFolderList()
        {
            // Any exception is only logged, and excludeFolderList keeps whatever it held at that
            // point.
            try
            {
                excludeFolderList.Clear();
                // For example "Inbox, Sent Items,, " gives the two entries "Inbox" and "Sent
                // Items"; the blank piece between the commas and the trailing spaces are dropped.
                foreach (String strFolder in strExFolCtrl.Split(','))
                {
                    if (strFolder.Trim().Length > 0)
                        excludeFolderList.Add(strFolder.Trim());
                }
            }
            catch (Exception ex)
            {
                var strErr = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErr + " in VC.FillExcludeFolderList func");
            }
        }

        /// <summary>
        /// Builds the start date from the SYear, SMonth and SDate popups and the end date from
        /// EYear, EMonth and EDate, writing them through the ref parameters.
        /// </summary>
        public void GetTab31Date(ref DateTime SD, ref DateTime ED)
        {
            try
            {
                int iYear = Int32.Parse(SYear.SelectedItem.Title);
                // Month titles other than the twelve three-letter names leave the month at
                // January.
                int iMonth = 1;

                switch (SMonth.SelectedItem.Title)
                {
                    case "Jan":
                        iMonth = 1; break;
                    case "Feb":
                        iMonth = 2; break;
                    case "Mar":
                        iMonth = 3; break;
                    case "Apr":
                        iMonth = 4; break;
                    case "May":
                        iMonth = 5; break;
                    case "Jun":
                        iMonth = 6; break;
                    case "Jul":
                        iMonth = 7; break;
                    case "Aug":
                        iMonth = 8; break;
                    case "Sep":
                        iMonth = 9; break;
                    case "Oct":
                        iMonth = 10; break;
                    case "Nov":
                        iMonth = 11; break;
                    case "Dec":
                        iMonth = 12; break;
                }

                int iDay = Int32.Parse(SDate.SelectedItem.Title);

                // DateTime throws for an impossible date such as Feb 30. The catch then logs it,
                // SD keeps its previous value, and the end date is never read.
                SD = new DateTime(iYear, iMonth, iDay);

                // If only the end popups fail to parse, SD has already been written while ED keeps
                // its old value.
                iYear = Int32.Parse(EYear.SelectedItem.Title);
                iMonth = 1;

                switch (EMonth.SelectedItem.Title)
                {
                    case "Jan":
                        iMonth = 1; break;
                    case "Feb":
                        iMonth = 2; break;
                    case "Mar":
                        iMonth = 3; break;
                    case "Apr":
                        iMonth = 4; break;
                    case "May":
                        iMonth = 5; break;
                    case "Jun":
                        iMonth = 6; break;
                    case "Jul":
                        iMonth = 7; break;
                    case "Aug":
                        iMonth = 8; break;
                    case "Sep":
                        iMonth = 9; break;
                    case "Oct":
                        iMonth = 10; break;
                    case "Nov":
                        iMonth = 11; break;
                    case "Dec":
                        iMonth = 12; break;
                }

                iDay = Int32.Parse(EDate.SelectedItem.Title);

                ED = new DateTime(iYear, iMonth, iDay);

            }
            catch (Exception ex)
            {
                // Parse and range errors are only logged; the caller gets no signal and keeps
                // whatever values the ref arguments ended up with.
                var strErr = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErr + " in GT3D01");
            }
        }

        /// <summary>
        /// Tests one message against the subject, From, To and date filters that are switched on
        /// and returns true as soon as any single one of them matches, so the filters combine as OR
        /// and not AND. It returns false when none of those four is on or none matches. Each test
        /// sits in its own try block, so an exception there simply leaves that filter unmatched.
        /// </summary>
        public Boolean CheckMessageSave(String strFromMailMessage, String strToMailMessage, String strSubMailMessage, 
                                        DateTime dtTimeMailMessage)
        {
            String strSubMailMessageMod = strSubMailMessage;
            String strFromMailMessageMod = String.Empty;
            try
            {
                strFromMailMessageMod = strFromMailMessage;
            }
            catch
            {
                // do nothing;
            }
            String strToMailMessageMod = String.Empty;
            try
            {
                strToMailMessageMod = strToMailMessage;
            }
            catch
            {
                // do nothing;
            }
            DateTime dtTimeMailMessageMod = dtTimeMailMessage;
            if (dtTimeMailMessage.ToString() != @"01-01-0001 00:00:00")
                dtTimeMailMessageMod = dtTimeMailMessage;
            else
                dtTimeMailMessageMod = dtTimeMailMessage;

            // totSelected counts the enabled filters among subject, From, To and date; totMatched
            // counts how many of those passed.
            int totSelected = 0;
            int totMatched = 0;
            try
            {
                try
                {
                    // Subject test, for example: filter "re: invoice" becomes "re_ invoice",
                    // subject "RE: Invoice 42" becomes "RE_ Invoice 42", and the lowercase
                    // substring search then matches.
                    if (T31C4 == true)
                    {
                        totSelected++;

                        // clean up subject before compare

                        if (strSubMailMessageMod.Length > 0)
                        {
                            strSubMailMessageMod.Trim();
                            // The same characters become '_' in subject, From and To before
                            // matching, and in the typed filter text too, so "Re:" still matches.
                            strSubMailMessageMod = strSubMailMessageMod.Replace(':', '_');
                            strSubMailMessageMod = strSubMailMessageMod.Replace('*', '_');
                            strSubMailMessageMod = strSubMailMessageMod.Replace('?', '_');
                            strSubMailMessageMod = strSubMailMessageMod.Replace('>', '_');
                            strSubMailMessageMod = strSubMailMessageMod.Replace('<', '_');
                            strSubMailMessageMod = strSubMailMessageMod.Replace('|', '_');
                            strSubMailMessageMod = strSubMailMessageMod.Replace('\"', '_');
                            strSubMailMessageMod = strSubMailMessageMod.Replace('\\', '_');
                            strSubMailMessageMod = strSubMailMessageMod.Replace('/', '_');
                            strSubMailMessageMod = strSubMailMessageMod.Replace('\t', '_');
                            strSubMailMessageMod = strSubMailMessageMod.Replace('\n', '_');
                        }

                        // Splitting at each listed character and joining with "_" gives the same
                        // result as replacing each one with '_', so the filter text ends up in the
                        // same form as the message text.
                        String strSubjectLocal = String.Join("_", strSubCtrl.Split(':', '*', '?', '>', '<', '|', '\"', '\\', '/', '\t', '\n'));

                        if ((strSubMailMessageMod.Length > 0) && (strSubjectLocal.Length > 0))
                        {
                            // The comparison is a case-insensitive substring check; an empty
                            // subject or empty filter text counts as no match.
                            if (strSubMailMessageMod.ToLower().IndexOf(strSubjectLocal.ToLower(), 0) != -1)
                                totMatched++;
                        }
                    }
                }
                catch
                {
                    // empty, do nothing
                }

                try
                {

                    // From test, done the same way as the subject: same replacements, then a
                    // lowercase substring search of the filter text inside the sender text.
                    if (T31C2 == true)
                    {
                        totSelected++;

                        // clean up from before compare

                        if (strFromMailMessageMod.Length > 0)
                        {
                            strFromMailMessageMod.Trim();
                            strFromMailMessageMod = strFromMailMessageMod.Replace(':', '_');
                            strFromMailMessageMod = strFromMailMessageMod.Replace('*', '_');
                            strFromMailMessageMod = strFromMailMessageMod.Replace('?', '_');
                            strFromMailMessageMod = strFromMailMessageMod.Replace('>', '_');
                            strFromMailMessageMod = strFromMailMessageMod.Replace('<', '_');
                            strFromMailMessageMod = strFromMailMessageMod.Replace('|', '_');
                            strFromMailMessageMod = strFromMailMessageMod.Replace('\"', '_');
                            strFromMailMessageMod = strFromMailMessageMod.Replace('\\', '_');
                            strFromMailMessageMod = strFromMailMessageMod.Replace('/', '_');
                            strFromMailMessageMod = strFromMailMessageMod.Replace('\t', '_');
                            strFromMailMessageMod = strFromMailMessageMod.Replace('\n', '_');
                        }

                        // Because the same character set is replaced on both sides, a filter like
                        // "a/b" still matches a sender stored as "a/b".
                        String strFromNSLocal = String.Join("_", strFromCtrl.Split(':', '*', '?', '>', '<', '|', '\"', '\\', '/', '\t', '\n'));
                        if ((strFromMailMessageMod.Length > 0) && (strFromNSLocal.Length > 0))
                        {
                            if (strFromMailMessageMod.ToLower().IndexOf(strFromNSLocal.ToLower(), 0) != -1)
                                totMatched++;

                        }
                    }
                }
                catch
                {
                    // empty, do nothing
                }
                try
                {
                    if (T31C3 == true)
                    {
                        // To test, done the same way; strToMailMessage holds the recipients as one
                        // string passed in by the caller.
                        totSelected++;
                        // clean up to before compare

                        if (strToMailMessageMod.Length > 0)
                        {
                            strToMailMessageMod.Trim();
                            strToMailMessageMod = strToMailMessageMod.Replace(':', '_');
                            strToMailMessageMod = strToMailMessageMod.Replace('*', '_');
                            strToMailMessageMod = strToMailMessageMod.Replace('?', '_');
                            strToMailMessageMod = strToMailMessageMod.Replace('>', '_');
                            strToMailMessageMod = strToMailMessageMod.Replace('<', '_');
                            strToMailMessageMod = strToMailMessageMod.Replace('|', '_');
                            strToMailMessageMod = strToMailMessageMod.Replace('\"', '_');
                            strToMailMessageMod = strToMailMessageMod.Replace('\\', '_');
                            strToMailMessageMod = strToMailMessageMod.Replace('/', '_');
                            strToMailMessageMod = strToMailMessageMod.Replace('\t', '_');
                            strToMailMessageMod = strToMailMessageMod.Replace('\n', '_');

                        }

                        String strToLocal = String.Join("_", strToCtrl.Split(':', '*', '?', '>', '<', '|', '\"', '\\', '/', '\t', '\n'));

                        if ((strToMailMessageMod.Length > 0) && (strToLocal.Length > 0))
                        {
                            if (strToMailMessageMod.ToLower().IndexOf(strToLocal.ToLower(), 0) != -1)
                                totMatched++;

                        }
                    }
                }
                catch
                {
                    // empty, do nothing
                }
                try
                {
                    // Date test against nsDate1 and nsDate2 as GetTab31Date last set them.
                    if (T31C1 == true)
                    {
                        totSelected++;

                        //check if the data lies between the given dates
                        DateTime cd1 = new DateTime(nsDate1.Year, nsDate1.Month, nsDate1.Day);
                        DateTime cd = new DateTime(dtTimeMailMessageMod.Year, dtTimeMailMessageMod.Month, dtTimeMailMessageMod.Day);

                        // The start and the end day are both inclusive; with a range of 1 Mar to
                        // 5 Mar, messages from 1 Mar and 5 Mar pass and one from 6 Mar fails.
                        if (DateTime.Compare(cd, cd1) >= 0)
                        {
                            DateTime cd2 = new DateTime(nsDate2.Year, nsDate2.Month, nsDate2.Day);


                            if (DateTime.Compare(cd, cd2) <= 0)
                            {
                                totMatched++;
                            }
                        }
                    }
                }
                catch
                {
                    // empty, do nothing
                }
            }
            catch
            {
                // empty, do nothing
            }

            // With no enabled filter the answer is false, so callers see "no filters" and "no
            // match" the same way.
            if (totSelected == 0)
                return false;

            // For example, with subject and date both on, a message that matches only the subject
            // still returns true.
            if (totMatched >= 1) 
                return true;

            return false;
           
        }

        public override void ViewDidLoad()
        {
            try
            {
                // The root gets 101 as its third argument, the same value FillDataforTab2 passes
                // as PidParent for top-level nodes; new child ids start at 102.
                nodeTree = new Node("Root", "Root", 101, 0, 0, 0, 0);
                nodeTree.Parent = null;
                nodeTree.State = 2;

                // The data source is given the nodeTree object itself, so later changes to the
                // tree show up after Tab2OutlineView.ReloadData.
                Tab2OutlineView.DataSource = new Tab2OutlineDataSource(nodeTree);
                // Attached only once, here; NextButtonClicked relies on this handler already being
                // in place when it starts the worker.
                bkThreadTab1Next.DoWork += bkThreadTab1Next_DoWork;

                base.ViewDidLoad();
            }
            catch (Exception e)
            {
                var strErr = String.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + strErr + " in VC.ViewDidLoad func");
            }

        }

        public void SetWindowTitle(String strTitle)
        {
            try
            {
                // View.Window is null until the view sits in a window; the resulting exception is
                // logged and the title stays unchanged.
                View.Window.Title = strTitle;

            }
            catch (Exception e)
            {
                var strErr = String.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + strErr + " in VC.SetWindowTitle func");
            }

        }

        /// <summary>
        /// Returns the "Mail/Local Folders" directory of a Thunderbird profile under
        /// ~/Library/Thunderbird, or the literal "Not Found". TBInstallFlag ends at 0 only when a
        /// profile directory is found.
        /// </summary>
        public String FindThunderbirdPath()
        {
            String xReturnPath = "Not Found";
            // Set first so that every failure path, including the outer catch, leaves the flag at
            // 1.
            TBInstallFlag = 1;

            try
            {
                String tempTBProfile = @"~/";
                String tempThunderbirdFolderName = String.Empty;
                String xHomePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);
                tempTBProfile = xHomePath + "/Library/Thunderbird/Profiles";

                try
                {
                    String xProfilesIniPath = xHomePath + "/Library/Thunderbird/profiles.ini";

                    // Only the second line of profiles.ini is used, with "Default=Profiles/"
                    // removed. If the file is missing or has another layout, the catch below
                    // leaves the folder name empty or wrong, and the search falls back to scanning
                    // the directory.
                    using (StreamReader reader = new StreamReader(xProfilesIniPath))
                    {
                        reader.ReadLine();
                        tempThunderbirdFolderName = reader.ReadLine();
                        tempThunderbirdFolderName = tempThunderbirdFolderName.Replace("Default=Profiles/", "");
                    }

                }
                catch
                {
                }

                var dinfoTB = new DirectoryInfo(tempTBProfile);
                var tempTBFinal = String.Empty;


                // 1st attempt: attempt to base the path on the profile's default
                if (Directory.Exists(tempTBProfile + "/" + tempThunderbirdFolderName) && (tempThunderbirdFolderName.Length > 0))
                {
                    tempTBFinal = tempTBProfile + "/" + tempThunderbirdFolderName;

                }
                else
                {       // default path fail, look for a *.default folder 
                    // Fallback: the first subdirectory whose name ends in ".default", in whatever
                    // order the file system lists them. If the Profiles directory itself is
                    // missing, this throws and the outer catch returns "Not Found".
                    foreach (var info in dinfoTB.EnumerateDirectories())
                    {
                        if (info.Name.EndsWith(".default"))
                        {
                            tempTBFinal = info.FullName;
                            break;
                        }
                    }
                }

                // On success the result is the profile path plus "/Mail/Local Folders"; that
                // subfolder's existence is not checked.
                if (tempTBFinal.Length > 0)
                {
                    TBInstallFlag = 0;
                    tempTBFinal = tempTBFinal + "/Mail/Local Folders";
                    xReturnPath = tempTBFinal;
                }

                return xReturnPath;
            }
            catch (Exception e)
            {
                var strErr = String.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + strErr + " in VC.FTBP01");
                return xReturnPath;
            }

        }

        /// <summary>
        /// Pass-through to the base property.
        /// </summary>
        public override NSObject RepresentedObject
        {
            get
            {
                return base.RepresentedObject;
            }
            set
            {
                base.RepresentedObject = value;
            }
        }

        /// <summary>
        /// True when any inputList entry contains fileName as a substring, so "a.pst" also matches
        /// an entry ending in "data.pst". An empty list gives false.
        /// </summary>
        public Boolean FindFileInInputList(String fileName)
        {
            try
            {

                Boolean bReturn = true;

                if (inputList.Count == 0)
                    bReturn = false;

                if (inputList.Find(x => x.Contains(fileName)) == null)
                    bReturn = false;

                return bReturn;
            }
            catch (Exception e)
            {
                var strErr = String.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + strErr + " in VC.FindFileInInputList func");
                return false;

            }
        }


        /// <summary>
        /// Exact, case-sensitive comparison against inputListFin entries, unlike the substring
        /// match used in FindFileInInputList.
        /// </summary>
        public Boolean FindFileInInputListFin(String fileName)
        {
            try
            {

                Boolean bReturn = true;

                if (inputListFin.Count == 0)
                    bReturn = false;

                if (inputListFin.Find(x => x == fileName) == null)
                    bReturn = false;

                return bReturn;
            }
            catch (Exception e)
            {
                var strErr = String.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + strErr + " in VC.FindFileInInputListFin func");
                return false;

            }
        }

        /// <summary>
        /// Queued from the worker when FillDataforTab2 returns 1. RunModal blocks the main thread
        /// until the alert is dismissed.
        /// </summary>
        public void ShowAlert()
        {
            NSAlert alert = new NSAlert()
            {
                AlertStyle = NSAlertStyle.Critical,
                Icon = NSImage.ImageNamed(NSImageName.StatusPartiallyAvailable),
                MessageText = "Ctitical error in initializing page 2 data.",

            };
            alert.RunModal();
        }

        /// <summary>
        /// Queued from the worker when FillDataforTab2 returns 2, meaning no store was accepted.
        /// </summary>
        public void ShowAlertNoValidInput() 
        {
            NSAlert alert = new NSAlert()
            {
                AlertStyle = NSAlertStyle.Critical,
                Icon = NSImage.ImageNamed(NSImageName.StatusPartiallyAvailable),
                MessageText = "No valid pst/ost file found.",

            };
            alert.RunModal();
        }

        /// <summary>
        /// Runs on the BackgroundWorker thread. Any UIKit/AppKit work is queued to the main thread,
        /// where the calls run in the order they were queued.
        /// </summary>
        private void bkThreadTab1Next_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // FillDataforTab2 returns 0 for success, 1 for an error and 2 when no store was
                // accepted.
                int xReturn = FillDataforTab2();
                if (xReturn == 1)
                {
                    // On error the Next button stays disabled, because NextButtonClicked disabled
                    // it and only the success path below enables it again.
                    this.BeginInvokeOnMainThread(ShowAlert);
                    this.BeginInvokeOnMainThread(Tab2StopBusyCursor);
                    this.BeginInvokeOnMainThread(Tab2UIStatusUpdatePostOLMScan);

                }
                else
                {
                    if (xReturn == 2)
                    {
                        this.BeginInvokeOnMainThread(ShowAlertNoValidInput);
                        this.BeginInvokeOnMainThread(Tab2StopBusyCursor);
                        this.BeginInvokeOnMainThread(Tab2UIStatusUpdatePostOLMScan);


                    }
                    else
                    {
                        // Success path: stop the spinner, let the user move on, then show the
                        // completed or aborted message.
                        this.BeginInvokeOnMainThread(Tab2StopBusyCursor);
                        this.BeginInvokeOnMainThread(EnableNextButton);
                        this.BeginInvokeOnMainThread(Tab2UIStatusUpdatePostOLMScan);
                    }
                }
            }
            catch (Exception ex)
            {
                // If an exception escapes, the spinner and status are still reset, but Next
                // remains disabled.
                this.BeginInvokeOnMainThread(Tab2StopBusyCursor);
                this.BeginInvokeOnMainThread(Tab2UIStatusUpdatePostOLMScan);
                var strErr = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErr + " in VC.bkThreadTab1Next_DoWork func");
            }

        }

        public void EnableNextButton() 
        {
            try
            {
                NextButton.Enabled = true;
            }
            catch (Exception ex)
            {
                var strErr = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErr + " in VC.EnableNextButton func");
            }
        }

        public void Tab2StopBusyCursor()
        {
            try
            {
                // Must run on the main thread; the worker always reaches this through
                // BeginInvokeOnMainThread.
                Tab2ProgressIndicator.StopAnimation(this);
            }
            catch (Exception ex)
            {
                var strErr = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErr + " in VC.Tab2StopBusyCursor func");
            }
        }

        /// <summary>
        /// Selects the next tab; leaving Tab 1 it starts the scan of inputList on the worker.
        /// </summary>
        partial void NextButtonClicked(NSObject sender)
        {
            try
            {
                // The scan starts only when leaving the first tab. Next stays disabled until the
                // worker succeeds, so a second scan cannot start while one is running.
                if (MainTabView.IndexOf(MainTabView.Selected) == 0)
                {
                    Tab2StopFlag = 0;
                    NextButton.Enabled = false;
                    Tab2StopButton.Enabled = true;
                    Tab2ProgressIndicator.StartAnimation(this);
                    // RunWorkerAsync throws if the worker is still busy. The catch then logs it,
                    // and SelectNextTab is not reached.
                    bkThreadTab1Next.RunWorkerAsync();
                }
                // The tab changes right away and does not wait for the scan; Tab 2 fills in as the
                // worker queues RefreshTab2 calls.
                MainTabView.SelectNextTab(this);
            }
            catch (Exception ex)
            {
                var strErr = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErr + " in VC.NextButtonClicked func");
            }
        }

        partial void Tab2StopButtonClicked(NSObject sender)
        {
            // Only sets the flag. The scan stops at the next check inside the loops of
            // FillDataforTab2 or FillTreeFromOSTFile, not immediately, and the partial tree is
            // kept.
            Tab2StopFlag = 1;
        }

        /// <summary>
        /// Rebuilds nodeTree and the per-store lists from inputList. Each input is either a "_D"
        /// directory, which is searched recursively for non-empty .pst and .ost files placed under
        /// a chain of folder nodes, or a single store file attached directly under the root. Each
        /// store is opened, its mail folders are added by FillTreeFromOSTFile, and the three
        /// per-store lists are appended together. Returns 0, 1 for an error, or 2 when no store was
        /// accepted.
        /// </summary>
        public int FillDataforTab2()
        {
            try
            {
                // Every list filled below is cleared together so that their indexes still line up
                // after a rescan.
                nodeTree.NodeList.Clear();
                nodeTree.State = 2;

                inputOSTFilesList.Clear();

                inputOLMFilesRootList.Clear();

                TotXMLFilesInOLMCountList.Clear();
                TotFolderCountList.Clear();

                inputListFinRoot.Clear();

                // Pid is shared through the whole scan, and FillTreeFromOSTFile also advances it
                // by ref, so every directory, file and folder node created here receives a number
                // no other node in this scan has.
                long Pid = 102;

                long PidParent = 101;
                long PidItem = 0;
                foreach (var inp in inputList)
                {
                    if (Tab2StopFlag == 1)
                        break;

                    // For example "/data/Mail_D" becomes the directory "/data/Mail"; the ordinal
                    // comparison means "_d" is not treated as a directory marker.
                    if (inp.EndsWith("_D", StringComparison.Ordinal)) // Directory
                    {
                        String SubStrRemove = inp.Remove(inp.Length - 2);
                        // AllDirectories walks every nested subfolder, so a store at any depth is
                        // found.
                        var files = Directory.EnumerateFiles(SubStrRemove, "*.*", SearchOption.AllDirectories);

                        Node nodeDir = new Node(SubStrRemove, SubStrRemove, Pid, PidParent, 1, 0, 0);
                        if (nodeDir == null)
                        {
                            NSAlert alert = new NSAlert()
                            {
                                AlertStyle = NSAlertStyle.Critical,
                                Icon = NSImage.ImageNamed(NSImageName.StatusPartiallyAvailable),
                                MessageText = "Memory allocation error during dir1 Tree creation.",
                            };
                            alert.RunModal();

                            var strErr = "FileInfo: " + SubStrRemove + " Memory allocation error in VC.FillDataForTab2-1 func";
                            Log.WriteErrorLog(strErr);

                            return 1;



                        }
                        // The directory node is added before its files are processed, so FindNode
                        // can locate it by name for every file below.
                        nodeDir.Parent = nodeTree;
                        nodeDir.State = 2;
                        nodeTree.NodeList.Add(nodeDir);

                        PidItem = Pid;
                        Pid++;

                        // PidDir keeps the directory node's number so that each file's folder
                        // chain starts under it again.
                        long PidDir = PidItem;
                        Node nodeParent = nodeDir;
                       
                        foreach (string file in files)
                        {
                            try
                            {
                                if (Tab2StopFlag == 1)
                                    break;
                                // The extension test is case-insensitive, so ".PST" and ".Ost" are
                                // accepted.
                                int iDot1 = file.LastIndexOf(@".pst", StringComparison.CurrentCultureIgnoreCase);
                                int iDot2 = file.LastIndexOf(@".ost", StringComparison.CurrentCultureIgnoreCase);

                                if ((iDot1 == -1) && (iDot2 == -1))
                                    continue;
                                FileInfo fileInfo = new FileInfo(file);

                                // Empty files are skipped before any node is built for them.
                                if (fileInfo.Length <= 0)
                                    continue;

                                Node superNode = nodeTree;
                                int iFoundIndex = 0;
                                // When an earlier file already built part of this folder chain,
                                // only the missing levels are added below the node that was found,
                                // starting at iFoundIndex.
                                int isFound = FindNode(ref superNode, SubStrRemove, file, ref iFoundIndex);

                               
                                Node nodeChild = nodeParent;
                                // For example, root "/data/Mail" and file
                                // "/data/Mail/2019/Work/box.pst" give ["2019", "Work", "box.pst"];
                                // the last entry is the file name, so the folder loops stop one
                                // short of the end.
                                string[] pathParts = getSubDirInfo(SubStrRemove, file);
                                if (pathParts == null)
                                    return 1;

                                // With the earlier example, if "2019" already exists but "Work"
                                // does not, FindNode returns that "2019" node with index 1, and
                                // only "Work" is created here.
                                if (isFound == 1)
                                {
                                    PidItem = PidDir;
                                    nodeParent = superNode;
                                    for (int i1 = iFoundIndex; i1 < pathParts.Length - 1; i1++)
                                    {
                                        nodeChild = new Node(pathParts[i1], pathParts[i1], Pid, PidItem, 1, 0, 0);
                                        if (nodeChild == null)
                                        {
                                            NSAlert alert = new NSAlert()
                                            {
                                                AlertStyle = NSAlertStyle.Critical,
                                                Icon = NSImage.ImageNamed(NSImageName.StatusPartiallyAvailable),
                                                MessageText = "Memory allocation error during dir2 Tree creation.",
                                            };
                                            alert.RunModal();

                                            var strErr = "FileInfo1: " + SubStrRemove + "FileInfo2: " + file + " Memory allocation error in VC.FillDataForTab2-2 func";
                                            Log.WriteErrorLog(strErr);

                                            return 1;
                                        }
                                        nodeChild.State = 2;
                                        nodeChild.Parent = nodeParent;

                                        nodeParent.NodeList.Add(nodeChild);

                                        PidItem = Pid;
                                        Pid++;

                                        nodeParent = nodeChild;
                                    }
                                }
                                else
                                {
                                    PidItem = PidDir;
                                    nodeParent = nodeDir;
                                    // Builds the whole chain under the directory node when
                                    // FindNode found nothing. The check on the file name stops the
                                    // loop if that name turns up before the last entry.
                                    for (int i1 = 0; i1 < pathParts.Length - 1; i1++)
                                    {
                                        if (pathParts[i1] == fileInfo.Name)
                                            break;


                                        nodeChild = new Node(pathParts[i1], pathParts[i1], Pid, PidItem, 1, 0, 0);
                                        if (nodeChild == null)
                                        {
                                            NSAlert alert = new NSAlert()
                                            {
                                                AlertStyle = NSAlertStyle.Critical,
                                                Icon = NSImage.ImageNamed(NSImageName.StatusPartiallyAvailable),
                                                MessageText = "Memory allocation error during dir3 Tree creation.",
                                            };
                                            alert.RunModal();

                                            var strErr = "FileInfo1: " + SubStrRemove + "FileInfo2: " + file + " Memory allocation error in VC.FillDataForTab2-3 func";
                                            Log.WriteErrorLog(strErr);

                                            return 1;
                                        }

                                        nodeChild.State = 2;
                                        nodeChild.Parent = nodeParent;

                                        nodeParent.NodeList.Add(nodeChild);

                                        PidItem = Pid;
                                        Pid++;

                                        nodeParent = nodeChild;

                                    }

                                }
                                
                                // Reset for each store: the root folder counts as 1, and
                                // FillTreeFromOSTFile adds one per subfolder.
                                iTotFoldersCountInOST = 1;

                                Node nodeLeaf = new Node(fileInfo.Name, file, Pid, PidItem, 1, inputOSTFilesList.Count, 0);
                                
                                if (nodeLeaf == null)
                                {
                                    NSAlert alert = new NSAlert()
                                    {
                                        AlertStyle = NSAlertStyle.Critical,
                                        Icon = NSImage.ImageNamed(NSImageName.StatusPartiallyAvailable),
                                        MessageText = "Memory allocation error during dir4 Tree creation.",
                                    };
                                    alert.RunModal();
                                    
                                    var strErr = " Memory allocation error in VC.FillDataForTab2-4 func";
                                    Log.WriteErrorLog(strErr);

                                    return 1;
                                }



                                nodeLeaf.State = 2;
                                nodeLeaf.Parent = nodeChild;
                                Node nodeRootFolder = null;


                                try
                                {
                                    // Opening is read-only here (false). A store Aspose cannot
                                    // parse throws, and the catch below skips just this file.
                                    PersonalStorage pst = PersonalStorage.FromFile(file, false);
                                    FolderInfo folderInfo = pst.RootFolder;
                                    String strFolderRoot = folderInfo.DisplayName;
                                    // An empty root display name becomes "Root", which
                                    // FillTreeFromOSTFile also takes as the signal to restart
                                    // strSuperRoot.
                                    if (strFolderRoot.Length <= 0)
                                        strFolderRoot = "Root";

                                    iTotFoldersCountInOST = 1;
                                    int itemsCnt = folderInfo.ContentCount;

                                    // The label shows the item count, for example "Inbox (42)";
                                    // the stored name is the display name without the count.
                                    String strFolderLabel = folderInfo.DisplayName + " (" + itemsCnt.ToString() + ")";

                                    nodeRootFolder = new Node(strFolderLabel, strFolderRoot, 0, 0, 2, inputOSTFilesList.Count, itemsCnt);


                                    if (nodeRootFolder == null)
                                    {

                                        var strErr = " Memory allocation error in VC.FDFT05";
                                        Log.WriteErrorLog(strErr);

                                        return 1;
                                    }

                                    nodeRootFolder.State = 2;
                                    nodeRootFolder.Parent = nodeLeaf;

                                    nodeLeaf.leaf.Add(nodeRootFolder);

                                    // The last argument 1 marks a store found inside a directory,
                                    // matching the "1" prefix added to inputOSTFilesList below.
                                    FillTreeFromOSTFile(file, folderInfo, pst, nodeRootFolder, ref Pid, strFolderRoot, 1);
                                    if (nodeChild == null)
                                        Log.WriteErrorLog("Null reference for " + file + " in VC.FillDataForTab2-4 func");

                                    nodeChild.NodeList.Add(nodeLeaf);

                                    // These three appends happen together only after the tree is
                                    // built, so one index refers to the same store in
                                    // TotFolderCountList, inputOSTFilesList and inputListFinRoot.
                                    // For example, a root with Inbox and Sent, where Inbox has one
                                    // subfolder, records 4.
                                    TotFolderCountList.Add(iTotFoldersCountInOST);


                                    inputOSTFilesList.Add("1" + file);

                                    inputListFinRoot.Add(SubStrRemove);

                                    
                                }
                                catch (Exception ex)
                                {
                                    var strErr = String.Format("{0} exception caught", ex);
                                    Log.WriteErrorLog(" " + strErr + " in VC.FillDataforTab2-7 func");
                                    // A store that fails to open gets no file node and no list
                                    // entries, but any folder nodes already created for its path
                                    // stay in the tree.
                                    continue;
                                }

                                // Queued after each store so the outline grows while the scan is
                                // still running.
                                this.BeginInvokeOnMainThread(RefreshTab2);

                            }
                            catch (Exception e)
                            {
                                var strErr = String.Format("{0} exception caught", e);
                                Log.WriteErrorLog(" " + strErr + " in VC.FillDataforTab2-8 func");

                            }

                        }
                    }
                    else //pst, ost. Standalone file given in input, not directory
                    {
                        // A standalone input goes straight under the root node and has no folder
                        // chain.
                        FileInfo fileInfo = new FileInfo(inp);

                        // Extension is checked before Length, so a path with another extension is
                        // ignored without touching the file. A missing .pst path makes Length
                        // throw, which the outer catch turns into return 1 and ends the whole
                        // scan.
                        if (((fileInfo.Extension.ToLower() == ".ost") || (fileInfo.Extension.ToLower() == ".pst")) && (fileInfo.Length > 0))
                        {
                            iTotFoldersCountInOST = 1;
                            Node nodeRootFolder = null;

                            // inputOSTFilesList.Count, read before anything is appended, is the
                            // index this store will take in the per-store lists.
                            Node nodeLeaf = new Node(inp, inp, Pid, PidParent, 2, inputOSTFilesList.Count, 0);
                            if (nodeLeaf == null)
                            {
                                NSAlert alert = new NSAlert()
                                {
                                    AlertStyle = NSAlertStyle.Critical,
                                    Icon = NSImage.ImageNamed(NSImageName.StatusPartiallyAvailable),
                                    MessageText = "Memory allocation error during files Tree creation.",
                                };
                                alert.RunModal();

                                var strErr = " Memory allocation error in VC.FillDataForTab2-5 func";
                                Log.WriteErrorLog(strErr);

                                return 1; 
                            }

                            nodeLeaf.State = 2;
                            nodeLeaf.Parent = nodeTree;

                            PersonalStorage pst = null;
                            FolderInfo folderInfo = null;
                            String strFolderRoot = "";
                            try
                            {
                                pst = PersonalStorage.FromFile(inp, false);
                                folderInfo = pst.RootFolder;
                                strFolderRoot = folderInfo.DisplayName;
                                if (strFolderRoot.Length <= 0)
                                    strFolderRoot = "Root";


                                int itemsCnt = folderInfo.ContentCount;
                                String strFolderLabel = folderInfo.DisplayName + " (" + itemsCnt.ToString() + ")";

                                nodeRootFolder = new Node(strFolderLabel, strFolderRoot, 0, 0, 2, inputOSTFilesList.Count, itemsCnt);

                                if (nodeRootFolder == null)
                                {

                                    var strErr = " Memory allocation error in VC.FDFT05";
                                    Log.WriteErrorLog(strErr);

                                    return 1;
                                }

                                nodeRootFolder.State = 2;
                                nodeRootFolder.Parent = nodeLeaf;

                                nodeLeaf.leaf.Add(nodeRootFolder);
                            }
                            catch (Exception ex)
                            {
                                var strErr = String.Format("{0} exception caught", ex);
                                Log.WriteErrorLog(" " + strErr + " in VC.FillDataforTab2-9 func");
                                // On failure the file node is dropped before it is attached, so
                                // the tree and lists stay unchanged for this input.
                                continue;
                            }


                            try
                            {
                                // The last argument 2 marks a standalone store, matching the "2"
                                // prefix added below.
                                FillTreeFromOSTFile(inp, folderInfo, pst, nodeRootFolder, ref Pid, strFolderRoot, 2);
                            }
                            catch (Exception ex)
                            {
                                var strErr = String.Format("{0} exception caught", ex);
                                Log.WriteErrorLog(" " + strErr + " in VC.FillDataforTab2-10 func");
                                continue;
                            }

                            // The file node is attached to the root only after its folder tree is
                            // complete.
                            nodeTree.NodeList.Add(nodeLeaf);
                           
                            TotFolderCountList.Add(iTotFoldersCountInOST);


                            inputOSTFilesList.Add("2" + inp);

                            inputListFinRoot.Add(inp);

                            this.BeginInvokeOnMainThread(RefreshTab2);

                        }
                    }

                }

                // Reaching the end with no accepted store, including a stop before any store was
                // read, returns 2.
                if (inputOSTFilesList.Count == 0)
                    return 2;

                return 0;
            }
            catch (Exception e)
            {
                var strErr = String.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + strErr + " in VC.FillDataforTab2-6 func");
                // Errors that escape the inner try blocks, such as a missing input directory, end
                // the whole scan with 1, and nodes already added remain.
                return 1;

            }
        }


        /// <summary>
        /// Finds the node that FillDataforTab2 made for the input folder root in superNode.NodeList
        /// and walks down the sub-folder names of file below it as far as nodes exist: superNode
        /// ends at the deepest node reached and index at the count of names matched. Returns 0,
        /// changing nothing, when there is no node for root.
        /// </summary>
        public int FindNode(ref Node superNode, String root, String file, ref int index)
        {
            try
            {
                // FindLast means that when the same directory was added twice in one scan, the
                // node added last is the one used.
                Node nodeFound = superNode.NodeList.FindLast(x => x.Name == root);
                if (nodeFound == null)
                    return 0;

                String[] pathParts = getSubDirInfo(root, file);
                int i1 = 0;
                // Matching is by exact Name against each path part in order, one tree level per
                // part, and stops at the first missing level.
                for (; i1 < pathParts.Length - 1; i1++)
                {
                    Node nodeNext = nodeFound.NodeList.Find(x => x.Name == pathParts[i1]);
                    if (nodeNext == null)
                        break;
                    nodeFound = nodeNext;
                }

                superNode = nodeFound;
                index = i1;
                return 1;
            }
            catch (Exception e)
            {
                var strErr = String.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + strErr + " in VC.FindNode func");
                return 0;
            }
        }

        /// <summary>
        /// Must run on the main thread; FillDataforTab2 queues it with BeginInvokeOnMainThread
        /// after each store.
        /// </summary>
        public void RefreshTab2()
        {
            try
            {
                Tab2OutlineView.ReloadData();
            }
            catch (Exception e)
            {
                var strErr = String.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + strErr + " in VC.RefreshTab2 func");
            }
        }

        public void Tab2ScanInProgressStatusUpdate()
        {
            try
            {
                // Copies Tab2StatusUpdateStr into the Tab 2 label; the worker sets that field just
                // before queuing this call.
                Tab2WaitMessage2.StringValue = Tab2StatusUpdateStr;
            }
            catch (Exception e)
            {
                var strErr = String.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + strErr + " in VC.Tab2ScanInProgressStatusUpdate func");
            }
        }

        /// <summary>
        /// Recursively adds one Node per mail subfolder under node, depth first. Each subfolder's
        /// whole subtree is built before it is attached to node.leaf. It increments
        /// iTotFoldersCountInOST once per subfolder and checks Tab2StopFlag before each folder. An
        /// exception inside one subfolder skips that subfolder but keeps its siblings.
        /// </summary>
        public void FillTreeFromOSTFile(string fileName, FolderInfo folderInfo, PersonalStorage pst, Node node, ref long Pid, String folderRoot,int itemType)
        {
            try
            {
                if (Tab2StopFlag == 1)
                    return;

                // This call takes the current Pid as its own number. Each child gets the next Pid
                // as its third argument, and the child's recursive call then reads that same value
                // as its nodeId, so grandchildren carry their parent's number as their fourth
                // argument.
                long nodeId = Pid;
                Pid++;

                if (folderInfo.HasSubFolders)
                {
                    // strSuperRoot is a shared field: "Root" resets it, and any other name is
                    // appended with "/". It is only updated for folders that have subfolders.
                    if (folderRoot == "Root")
                        strSuperRoot = folderRoot;
                    else
                        strSuperRoot = strSuperRoot + "/" + folderRoot;

                   
                    foreach (FolderInfo subfolderInfo in folderInfo.GetSubFolders())
                    {
                        try
                        {
                            if (Tab2StopFlag == 1)
                                return;

                            int itemsCnt = subfolderInfo.ContentCount;
                            String strFolderLabel = subfolderInfo.DisplayName + " (" + itemsCnt.ToString() + ")";

                            // For example "/data/a.pst-Inbox"; the label shows this only when the
                            // queued update runs.
                            Tab2StatusUpdateStr = fileName + "-" + subfolderInfo.DisplayName;
                            this.BeginInvokeOnMainThread(Tab2ScanInProgressStatusUpdate);

                            // Names build the full folder path: under a root called "Top", Inbox
                            // becomes "Top/Inbox" and its child "Archive" becomes
                            // "Top/Inbox/Archive".
                            String fName = folderRoot + "/" + subfolderInfo.DisplayName;
                            Node nodeSubFolder = new Node(strFolderLabel, fName, Pid, nodeId, itemType, inputOSTFilesList.Count, itemsCnt);
                            if (nodeSubFolder == null)
                            {
                                NSAlert alert = new NSAlert()
                                {
                                    AlertStyle = NSAlertStyle.Critical,
                                    Icon = NSImage.ImageNamed(NSImageName.StatusPartiallyAvailable),
                                    MessageText = "Memory allocation error during files Tree creation.",
                                };
                                alert.RunModal();
                                
                                var strErr = " Memory allocation error in VC.FillDataForTab2-5 func";
                                Log.WriteErrorLog(strErr);
                            }
                            // Counted before the child is attached or filled, so the count covers
                            // every subfolder visited.
                            iTotFoldersCountInOST++;

                            nodeSubFolder.State = 2;
                            nodeSubFolder.Parent = node;

                            // The same fileName, store and itemType are passed down, so every
                            // folder node of a store carries that store's type.
                            FillTreeFromOSTFile(fileName, subfolderInfo, pst, nodeSubFolder, ref Pid, fName, itemType);
                            node.leaf.Add(nodeSubFolder);

                        }
                        catch
                        {
                        }

                    }
                }

            }
            catch
            {
            }
        }


        /// <summary>
        /// Cuts root plus one separator off the front of file and splits the rest at '/'. With root
        /// "/data/Mail" and file "/data/Mail/x/y.pst" the result is ["x", "y.pst"]. Returns null,
        /// after logging, if file is shorter than that prefix.
        /// </summary>
        public String[] getSubDirInfo(String root, String file)
        {
            try
            {
                int intLen = root.Length;

                // The +1 removes the '/' after root, so root must be given without a trailing
                // slash.
                String SubStrRemove = file.Remove(0, (intLen + 1));

                char[] charSeparators = new char[] { '/' };
                string[] pathParts = SubStrRemove.Split(charSeparators);
                return pathParts;
            }
            catch (Exception e)
            {
                var strErr = String.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + strErr + " in VC.getSubDirInfo func");
                return null;
            }

        }
        /// <summary>
        /// Recursively adds a Node for each subdirectory of dir under nn, depth first, advancing
        /// Pid by one per directory. Errors are logged and end the walk of that level.
        /// </summary>
        public void getDir1(String dir, ref long Pid, Node nn)
        {
            try {

                string[] subDirs = Directory.GetDirectories(dir);
                if (subDirs.Length == 0)
                    return;

                // All children of this level share the Pid value from entry as their parent
                // number; Pid then advances once per child and further inside each child's
                // recursive call.
                long PidParent = Pid;
                foreach (string subDir in subDirs)
                {

                    Tab2StatusUpdateStr = subDir;
                    this.BeginInvokeOnMainThread(Tab2ScanInProgressStatusUpdate);

                    DirectoryInfo info = new DirectoryInfo(subDir);

                    Pid++;

                    // Stored names are relative to a prefix strTempFolderLen characters long: with
                    // a length of 6 for "/tmp/x", the subfolder "/tmp/x/a/b" is stored as "a/b".
                    String fName = subDir.Remove(0, strTempFolderLen + 1);

                    Node nodeSubDir = new Node(info.Name, fName, Pid, PidParent, 1, inputOSTFilesList.Count, 0);
                    if (nodeSubDir == null)
                    {
                        NSAlert alert = new NSAlert()
                        {
                            AlertStyle = NSAlertStyle.Critical,
                            Icon = NSImage.ImageNamed(NSImageName.StatusPartiallyAvailable),
                            MessageText = "Memory allocation error during Tree creation.",
                        };
                        alert.RunModal();
                        
                        var strErr = " Memory allocation error in VC.getDir1 func";
                        Log.WriteErrorLog(strErr);
                        return;
                    }

                    nodeSubDir.State = 2;
                    nodeSubDir.Parent = nn;


                    // The child's subtree is filled before the child is added to nn.leaf, as in
                    // FillTreeFromOSTFile.
                    getDir1(subDir, ref Pid, nodeSubDir);

                    nn.leaf.Add(nodeSubDir);


                }


            }
            catch (Exception e)
            {
                var strErr = String.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + strErr + " in VC.getDir1 func");

            }
        }
        /// <summary>
        /// Queued on every worker outcome. It reads Tab2StopFlag to choose between the aborted and
        /// completed text, and it disables Stop because the scan has ended either way.
        /// </summary>
        public void Tab2UIStatusUpdatePostOLMScan()
        {
            try
            {
                if (Tab2StopFlag == 1)
                    Tab2WaitMessage2.StringValue = "File(s) scanning is aborted";
                else
                    Tab2WaitMessage2.StringValue = "File(s) scanning is complete";
                Tab2StopButton.Enabled = false;
            }
            catch (Exception e)
            {
                var strErr = String.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + strErr + " in VC.Tab2UIStatusUpdatePostOLMScan func");
            }
        }
    }
}
