/*
 * Checks that selecting a listed oscillogram starts Graph.exe on its file.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace TCPOscReader03Tests
{
    public class GraphTests : FormTest
    {
        [Fact]
        public void SelectingAnOscillogramOpensItInGraph()
        {
            File.WriteAllLines("osc/" + Name001, Oscillogram001);
            File.Delete("Graph.log");
            Form.Show();
            WaitFor(() => Items("Oscils").Length == 1);

            ((ListBox)Form.Controls["Oscils"]).SelectedIndex = 0;

            WaitFor(() => File.Exists("Graph.log") && File.ReadAllText("Graph.log").EndsWith("\n"));
            // The "##" timestamp line is skipped, leaving the 3 data rows of Oscillogram001.
            Assert.StartsWith("osc/" + Name001 + ": 3 rows", File.ReadAllText("Graph.log"));
        }
    }
}
