/*
 * Output formats a banner can be published in: SWF, HTML5 or digital-publishing HTML5.
 */
namespace Zennevia.Modules.RendaLin.Projects.Models
{
	public enum PublishType
	{
		SWF,
		Html5,
        Html5DigitalPublishing

	}
}
