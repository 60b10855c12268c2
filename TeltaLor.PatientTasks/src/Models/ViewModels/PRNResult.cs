/*
 * Describes one PRN result code of an assisted living center, with a sequence number SeqNo.
 */
using System;

namespace TeltaLor.PatientTasks.Models.ViewModels
{
    public class PRNResult
    {
        public Guid Id { get; set; }
        public Guid AssistedLivingCenterId { get; set; }
        public string ResultCode { get; set; }
        public int SeqNo { get; set; }
    }
}
