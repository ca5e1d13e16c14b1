/*
 * A borderless, taskbar-less form that photographs the screen area under its own bounds and uses
 * that image as its background, so gesture strokes look as if drawn over the desktop. Set Location
 * and Size before calling ShowGestureForm, because the capture uses them. Strokes are drawn
 * straight to the window and not kept, so any repaint restores just the snapshot. Plain contact
 * data classes follow.
 */
using System.Drawing;
using System.Windows.Forms;

namespace valleza.Plugins
{
    public class GestureForm : Form
    {
        public int GestureSize = 5;
        public Brush GestureBrush = new SolidBrush(Color.FromArgb(160, 255, 0, 0));

        Bitmap BackBits = null;

        public GestureForm()
        {
            AutoScaleMode = AutoScaleMode.None;
            Text = "GestureForm";
            WindowState = FormWindowState.Normal;
            MaximizeBox = false;
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
        }

        public void ShowGestureForm()
        {
            // A snapshot of the wrong size is dropped, so a resized form gets a new bitmap
            // matching Width and Height.
            if (BackBits != null && (BackBits.Width != Width || BackBits.Height != Height))
            {
                BackBits.Dispose();
                BackBits = null;
            }

            if (BackBits == null)
            {
                BackBits = new Bitmap(Width, Height);
            }
            using (Graphics drawOnGraph = Graphics.FromImage(BackBits))
            {
                // The capture happens before Show, so on first display the image holds what lies
                // beneath the window.
                CopyFromScreen(drawOnGraph, this.Location, new Point(0, 0), Size);
            }

            this.Show();
            this.BringToFront();
        }

        /// <summary>
        /// The base method is not called, so no background colour is painted; until the first
        /// capture nothing is drawn.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (BackBits!=null)
                e.Graphics.DrawImage(BackBits, 0, 0);
        }
        protected override void OnPaint(PaintEventArgs e)
        {
        }

        /// <summary>
        /// Draws the 29 points between p1 and p2, leaving out both ends, with integer division. For
        /// p1=(0,0) and p2=(30,60), i=1 gives a dot at (-1,0). The fixed -2 offset centres only the
        /// default 5-pixel dot.
        /// </summary>
        public void DrawGestureSegment(Point p1, Point p2)
        {
            using (Graphics g = this.CreateGraphics())
            {
                for (int i = 1; i <= 29; i++)
                    g.FillEllipse(GestureBrush, (p2.X * i + p1.X * (30 - i)) / 30 - 2, (p2.Y * i + p1.Y * (30 - i)) / 30 - 2, GestureSize, GestureSize);
            }
        }

        public static void CopyFromScreen(Graphics destGraphics, Point sourceLocation, Point destLocation, Size blockRegionSize)
        {
            destGraphics.CopyFromScreen(sourceLocation, destLocation, blockRegionSize);
        }

        /// <summary>
        /// Releases the capture bitmap whether or not disposing is true, and the stroke brush
        /// when disposing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (BackBits != null) BackBits.Dispose();
            if (disposing) GestureBrush.Dispose();

            base.Dispose(disposing);
        }
    }

    //contact manager

    public class ContactParams
    {
        public static int MAX_PHONE_NUMBER_LEN = 20;
        public static int MIN_PHONE_NUMBER_LEN = 3;
        public static int MAX_LUID_LEN = 50;
        public static int MAX_NAME_LEN = 64;
        public static int MAX_EMAIL_LEN = 64;
        public static int MAX_COMPANY_LEN = 48;
    }

    public class PhoneNumber
    {
        public string Home;
        public string Work;
        public string Mobile;
        public string Other;

        /// <summary>
        /// Phone fields start empty, but Address fields stay null until set.
        /// </summary>
        public PhoneNumber()
        {
            Home = "";
            Work = "";
            Mobile = "";
            Other = "";
        }
    }

    public class Address
    {
        public string Street;
        public string Street2;
        public string City;
        public string State;
        public string Zip;
        public string Country;
    }

    public class Contact
    {
        public string CFID;
        public string LUID;
        public string FirstName;
        public string LastName;
        public string Email;
        public string Company;
        public PhoneNumber PhoneNumbers;
        public Address HomeAddr;
        public Address BusAddr;
        public bool Favorite;

        /// <summary>
        /// The nested objects are created here so they are never null after construction, though
        /// the string fields stay null.
        /// </summary>
        public Contact()
        {
            PhoneNumbers = new PhoneNumber();
            HomeAddr = new Address();
            BusAddr = new Address();
        }
    }
}
