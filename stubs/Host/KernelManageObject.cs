// Stand-in for the host's KernelManageObject library: the base of every page object and its helpers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LMHypKernelWrp11;

namespace KernelManageObject
{
    public abstract class CLMManageObject
    {
        // The property tabs already made, by dll name.
        public static Dictionary<string, object> m_tabelems = new Dictionary<string, object>();

        protected object m_privateobjectwrp;
        public bool SupportsApparition;

        public abstract string ObjectName { get; }
        public abstract void Init(object objet);
        public virtual void Destroy()
        {
        }
        public abstract bool Load(KernFileIO.KernFileIO fio);
        public abstract bool Save(KernFileIO.KernFileIO fio);
        public abstract string SetPageMarkerTag();
        public abstract void Draw(Graphics graf, int xi, int yi, int wi, int hi);
        public abstract void DrawThumbnail(Graphics graf, int wi, int hi);
        public abstract bool ExportCSSObject(KernFileIO.KernFileIO fio, string strCSSObj, string strCSSFrame, string userid, int zindex, bool visible, int x, int y, int w, int h);
        public abstract bool ExportHTMLLayoutObjectPre(KernFileIO.KernFileIO fio, string strFrameStart, string strFrameEnd, string alt, string userid, ref int tab);
        public abstract bool ExportToDHTML(KernFileIO.KernFileIO fio, string userid, string strBaseParam);
        public abstract string GetPresetName();
        public abstract object GetPropertyClass();
        public abstract void ShowTabElement(TabPage tab);
        public abstract void SetTabOptions(object tab);
        public abstract void SetTabActions(object tab);
        public abstract void SetTabPosition(object tab);
        public abstract void CopyFrom(CLMManageObject obj);
        public abstract void GetDefaultWH(ref int w, ref int h);
        public abstract int WantLink();
        public abstract bool WantDefaultMouseEvents();
        public abstract bool WantDefaultVisualActions();
        public abstract bool WantDefaultControlBarActions();
        public abstract void ReGenerate();
        public abstract void GetAnchorFlags(ref bool bMove, ref bool bForceProportional, ref bool bLeft, ref bool bTop, ref bool bRight, ref bool bBottom);
    }

    // An address as the web services give it; it reads and prints as the string it was made from.
    [TypeConverter(typeof(HttpsStringConverter))]
    public class HttpsString
    {
        private readonly string m_value;

        public HttpsString(string value)
        {
            this.m_value = value;
        }

        public static implicit operator string(HttpsString s)
        {
            return s?.m_value;
        }

        public static implicit operator HttpsString(string s)
        {
            return s == null ? null : new HttpsString(s);
        }

        public override string ToString()
        {
            return this.m_value;
        }
    }

    public class HttpsStringConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return value is string s ? new HttpsString(s) : base.ConvertFrom(context, culture, value);
        }
    }

    public class VBHelpers
    {
        // The largest rectangle of w x h's proportions, centred in wi x hi.
        public static void GetBestFitRect(int w, int h, int wi, int hi, ref int xo, ref int yo, ref int wo, ref int ho)
        {
            if ((long)w * hi > (long)h * wi)
            {
                wo = wi;
                ho = (int)((long)h * wi / w);
            }
            else
            {
                ho = hi;
                wo = (int)((long)w * hi / h);
            }
            xo = (wi - wo) / 2;
            yo = (hi - ho) / 2;
        }

        // Keeps newFile when it already holds tmpFile's bytes, else replaces it; drops tmpFile; gives newFile's web path.
        public string OptimiseFileCompare(CLMKernel kernel, string newFile, string tmpFile)
        {
            if (!File.Exists(newFile) || !File.ReadAllBytes(newFile).SequenceEqual(File.ReadAllBytes(tmpFile)))
            {
                File.Copy(tmpFile, newFile, true);
            }
            File.Delete(tmpFile);
            return kernel.FileToRelatifPathWeb(newFile);
        }
    }

    public class CLink
    {
    }

    // The properties that every page object shows in the host's property grid.
    public class ClassBasePropertiesObject
    {
        protected object m_objbase;

        public CLink Link { get; set; }
        public string ToolTip { get; set; }
        public string RollOver { get; set; }
        public string Event_Action { get; set; }

        public void SetObjectBase(ref object objet)
        {
            this.m_objbase = objet;
        }
    }
}
