/*
 * Fixed strings for publishing: short keys (bzAppName, the mz names and the MC_ names) and plain
 * English interface messages, kept as constants so callers share one spelling.
 */
namespace Zennevia.Modules.RendaLin.Projects.Models
{
	public static class PublishToken
	{
		public const string ApplicationName = "bzAppName";
		public const string MzDiv = "mzDiv";
		public const string MzTimeStamp = "mzTimeStamp";
		public const string MzTransparent = "mzTransparent";
		public const string MzForceHtml = "mzForceHtml";

		/// <summary>
		/// The MC_ keys are const, so their values are inlined into calling assemblies at compile
		/// time; changing one means rebuilding those callers.
		/// </summary>
		public const string McWidth = "MC_WIDTH";
		public const string McHeight = "MC_HEIGHT";
		public const string McTitle = "MC_TITLE";
		public const string McTesting = "MC_LOCAL_PUBLICATION_TESTING";
		public const string McPublishOnline = "MC_PUBLISH_ONLINE";
		public const string McWikiUpload = "MC_WIKI_UPLOAD";
		public const string McZenneviaLink = "MC_ZENNEVIA_LINK";
		public const string McAppLink = "MC_APP_LINK";
		public const string McAppName = "MC_APP_NAME";
		public const string McNotSupportFrame = "MC_NOT_SUPPORT_FRAME";
		public const string McCopyCode = "MC_COPY_CODE";

	    public const string PublicationMessage = "localPublicationMessage1";

		public const string PublicationMessage2 = "localPublicationMessage2";

		/// <summary>
		/// Unlike the keys above, these three constants hold literal English text.
		/// </summary>
		public const string CopyCodeToIntegrate = "Copy code to integrate this banner on your websites";

		public const string Copy = "Copy";

		public const string CopyToClipboard = "Code copied to clipboard";
	}
}
