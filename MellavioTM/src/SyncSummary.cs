/*
 * Counts the transactions uploaded in a sync and collects its exceptions. ToString adds an
 * error-count line only when at least one exception is present.
 */
using System;
using System.Collections.Generic;

namespace Mellavio.TM
{
	public class SyncSummary
	{
		public int TransactionNumber { get; set; }
		public List<Exception> Exceptions { get; set; }
		public override string ToString()
		{
			if(Exceptions?.Count > 0)
            {
				return $"{TransactionNumber} Transactions uploaded.\n{Exceptions.Count} ERRORS.";
            } else
            {
				return $"{TransactionNumber} Transactions uploaded.";
			}

		}
	}
}
