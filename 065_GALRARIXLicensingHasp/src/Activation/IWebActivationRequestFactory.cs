/*
 * Contract for creating configured activation web requests for a site.
 */
using System.Net;

namespace GALRARIX.Licensing.Hasp.Activation
{
	internal interface IWebActivationRequestFactory
	{
		HttpWebRequest CreateRequest();
		string ActivationWebSite { get; }
	}
}
