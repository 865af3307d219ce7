using System.IO;
using System.Net;
using Xunit;

namespace TCPOscReader03Tests
{
    public class TcpReadTests : FormTest
    {
        [Fact]
        public void StartShowsLocalAddressConnectionAndOscillogramsInTimeOrder()
        {
            File.WriteAllText("osc/" + Name001, "");
            File.WriteAllText("osc/" + Name002, "");
            File.WriteAllText("osc/23_00_00#01_01_26.gra", "");
            // This leftover is not listed, so only the three timestamp names make up the count of
            // 3.
            File.WriteAllText("osc/002.gra", "left by a broken read");
            Form.Show();
            WaitFor(() => Items("Oscils").Length == 3);
            Assert.Equal("Соединение не установлено", Text("label1"));

            StartDevice();
            WaitFor(() => Text("label1") == "Соединение установлено");

            Assert.Equal("Соединение установлено", Text("label1"));
            // Ordered by date, then time: 01.01.26, 12.12.26, 13.12.26.
            Assert.Equal(new[] { "23_00_00#01_01_26.gra", Name001, Name002 }, Items("Oscils"));
            Assert.True(IPAddress.TryParse(Text("TCPAddress"), out _));
        }

        [Fact]
        public void ReadAllConvertsEveryOscillogramUnderItsTimeStamp()
        {
            StartDevice();
            Form.Show();
            Click("ReadAllOscil");

            WaitFor(() => LogSays("Все осциллограммы прочитаны"));

            // Names come from each timestamp line. "10:15:30-12.12.26" gives
            // 10_15_30#12_12_26.gra, with ':' and '.' turned into '_' and '#' between time and
            // date.
            Assert.Equal(new[] { Name002, Name001 }, OscFiles());
            Assert.Equal(Oscillogram001, File.ReadAllLines("osc/" + Name001));
            Assert.Equal(Oscillogram002, File.ReadAllLines("osc/" + Name002));
            Assert.Equal(new[] { Name001, Name002 }, Items("Oscils"));
        }

        [Fact]
        public void ReadGoesOnOnceTheOscilloscopeLostWhileReadingIsBack()
        {
            // the stand-in drops the connection on reading a slot it does not hold
            string slot = Path.Combine(Card, "002");
            // Kept so the slot can be restored once the device is restarted.
            byte[] recorded = File.ReadAllBytes(slot);
            File.Delete(slot);
            StartDevice();
            Form.Show();
            Click("ReadAllOscil");
            // The index has been read, so the next step is reading slot 002, where the connection
            // drops.
            WaitFor(() => LogSays("Индекс кольцевого буфера прочитан"));

            StopDevice();
            WaitFor(() => Text("label1") == "Соединение не установлено");
            // The slot is back before the restart, so the resumed read can fetch it.
            File.WriteAllBytes(slot, recorded);
            StartDevice();
            WaitFor(() => LogSays("Все осциллограммы прочитаны"));

            Assert.Equal(new[] { Name002, Name001 }, OscFiles());
            Assert.Equal(Oscillogram002, File.ReadAllLines("osc/" + Name002));
        }

        [Fact]
        public void ReadStopsAtTheFirstOscillogramAlreadyOnDisk()
        {
            // Slot 002, the index slot, converts to Name002. Because that file already exists, the
            // read stops before slot 001 and leaves the file's content untouched.
            File.WriteAllText("osc/" + Name002, "kept");
            StartDevice();
            Form.Show();
            Click("ReadAllOscil");

            WaitFor(() => LogSays("Все осциллограммы прочитаны"));

            Assert.Equal(new[] { Name002 }, OscFiles());
            Assert.Equal("kept", File.ReadAllText("osc/" + Name002));
        }

        [Fact]
        public void EmptyRingBufferReadsNothing()
        {
            // Index 000 means the ring buffer holds no oscillograms.
            File.WriteAllText(Path.Combine(Card, "FILEINFO"), "000");
            StartDevice();
            Form.Show();
            Click("ReadAllOscil");

            WaitFor(() => LogSays("Нет осциллограмм"));

            Assert.True(LogSays("Нет осциллограмм"));
            Assert.Empty(OscFiles());
        }
    }
}
