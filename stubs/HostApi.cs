// Stand-in for the host proxy's plug-in API: only the members that GzipInspector uses.
// The host program itself can't be had; its real assembly takes this one's place in use.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Fiddler
{
    public abstract class Inspector
    {
        public abstract void AddTab(TabPage o);
        public abstract void ShowAboutBox();
        public abstract void Announce();
    }

    public interface IResponseInspector
    {
        bool bReadOnly { get; set; }
        void Clear();
        HTTPResponseHeaders headers { get; set; }
        byte[] body { get; set; }
        bool bDirty { get; }
    }

    public class HTTPResponseHeaders
    {
        private Dictionary<string, string> m_headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        // A header that was never set reads as "".
        public string this[string sName]
        {
            get { string sValue; return m_headers.TryGetValue(sName, out sValue) ? sValue : ""; }
            set { m_headers[sName] = value; }
        }
    }
}
