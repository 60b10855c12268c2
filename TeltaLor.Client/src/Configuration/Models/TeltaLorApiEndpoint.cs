/*
 * Pairs a path identifier with a URL template string.
 */
namespace TeltaLor.Client.Configuration.Models
{
    public class TeltaLorApiEndpoint
    {
        public string PathId { get; set; }
        public string TemplateUrl { get; set; }

    }
}
