/*
 * Holds the descriptive metadata block of a service (title, author, comments, subject, category,
 * keywords), read from a JSON token.
 */
using Solvelin.ArcGISRestExplorer.Support;
using Newtonsoft.Json.Linq;

namespace Solvelin.ArcGISRestExplorer.RestDef {
    public class ServiceDocumentInfo {
        public string Title { get; set; }

        public string Author { get; set; }

        public string Comments { get; set; }

        public string Subject { get; set; }

        public string Category { get; set; }

        public string Keywords { get; set; }

        /// <summary>
        /// Each field is read by its capitalized key through StaticMembers.GetJsonValue; what a
        /// missing key yields depends on that helper.
        /// </summary>
        internal ServiceDocumentInfo(JToken Source) {
            this.Title = StaticMembers.GetJsonValue(Source, "Title");
            this.Author = StaticMembers.GetJsonValue(Source, "Author");
            this.Comments = StaticMembers.GetJsonValue(Source, "Comments");
            this.Subject = StaticMembers.GetJsonValue(Source, "Subject");
            this.Category = StaticMembers.GetJsonValue(Source, "Category");
            this.Keywords = StaticMembers.GetJsonValue(Source, "Keywords");
        }
    }
}
