// Does the host's part: a window whose one tab page the plug-in fills, fed one response body.
// Usage: Example.exe BODY_FILE [CONTENT_ENCODING]
using System;
using System.IO;
using System.Windows.Forms;
using Fiddler;
using GzipInspector;

static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        Form form = new Form { Text = "GzipInspector example" };
        TabControl tabs = new TabControl { Dock = DockStyle.Fill };
        TabPage page = new TabPage();
        tabs.TabPages.Add(page);
        form.Controls.Add(tabs);

        ResponseDecoder decoder = new ResponseDecoder();
        decoder.AddTab(page);
        tabs.ContextMenu = new ContextMenu(new MenuItem[] {
            new MenuItem("About", delegate { decoder.ShowAboutBox(); }),
            new MenuItem("Clear", delegate { decoder.Clear(); }) });

        if (args.Length > 1)
        {
            HTTPResponseHeaders headers = new HTTPResponseHeaders();
            headers["Content-Encoding"] = args[1];
            decoder.headers = headers;
        }
        decoder.body = File.ReadAllBytes(args[0]);
        Application.Run(form);
    }
}
