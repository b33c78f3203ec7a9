/*
 * Tests give a ResponseDecoder one TabPage, set its headers and body, then read the text of the
 * first control it put on that page. Gzip builds compressed fixtures, and CloseDialogs counts the
 * modal dialogs a timer closed. Tests run one at a time because CloseDialogs closes whatever form
 * is first in the process-wide Application.OpenForms.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Fiddler;
using GzipInspector;
using ICSharpCode.SharpZipLib.GZip;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ResponseDecoderTests
{
    private TabPage m_page = new TabPage();
    private ResponseDecoder m_decoder = new ResponseDecoder();

    public ResponseDecoderTests()
    {
        m_decoder.AddTab(m_page);
    }

    /// <summary>
    /// Depends on AddTab in the constructor having put a control at index 0.
    /// </summary>
    private string TabText { get { return m_page.Controls[0].Text; } }

    private void SetEncoding(string sEncoding)
    {
        HTTPResponseHeaders headers = new HTTPResponseHeaders();
        headers["Content-Encoding"] = sEncoding;
        m_decoder.headers = headers;
    }

    private static byte[] Gzip(string sText)
    {
        MemoryStream output = new MemoryStream();
        // Disposing the gzip stream writes its trailer before ToArray copies the bytes.
        using (GZipOutputStream zipStream = new GZipOutputStream(output))
        {
            byte[] data = Encoding.UTF8.GetBytes(sText);
            zipStream.Write(data, 0, data.Length);
        }
        return output.ToArray();
    }

    // Runs action while a timer closes the first modal dialog it opens, so no test hangs on one.
    private static int CloseDialogs(Action action)
    {
        int iClosed = 0;
        Timer timer = new Timer { Interval = 100 };
        // Tick fires only while a message loop pumps, as a modal dialog's does, so an action that
        // opens none returns 0.
        timer.Tick += delegate { timer.Stop(); Application.OpenForms[0].Close(); iClosed++; };
        timer.Start();
        action();
        timer.Stop();
        return iClosed;
    }

    [Fact]
    public void GzipBodyShowsItsUtf8TextInTheGzipTab()
    {
        SetEncoding("gzip");
        m_decoder.body = Gzip("Grüße aus Köln\r\nzweite Zeile: 5 €");
        Assert.Equal("Gzip", m_page.Text);
        Assert.Equal("Grüße aus Köln\r\nzweite Zeile: 5 €", TabText);
    }

    [Fact]
    public void BodyWithoutHeadersIsTakenAsGzip()
    {
        m_decoder.body = Gzip("plain");
        Assert.Equal("plain", TabText);
    }

    [Fact]
    public void MissingOrBrokenBodyShowsAMessageInTheTab()
    {
        SetEncoding("gzip");
        m_decoder.body = null;
        Assert.Equal("<No request body available>", TabText);
        // A body that isn't gzip must not open a dialog; the error goes into the tab instead.
        Assert.Equal(0, CloseDialogs(() => m_decoder.body = Encoding.ASCII.GetBytes("1f\r\nnot gzip")));
        Assert.StartsWith("<Error decompressing data: ", TabText);
    }

    [Fact]
    public void OtherEncodingOpensADialogAndEmptiesTheTab()
    {
        // Filling the tab first makes the later empty text prove that the tab was emptied.
        m_decoder.body = Gzip("before");
        SetEncoding("deflate");
        Assert.Equal(1, CloseDialogs(() => m_decoder.body = Gzip("after")));
        Assert.Equal("", TabText);
    }

    [Fact]
    public void ClearEmptiesTheTab()
    {
        m_decoder.body = Gzip("text");
        m_decoder.Clear();
        Assert.Equal("", TabText);
    }
}
