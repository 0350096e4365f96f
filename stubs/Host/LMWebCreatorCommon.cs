// Stand-in for the host's LMWebCreatorCommon library: the site's context and its bitmaps.
using System.Drawing;
using System.Drawing.Imaging;

namespace LMWebCreatorCommon.Context
{
    public static class CoreCtx
    {
        // A setting: is the site a mobile one.
        public static bool IsMobile { get; set; }
    }
}

namespace LMWebCreatorCommon.Context.Pages
{
    public class CBmp
    {
        private readonly Bitmap m_bmp;
        private Graphics m_graphics;

        public CBmp(int w, int h, PixelFormat format)
        {
            this.m_bmp = new Bitmap(w, h, format);
        }

        public Graphics GetGraphics()
        {
            return this.m_graphics = Graphics.FromImage(this.m_bmp);
        }

        public void Export(string path, ImageFormat format)
        {
            this.m_graphics?.Flush();
            this.m_bmp.Save(path, format);
        }

        public void Clear()
        {
            this.m_graphics?.Dispose();
            this.m_bmp.Dispose();
        }
    }
}
