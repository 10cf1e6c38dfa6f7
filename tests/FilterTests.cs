/*
 * Tests Tab 3's mail filters on a ViewController that TestWindow.Load gives. Each test ticks
 * boxes, picks dates and fills text fields on its controls, then calls GetTab3Filters to read them
 * into the controller's fields. It then checks those fields, or asks CheckMessageSave whether a
 * message with a given from, to, subject and date is kept. xUnit makes a new FilterTests for each
 * test, so no test sees another's control states. Cases with missing data are checked in the text
 * that TestWindow.Output returns for the call.
 */
using System;
using AppKit;
using Xunit;

namespace MacMBoxExport.Tests
{
    public class FilterTests
    {
        readonly ViewController vc = TestWindow.Load();

        /// <summary>
        /// Only ever sets boxes On, so a test that needs a box cleared sets its State by hand.
        /// </summary>
        void Tick(params NSButton[] boxes)
        {
            foreach (NSButton box in boxes)
                box.State = NSCellStateValue.On;
        }

        /// <summary>
        /// Turns on the filter box and the date-range box and picks both ends in 2001, so months
        /// and days must be given as the exact titles of the pop-up items.
        /// </summary>
        void DateRange(string startMonth, string startDay, string endMonth, string endDay)
        {
            Tick(vc.Tab31Check1, vc.Tab31Check1DateRangeCheck);
            vc.SYear.SelectItem("2001");
            vc.SMonth.SelectItem(startMonth);
            vc.SDate.SelectItem(startDay);
            vc.EYear.SelectItem("2001");
            vc.EMonth.SelectItem(endMonth);
            vc.EDate.SelectItem(endDay);
        }

        [Fact]
        public void GetTab3FiltersReadsAFullValidSet()
        {
            DateRange("Mar", "1", "Dec", "31");
            Tick(vc.Tab31Check1FromCheck, vc.Tab31Check1ToCheck, vc.Tab31Check1SubCheck, vc.Tab31Check1ExFolCheck,
                 vc.Tab31Check1ExEmFolCheck, vc.Tab31Check1ExAttCheck, vc.Tab31Check1InAttCheck);
            vc.Tab31Check1FromText.StringValue = "alice";
            vc.Tab31Check1ToText.StringValue = "bob";
            vc.Tab31Check1SubText.StringValue = "Re:";
            // The spaces around each name and the empty entry between two commas are expected to
            // be dropped, leaving two folder names.
            vc.Tab31Check1ExFolText.StringValue = " Inbox, ,Sent Items ";

            Assert.True(vc.GetTab3Filters());

            Assert.All(new[] { vc.T31C, vc.T31C1, vc.T31C2, vc.T31C3, vc.T31C4, vc.T31C5, vc.T31C6, vc.T31C7, vc.T31C8 }, Assert.True);
            Assert.Equal(new[] { "alice", "bob", "Re:" }, new[] { vc.strFromCtrl, vc.strToCtrl, vc.strSubCtrl });
            // With "Dec" and "31" as the end, nsDate2 is expected at midnight of that day. Even
            // so, the date-range test keeps a message sent at 23:59 on its end day.
            Assert.Equal(new DateTime(2001, 3, 1), vc.nsDate1);
            Assert.Equal(new DateTime(2001, 12, 31), vc.nsDate2);
            Assert.Equal(new[] { "Inbox", "Sent Items" }, vc.excludeFolderList);
        }

        [Fact]
        public void GetTab3FiltersRejectsMissingData()
        {
            Tick(vc.Tab31Check1, vc.Tab31Check1SubCheck);
            // Subject is ticked but its text is empty, so the call must fail and report what is
            // missing.
            string output = TestWindow.Output(() => Assert.False(vc.GetTab3Filters()));
            Assert.Contains("Data Missing", output);
            Assert.Contains("You have selected \"Subject\" filter but you have not entered any \"Subject\" data.", output);

            // The filter box is still on but no filter under it is ticked, which is expected to
            // give a different message.
            vc.Tab31Check1SubCheck.State = NSCellStateValue.Off;
            output = TestWindow.Output(() => Assert.False(vc.GetTab3Filters()));
            Assert.Contains("You have not selected any filter.", output);

            // With the filter box off, the call succeeds and T31C reads false.
            vc.Tab31Check1.State = NSCellStateValue.Off;
            Assert.True(vc.GetTab3Filters());
            Assert.False(vc.T31C);
        }

        [Fact]
        public void CheckMessageSaveKeepsAMessageThatMatchesAnyFilter()
        {
            Tick(vc.Tab31Check1, vc.Tab31Check1FromCheck, vc.Tab31Check1SubCheck);
            vc.Tab31Check1FromText.StringValue = "<alice";
            vc.Tab31Check1SubText.StringValue = "Re:";
            Assert.True(vc.GetTab3Filters());
            DateTime day = new DateTime(2001, 3, 1);

            Assert.True(vc.CheckMessageSave("Bob <bob@x.com>", "", "RE: hello", day));
            Assert.True(vc.CheckMessageSave("Alice <ALICE@x.com>", "", "other", day));
            // A null sender that matches neither filter gives false rather than an exception.
            Assert.False(vc.CheckMessageSave(null, "", "hello", day));
        }

        [Fact]
        public void CheckMessageSaveMatchesTheToText()
        {
            Tick(vc.Tab31Check1, vc.Tab31Check1ToCheck);
            vc.Tab31Check1ToText.StringValue = "<bob";
            Assert.True(vc.GetTab3Filters());

            Assert.True(vc.CheckMessageSave("", "Team <Bob@x.com>", "", DateTime.Now));
            Assert.False(vc.CheckMessageSave("", "carol@x.com", "", DateTime.Now));
        }

        [Fact]
        public void CheckMessageSaveCountsBothEndsOfTheDateRange()
        {
            DateRange("Mar", "1", "Mar", "5");
            Assert.True(vc.GetTab3Filters());

            // Mar 1 at 00:00 and Mar 5 at 23:59 are both kept, while Mar 6 and Feb 28 are not, so
            // both end days count whole.
            Assert.True(vc.CheckMessageSave("", "", "", new DateTime(2001, 3, 1, 0, 0, 0)));
            Assert.True(vc.CheckMessageSave("", "", "", new DateTime(2001, 3, 5, 23, 59, 0)));
            Assert.False(vc.CheckMessageSave("", "", "", new DateTime(2001, 3, 6)));
            Assert.False(vc.CheckMessageSave("", "", "", new DateTime(2001, 2, 28)));
        }

        [Fact]
        public void CheckMessageSaveWithNoMessageFilterKeepsNothing()
        {
            // Only the empty-folder exclusion is on. GetTab3Filters accepts that, yet
            // CheckMessageSave then keeps no message at all.
            Tick(vc.Tab31Check1, vc.Tab31Check1ExEmFolCheck);
            Assert.True(vc.GetTab3Filters());

            Assert.False(vc.CheckMessageSave("alice", "bob", "hello", DateTime.Now));
        }
    }
}
