/*
 * Describes a banner publication: where it goes (a local or network path, plus a server), the HTML
 * code produced, display options and the project being published. PublishBanner takes the SWF
 * bytes, size, script, media list and output type. Cancel and CancelTokenSource expose
 * cancellation to callers.
 */
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using Zennevia.Net;

namespace Zennevia.Modules.RendaLin.Projects.Models
{
	public interface IPublish
	{
		string AbsoluteLocalPath { get; }
		string AbsoluteNetworkPath { get; }

		bool AlternativeBanner { get; set; }

		string BannerSize { get; set; }

		string HtmlCode { get; set; }

		string HtmlCodeWithoutJavascript{ get; set; }

		string LastPublication { get; set; }

		string LocalPath { get; set; }

		LocationEnum Location { get; set; }

		string NetworkPath { get; set; }

		IProject PublishedProject { get; set; }

		IServer Server { get; set; }

		bool ShowMadeByZennevia { get; set; }

	    string BannerName { get; set; }

        string DocumentId { get; set; }

		void PublishBanner(byte[] swf, Size size, string jsDoc,List<string> medias, PublishType publishType);

	    void Cancel();

        CancellationTokenSource CancelTokenSource { get; }

		void ShowBanner();
	}

	public enum LocationEnum
	{
		Local,
		Network
	}
}
