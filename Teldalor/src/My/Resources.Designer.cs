using System.Drawing;
using System.Resources;

namespace My.Resources
{
    /// <summary>
    /// The program's button images (My/Resources.resx). Its strings are in Strings.resx, read
    /// through MainForm.rm.
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("My.Resources.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        //A copy drawn at once: the bitmap that GetObject gives is read from a stream that does not
        //stay open.
        internal static Bitmap Image(string name)
        {
            using (Bitmap stored = (Bitmap)ResourceManager.GetObject(name))
            {
                return new Bitmap(stored);
            }
        }

        internal static Bitmap Button_Back { get { return Image("Button_Back"); } }
        internal static Bitmap Button_Back_Enter { get { return Image("Button_Back_Enter"); } }
        internal static Bitmap Button_Back_Select { get { return Image("Button_Back_Select"); } }
        internal static Bitmap Button_Cancel { get { return Image("Button_Cancel"); } }
        internal static Bitmap Button_Cancel_Enter { get { return Image("Button_Cancel_Enter"); } }
        internal static Bitmap Button_Cancel_Select { get { return Image("Button_Cancel_Select"); } }
        internal static Bitmap Button_Del { get { return Image("Button_Del"); } }
        internal static Bitmap Button_Del_Enter { get { return Image("Button_Del_Enter"); } }
        internal static Bitmap Button_Del_Select { get { return Image("Button_Del_Select"); } }
        internal static Bitmap Button_Down { get { return Image("Button_Down"); } }
        internal static Bitmap Button_Down_Enter { get { return Image("Button_Down_Enter"); } }
        internal static Bitmap Button_Down_Select { get { return Image("Button_Down_Select"); } }
        internal static Bitmap Button_Next { get { return Image("Button_Next"); } }
        internal static Bitmap Button_Next_Enter { get { return Image("Button_Next_Enter"); } }
        internal static Bitmap Button_Next_Select { get { return Image("Button_Next_Select"); } }
        internal static Bitmap Button_OK { get { return Image("Button_OK"); } }
        internal static Bitmap Button_OK_Enter { get { return Image("Button_OK_Enter"); } }
        internal static Bitmap Button_OK_Select { get { return Image("Button_OK_Select"); } }
        internal static Bitmap Button_Save { get { return Image("Button_Save"); } }
        internal static Bitmap Button_Save_Enter { get { return Image("Button_Save_Enter"); } }
        internal static Bitmap Button_Save_Select { get { return Image("Button_Save_Select"); } }
        internal static Bitmap pop_window { get { return Image("pop_window"); } }
    }
}
