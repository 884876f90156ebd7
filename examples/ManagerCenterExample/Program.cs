using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using GarmeRix;
using ManagerCenter.Cls;
using ManagerCenter.Cls.MyControl;
using ResxEdit;

namespace ManagerCenterExample
{
    /// <summary>
    /// Persons paged by MyPage, a MyDateTimePicker, and the equipment rows as markers on a map in RSImage.
    /// The database is the ManagerCenter connection string in App.config.
    /// </summary>
    class Program
    {
        [STAThread]
        static void Main()
        {
            Lang.Init();
            Lang.languageflag = 0;
            Application.Run(new ExampleForm());
        }
    }

    class ExampleForm : Form
    {
        PersonSv persons = new PersonSv();
        ListBox list = new ListBox { Location = new Point(10, 10), Size = new Size(360, 170) };
        MyPage pager = new MyPage { Location = new Point(10, 185), Numperpage = 5 };
        MyDateTimePicker picker = new MyDateTimePicker { Location = new Point(20, 225) };
        RSImage map = new RSImage { Location = new Point(395, 10), Size = new Size(400, 300) };

        public ExampleForm()
        {
            Text = "ManagerCenterCls";
            ClientSize = new Size(805, 320);
            Controls.AddRange(new Control[] { map, list, pager, picker });
            pager.Init();
            pager.totalrecord = persons.GetListCount();
            pager.GotoEventWith += (p, page) => ShowPage(page);
            ShowPage(1);
            picker.Value = DateTime.Today;

            // A small map drawn at run time: a yard with four buildings.
            string file = Path.Combine(Path.GetTempPath(), "ManagerCenterExample_map.png");
            using (Bitmap bmp = new Bitmap(600, 450))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.FromArgb(200, 225, 190));
                for (int i = 0; i < 4; i++)
                {
                    g.FillRectangle(Brushes.SlateGray, 60 + i % 2 * 300, 50 + i / 2 * 210, 180, 120);
                }
                bmp.Save(file);
            }
            map.ImageFile = file;
            // Each equipment row gets a marker; its place on the map is a Scheme rate in 1/10000ths.
            int n = 0;
            foreach (Equipment e in new EquipmentSv().GetList())
            {
                RSDevice device = new RSDevice(0) { DeviceType = DeviceType.Monitor, Title = e.NAME };
                device.Tag = new Monitor { UID = e.EQUIP_NUMBER, RateWidth = 2000 + n % 2 * 5000, RateHeight = 2500 + n / 2 % 2 * 4700 };
                map.CTRAdd(device);
                n++;
            }
            map.FillProper();
        }

        void ShowPage(int page)
        {
            list.Items.Clear();
            foreach (Person p in persons.GetList(page, pager.Numperpage))
            {
                list.Items.Add(p.ID + "  " + p.NAME + "  " + p.EQUIPMENT);
            }
        }
    }
}
