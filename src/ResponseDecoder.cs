using System;
using System.Diagnostics;
using System.Windows.Forms;
using Fiddler;
using System.Text;
using System.IO;
using ICSharpCode.SharpZipLib.GZip;

namespace GzipInspector
{
	public class ResponseDecoder : Inspector, IResponseInspector
	{
        /// <summary>
        /// The getter always reports read-only; the assigned value is stored but never read.
        /// </summary>
        public bool bReadOnly { get { return true; } set { m_bReadOnly = value; } }
        public void Clear() 
        { 
            m_entityBody = null; 
            myControl.Text = ""; 
        }
        
        /// <summary>
        /// Headers are write-only here; the getter always returns null while body decoding uses the
        /// stored value.
        /// </summary>
        public HTTPResponseHeaders headers { get { return null; } set { m_headers = value; } }

        public override void ShowAboutBox()
        {
            MessageBox.Show("Copyright (c) <author@mail.example>","about");
        }
        private TextBox myControl;

        private byte[] m_entityBody;
        public byte[] body
        {
            get { return m_entityBody; }
            set {
                try
                {
                    m_entityBody = value;
                    myControl.Text = "";
                    // With no headers set, the body is assumed to be gzip; a header without
                    // Content-Encoding makes the lookup below fail unless it returns a non-null
                    // value.
                    string contentEncoding = (m_headers!=null) ? m_headers["Content-Encoding"] : "gzip";
                    if (m_entityBody == null) { myControl.Text = "<No request body available>"; return; }

                    // The match ignores case; a list such as "gzip, x" counts as unknown and
                    // leaves the tab empty.
                    if (contentEncoding.Equals("gzip", StringComparison.OrdinalIgnoreCase))
                    {
                        byte[] data = unzip(m_entityBody);

                                                                  // convert UTF8 to .NET String
                        string text = System.Text.Encoding.UTF8.GetString(data);
                        myControl.Text = text;
                    }
                    else
                    {
                        MessageBox.Show("Unknown encoding: " + contentEncoding);
                        
                        return ;
                        
                    }
                }
                catch (ICSharpCode.SharpZipLib.SharpZipBaseException e)
                {
                    // Corrupt or still-chunked gzip data surfaces as a SharpZipBaseException and is shown
                    // in the tab instead of a dialog.
                    myControl.Text = "<Error decompressing data: " + e.Message + "\r\nYou might want to use the Transformer to remove chunked encoding, if applicable.>";
                }
                catch (Exception e)
                {
                    // Any other failure, such as a null encoding, pops a dialog and leaves the tab
                    // empty.
                    MessageBox.Show(e.ToString() + "\n" + e.StackTrace);
                }
            }
        }

        private bool m_bDirty;
        public bool bDirty
        {
            get { return m_bDirty; }
        }

        private bool m_bReadOnly;
        private HTTPResponseHeaders m_headers;

        private byte[] unzip (byte[] data) {
            
            Stream sourceStream = new MemoryStream(data,false);
            GZipInputStream unzipStream = new GZipInputStream(sourceStream);
            MemoryStream outputStream = new MemoryStream();

            int val;
            // Copies one byte at a time until ReadByte returns -1 at the end of the decompressed
            // stream.
            while ((val = unzipStream.ReadByte()) != -1)
            {
                outputStream.WriteByte((byte)val);
            }
            return outputStream.ToArray();
        }

    #region Chrome_Boilerplate
    

        /// <summary>
        /// This method is called to add your view to the tabset.
        /// All you have to do here is add your Tab, that holds the view!
        /// </summary>
        public override void AddTab(TabPage o)
		{
			myControl = new TextBox();

			o.Text = "Gzip";
            myControl.Text = "<uninitialized>";
            myControl.Multiline = true;
            myControl.ReadOnly = true;
            myControl.ScrollBars = ScrollBars.Vertical;

            o.Controls.Add(myControl);
            // The text box is the only control added, so index 0 is the one to fill the tab.
            o.Controls[0].Dock = DockStyle.Fill;
        }

        public override void Announce()
        {
        }
		#endregion
	}
}
