using System;
using System.IO;
using System.Windows.Forms;

namespace TCPOscReader03
{
    //Диалог выбора flash носителя: съемный диск из списка или введенная папка
    public partial class DrivesForm : Form
    {
        public DrivesForm()
        {
            // Required designer method line.
            InitializeComponent();

            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                if ((drive.DriveType == DriveType.Removable) && drive.IsReady)
                {
                    drives.Items.Add(drive.RootDirectory.FullName);
                }
            }
        }

        //ОК закрывает диалог только для существующей папки: создание файлов удаляет все файлы на носителе
        private void okButton_Click(object sender, EventArgs e)
        {
            if ((drives.Text != "") && Directory.Exists(drives.Text))
            {
                Program.FlashDrive = drives.Text.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                DialogResult = DialogResult.OK;
            }
        }
    }
}
