/*
 * Exposes a COM-visible object whose default member, DispId 0, passes the current event of the
 * document's window to the Handler delegate.
 */
using mshtml;
using System.Runtime.InteropServices;

namespace Zennevia.Modules.RendaLin.Projects.Views
{
    [ComVisible(true)]
    public class DHTMLEventHandler
    {
        public DHTMLEvent Handler;

        private IHTMLDocument2 Document;

        public DHTMLEventHandler(IHTMLDocument2 doc)
        {
            Document = doc;
        }

        [DispId(0)]
        public void Call()
        {
            Handler((Document.parentWindow as IHTMLWindow2).@event);
        }
    }
}
