/*
 * Request shape for CaiNiaoPrintCloud.Print, which serializes it with Json.NET as is. The
 * lowercase property names are therefore the JSON keys sent over the socket.
 */
using System.Collections.Generic;

namespace CaiNiaoPrintEx
{
	public class PrintDomain
	{
		public string cmd { get; set; }
		public string requestID { get; set; }
		public string version { get; set; }
		public TaskDomain task { get; set; }
	}

	public class TaskDomain
	{
		public string taskID { get; set; }
		public bool preview { get; set; }
		public string previewType { get; set; }
		public string printer { get; set; }
		public string notifyMode { get; set; }
		public List<DocumentDomain> documents { get; set; }
	}

	public class DocumentDomain
	{
		public string documentID { get; set; }
		/// <summary>
		/// Entries can be placeholder strings that Print swaps for raw JSON through its dicParam
		/// argument.
		/// </summary>
		public List<string> contents { get; set; }
	}
}
