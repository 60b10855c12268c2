/*
 * Note as shown and edited. Besides the fields sent to the server, it carries the category title,
 * a contact id and name, and a nullable modified flag; Id is nullable too.
 */
#region

using System;
using NodaTime;

#endregion

namespace TeltaLor.ChartNotes.Models.ViewModels
{
	public class ChartNote
	{
		#region Public Properties

		public Guid? Id { get; set; }
		public Guid PatientGUID { get; set; }
		public Guid CategoryId { get; set; }
		public string CategoryTitle { get; set; }
		public string Note { get; set; }
		public Guid ContactGUID { get; set; }
		public string ContactName { get; set; }
		public LocalDateTime EnteredDateTime { get; set; }
		public LocalDateTime? EventDateTime { get; set; }
		public bool? IsModified { get; set; }

		#endregion
	}
}
