/*
 * Tests the form's two flash-card buttons against a temporary card folder. Each test calls
 * WhenDialogOpens before the click that opens the drive dialog, so its timer is already running
 * when the dialog appears. The chosen folder is then the card the button works on.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TCPOscReader03Tests
{
    public class FlashTests : FormTest
    {
        [Fact]
        public void CreateFilesEmptiesTheCardAndWritesEmptySlots()
        {
            string stray = Path.Combine(Card, "stray.txt");
            File.WriteAllText(stray, "");
            Form.Show();
            WhenDialogOpens(dialog => Choose(dialog, Card, "okButton"));

            Click("GenFlashFilesBtn");

            Assert.False(File.Exists(stray));
            // The 100 slot files plus FILEINFO make 101, and stray.txt being gone shows the whole
            // card is emptied before writing.
            Assert.Equal(101, Directory.GetFiles(Card).Length);
            for (int i = 1; i <= 100; i++)
            {
                Assert.Equal("##TimeStamp HH:MM:SS-DD.MM.YY\r\n", File.ReadAllText(Path.Combine(Card, i.ToString("000"))));
            }
            // An index of 000 is the empty ring buffer, the case EmptyRingBufferReadsNothing
            // reports as "Нет осциллограмм".
            Assert.Equal("000", File.ReadAllText(Path.Combine(Card, "FILEINFO")));
        }

        [Fact]
        public void ReadCardConvertsRecordedSlotsAndKeepsOscillogramsOnDisk()
        {
            File.WriteAllText("osc/" + Name002, "kept");
            // A three-digit name such as 001.gra is not listed, so the wait below counts only
            // Name002, and the read leaves the file in place.
            File.WriteAllText("osc/001.gra", "left by a broken read");
            Form.Show();
            WaitFor(() => Items("Oscils").Length == 1);
            WhenDialogOpens(dialog => Choose(dialog, Card, "okButton"));

            Click("ReadAllOscillFromFlash");

            // Names compare ordinally, so '0' sorts before '1': 001.gra, then 09_…, then 10_….
            Assert.Equal(new[] { "001.gra", Name002, Name001 }, OscFiles());
            Assert.Equal(Oscillogram001, File.ReadAllLines("osc/" + Name001));
            Assert.Equal("kept", File.ReadAllText("osc/" + Name002));
            // The list orders by date before time, so 12.12.26 comes before 13.12.26 even though
            // Name002 sorts first by name.
            Assert.Equal(new[] { Name001, Name002 }, Items("Oscils"));
        }

        [Fact]
        public void DialogTakesOnlyAnExistingFolderAndCancelLeavesTheCard()
        {
            // Set only if the dialog stays open, with DialogResult None, after both an empty and a
            // missing folder.
            bool stayedOpen = false;
            Form.Show();
            WhenDialogOpens(dialog =>
            {
                Choose(dialog, "", "okButton");
                stayedOpen = dialog.DialogResult == DialogResult.None;
                Choose(dialog, Card + "-missing", "okButton");
                stayedOpen &= dialog.DialogResult == DialogResult.None;
                Choose(dialog, Card, "cancelButton");
            });

            Click("GenFlashFilesBtn");

            Assert.True(stayedOpen);
            // Cancel leaves the card as copied: slots 001, 002 and 100 with index 002.
            Assert.Equal(new[] { "001", "002", "100", "FILEINFO" }, Directory.GetFiles(Card).Select(Path.GetFileName).OrderBy(name => name).ToArray());
            Assert.Equal("002", File.ReadAllText(Path.Combine(Card, "FILEINFO")));
        }
    }
}
