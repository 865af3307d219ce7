using System;
using System.IO;
using System.Windows.Forms;

namespace TCPOscReader03
{
    static class Program
    {
        //корень выбранного flash носителя (с разделителем в конце), задается в DrivesForm
        public static string FlashDrive;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            //папка, в которую записываются и из которой читаются осциллограммы
            Directory.CreateDirectory("osc");

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            TCPOscReader03 form = new TCPOscReader03();
            //адрес осциллографа из командной строки
            if (args.Length > 0)
            {
                form.IPAddressRemote.Text = args[0];
            }
            Application.Run(form);
        }
    }
}
