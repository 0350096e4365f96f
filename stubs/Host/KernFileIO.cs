// Stand-in for the host's KernFileIO library: the project file and the export files. One string a line.
using System;
using System.IO;
using System.Text;

namespace KernFileIO
{
    public class KernFileIO : IDisposable
    {
        private readonly StreamWriter m_writer;
        private readonly StreamReader m_reader;

        public KernFileIO(string path, bool write)
        {
            if (write)
            {
                this.m_writer = new StreamWriter(path, false, new UTF8Encoding(false));
            }
            else
            {
                this.m_reader = new StreamReader(path, Encoding.UTF8);
            }
        }

        public void WriteString(string s)
        {
            this.m_writer.WriteLine(s);
        }

        public void LoadStringW(ref string s)
        {
            s = this.m_reader.ReadLine();
        }

        public void Dispose()
        {
            this.m_writer?.Dispose();
            this.m_reader?.Dispose();
        }
    }
}
