/*
 * Accumulates log lines as HTML, each followed by <br />; errors appear as red spans with the
 * message and, when constructed with trace true, the stack trace.
 */
using System;
using System.Text;

namespace SyraZo.Windows
{
	class WebLog
	{
		private StringBuilder log = new StringBuilder();
		private bool showStackTrace;

		public WebLog(bool trace)
		{
			this.showStackTrace = trace;
		}

		public void Add(string line)
		{
			log.Append(line).Append("<br />");;
		}

		public void AddError(Exception e)
		{
			Add(string.Format("<span style=\"color:red\">ERROR: {0}</span>", e.Message));
			if (showStackTrace)
			{
				Add(e.StackTrace);
			}
		}

		public void Clear()
		{
			log = new StringBuilder();
		}

		public String Text
		{
			get { return log.ToString(); }
		}
	}
}
