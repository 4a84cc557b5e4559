/*
 * Checks the report channel against a workbook kept as plain text: sheets are bracketed section
 * headers, defined names are '=' lines, and cells are address-tab-value lines, which is also how
 * the saved file is read back.
 */
using System;
using System.IO;
using System.Reflection;
using LantaVel;
using Xunit;

namespace SqtTests
{
    public class ReportTests
    {
        [Fact]
        public void Column_letters_run_from_A_to_ZZ()
        {
            // Column numbers are 1-based: 27 is one past Z and starts the two-letter run, and 53
            // starts the B series after AZ.
            REPchannel rep = new REPchannel();
            Assert.Equal("A", rep.colLetter(1));
            Assert.Equal("Z", rep.colLetter(26));
            Assert.Equal("AA", rep.colLetter(27));
            Assert.Equal("AZ", rep.colLetter(52));
            Assert.Equal("BA", rep.colLetter(53));
            GC.SuppressFinalize(rep);       // see FormHelper.Close
        }

        [Fact]
        public void Pokes_by_name_and_by_number_are_read_back_from_the_saved_workbook()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string book = Path.Combine(dir, "book.xlsm");
            // The sheet Data defines the name Level at C4, so poking by name writes C4 and
            // rowNumberIs returns its row, 4.
            File.WriteAllText(book, "[Data]\n=Level\tC4\n");
            REPchannel rep = new REPchannel();
            Assert.True(rep.openFile(book));
            Assert.True(rep.poke(350, "Data", "Level"));
            // Horizontal arrays run along a row: three values from row 2, column 27 land in AA2,
            // AB2 and AC2, so column 29 reads back 3.
            rep.ArrayHorizontal = true;
            Assert.True(rep.pokeIntArrayByNumbers(new[] { 1, 2, 3 }, "Data", 2, 27));
            Assert.Equal(4, rep.rowNumberIs("Data", "Level"));
            Assert.Equal("3", rep.peekByNumber("Data", 2, 29));
            Assert.True(rep.saveFile(Path.Combine(dir, "saved.xlsm")));
            string text = File.ReadAllText(Path.Combine(dir, "saved.xlsm"));
            Assert.Contains("C4\t350", text);
            Assert.Contains("AA2\t1", text);
            Assert.Contains("AC2\t3", text);
            GC.SuppressFinalize(rep);
        }

        [Fact]
        public void A_report_channel_whose_workbook_was_opened_and_closed_is_finalized_without_an_exception()
        {
            string book = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            File.WriteAllText(book, "[Data]\n");
            REPchannel rep = new REPchannel();
            Assert.True(rep.openFile(book));
            rep.closeFile();
            // Calls the finalizer directly on this thread after the workbook was closed, then
            // suppresses it so the garbage collector does not run it a second time.
            typeof(REPchannel).GetMethod("Finalize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(rep, null);  // as the finalizer thread runs it
            GC.SuppressFinalize(rep);
            File.Delete(book);
        }
    }
}
