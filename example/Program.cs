/*
 * Runs a console walk-through of three library parts in turn, writing everything into one folder
 * taken from the first argument or made fresh under the temp path. Two addresses are checked with
 * SectionDB and stored when they pass, a made-up name is checked only to print the store's
 * message, and the stored entries are listed. A plain background PNG is then composed with a text
 * box and a QR code by ImageProcess.MergeBmp and saved, and last a message box is shown that
 * closes itself.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Utils;

namespace Utils.Example
{
    /// <summary>
    /// Example: a link store, a composed template and a message box that closes itself.
    /// Arguments: [folder] [first address] [second address].
    /// </summary>
    class Program
    {
        /// <summary>
        /// Windows Forms dialogs such as the final message box need a single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            string dir = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "utils-example-" + Guid.NewGuid().ToString("N"));
            string[] urls = { args.Length > 1 ? args[1] : "https://www.example.com/a/b", args.Length > 2 ? args[2] : "example.org" };

            SectionDB db = new SectionDB(dir);
            foreach (string url in urls)
            {
                SectionModel m = new SectionModel { SectionName = url, SectionType = "example" };
                // VailSection returns null when the entry passes and may rewrite SectionName, so
                // the model is added only after the check.
                string error = db.VailSection(m);
                if (error == null)
                {
                    db.Add(m);
                }
                else
                {
                    Console.WriteLine(error);
                }
            }
            // Nothing is added here, so only VailSection's message is printed, or an empty line
            // when it returns null.
            Console.WriteLine(db.VailSection(new SectionModel { SectionName = "http://repeat." + db.FormatUrl(urls[0]).Item3 }));
            foreach (SectionModel m in db.GetAllList())
            {
                Console.WriteLine("{0} {1}", m.id, m.SectionName);
            }

            string background = Path.Combine(dir, "background.png");
            using (Bitmap bg = new Bitmap(320, 200))
            using (Graphics g = Graphics.FromImage(bg))
            {
                g.Clear(Color.LightYellow);
                // Saved to a file because ImageConvertToBase64 takes a path, and the base64 text
                // becomes the ImgBG item that sets the canvas.
                bg.Save(background, ImageFormat.Png);
            }
            List<ImageTemplateModel> items = new List<ImageTemplateModel>
            {
                new ImageTemplateModel { ItemType = (int)ImageItemType.ImgBG, ImageItem = ImageProcess.ImageConvertToBase64(background) },
                new ImageTemplateModel { ItemType = (int)ImageItemType.Font, Text = "Utils example\n" + urls[0], Location = new Point(10, 10), Range = new Point(170, 120),
                    FontSize = 12, FontName = "DejaVu Sans", FontColor = Color.Navy.ToArgb(), FontBorder = 2, FontBorderColor = Color.DarkGreen.ToArgb(), Margin = 4, ItemCopyNum = "" },
                new ImageTemplateModel { ItemType = (int)ImageItemType.QrCode, Text = urls[0], Location = new Point(190, 10), Range = new Point(120, 120), ItemCopyNum = "" },
            };
            string merged = Path.Combine(dir, "merged.png");
            using (Bitmap bmp = ImageProcess.MergeBmp(items))
            {
                bmp.Save(merged, ImageFormat.Png);
                Console.WriteLine("{0} {1}x{2}", merged, bmp.Width, bmp.Height);
            }

            DialogResult result = ShowMsg.ShowMessageBoxTimeout("This box closes itself after 2 seconds.", "Utils example", 2000);
            Console.WriteLine("ShowMessageBoxTimeout returned " + result);
        }
    }
}
