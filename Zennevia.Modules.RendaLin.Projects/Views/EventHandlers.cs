/*
 * Delegate type for handlers that receive a DHTML event object from the document.
 */
using mshtml;

namespace Zennevia.Modules.RendaLin.Projects.Views
{
    public delegate void DHTMLEvent(IHTMLEventObj e);
}
