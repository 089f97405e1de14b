using System.Drawing;
using System.Windows.Forms;

namespace TWPaperImport.Utils
{
    /// <summary>
    /// Turns an image into the OLE picture Office takes from a ribbon's loadImage callback, through
    /// the converter WinForms' AxHost keeps for ActiveX hosting (reachable from a derived class only).
    /// </summary>
    public class PictureConverterHelp : AxHost
    {
        private PictureConverterHelp() : base(string.Empty)
        {
        }

        public static stdole.IPictureDisp ImageToIPictureDisp(Image image)
        {
            return (stdole.IPictureDisp)GetIPictureDispFromPicture(image);
        }
    }
}
