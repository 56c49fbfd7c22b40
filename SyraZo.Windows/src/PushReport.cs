/*
 * A FastReport Report that carries a task id and a callback run by Report_Printed, plus byte-array
 * overloads that load a prepared report or register a data set, enabling each registered table's
 * data source.
 */
using System;
using System.Data;
using Push.Data;
using FastReport;
using FastReport.Utils;
using Push.Utils;

namespace SyraZo.Windows
{
	public class PushReport : Report, IDisposable
	{
		public Action<PushReport> PrintedAction;
		
		public string TaskID {get;set;}
		
		public void Report_Printed()
		{
			if (PrintedAction != null) PrintedAction.Invoke(this);
		}
		
		public void LoadPrepared(byte[] bytes)
		{
			var str = PTComHelper.ToStream(bytes);
			base.LoadPrepared(str);
		}
		
		/// <summary>
		/// 注册数据集，并置Data为开启状态
		/// </summary>
		/// <param name="bytes"></param>
		public void RegisterData(byte[] bytes)
		{
			var ds = Push.Data.SBinary.Deserialize<DataSet>(bytes);
			
			base.RegisterData(ds);
			
			foreach(System.Data.DataTable table in ds.Tables)
			{
				base.GetDataSource(table.TableName).Enabled = true;
			}
		}
	}
}
